// Stand-in for the game's servers: console entry point. Parses the flags, starts the update,
// sign-in and game servers, then reads commands (reply/push/quit) on stdin.
using System;

namespace Server {
    public static class Program {
        public static int Main(string[] args) {
            Servers servers;
            try {
                servers = new Servers(Settings.Parse(args));
                servers.Start();
            } catch (Exception e) {
                Console.Error.WriteLine(e.Message);
                Console.Error.WriteLine("usage: Server [--assets DIR] [--http-port N] [--game-port N] [--templates FILE] [--uploads DIR]");
                return 1;
            }
            Console.WriteLine("update + sign-in on http://127.0.0.1:{0}/ (assets {1}), game server on 127.0.0.1:{2}",
                servers.HttpPort, servers.Settings.Assets, servers.GamePort);
            string line;
            // Without a console (end of input) it serves until stopped.
            while ((line = Console.ReadLine() ?? WaitForever()) != null) {
                string[] parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0) {
                    continue;
                }
                try {
                    if (parts[0] == "quit") {
                        break;
                    } else if (parts[0] == "reply" && parts.Length >= 2) {
                        servers.Reply(parts[1], parts.Length > 2 ? parts[2] : "{}");
                        Console.WriteLine("template for {0} set", parts[1]);
                    } else if (parts[0] == "push" && parts.Length >= 2) {
                        int n = servers.Push(parts[1], parts.Length > 2 ? parts[2] : "{}");
                        Console.WriteLine("pushed {0} to {1} link(s)", parts[1], n);
                    } else {
                        Console.WriteLine("commands: reply <PName> <json> | push <PName> <json> | quit");
                    }
                } catch (Exception e) {
                    Console.WriteLine("error: " + e.Message);
                }
            }
            servers.Stop();
            return 0;
        }

        static string WaitForever() {
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            return null;
        }
    }
}
