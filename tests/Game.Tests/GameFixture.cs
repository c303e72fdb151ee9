using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

namespace Game.Tests {
    // One game per test process, booted as the Player boots it, in a fresh data folder.
    public sealed class GameFixture {
        public readonly string Data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        public GameFixture() => UnityPlayer.Program.Boot(Data);

        // Frames until the condition holds; fails after five seconds.
        public static void RunUntil(Func<bool> condition) => Assert.True(PlayerLoop.RunUntil(condition, 5f), "timed out");
    }

    // A whole start of the Player in a process of its own, and the stand-in servers in this one.
    public static class Start {
        public static readonly string Repo = FindRepo(AppContext.BaseDirectory);

        static string FindRepo(string dir) => File.Exists(Path.Combine(dir, "Game.sln")) ? dir : FindRepo(Path.GetDirectoryName(dir));

        public static string NewData() => Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        public static Server.Servers Servers() {
            var servers = new Server.Servers(new Server.Settings {
                Assets = Path.Combine(Repo, "assets"), HttpPort = 0, GamePort = 0, Uploads = NewData()
            }) {Log = _ => { }};
            servers.Start();
            return servers;
        }

        // Runs the Player on that data folder with the console commands; returns what it printed.
        public static string Player(string data, string updateUrl, params string[] commands) {
            var start = new ProcessStartInfo("dotnet", $"Player.dll --data \"{data}\" --update {updateUrl}") {
                WorkingDirectory = AppContext.BaseDirectory, RedirectStandardInput = true, RedirectStandardOutput = true
            };
            using var player = Process.Start(start);
            foreach (var command in commands) player.StandardInput.WriteLine(command);
            player.StandardInput.Close();
            var output = player.StandardOutput.ReadToEndAsync();
            Assert.True(player.WaitForExit(60000), "the Player did not quit");
            return output.Result;
        }
    }

    [CollectionDefinition("Game")]
    public sealed class GameCollection : ICollectionFixture<GameFixture> { }

    // The far end of the game link: a loopback listener that reads and writes frames.
    public sealed class Peer : IDisposable {
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        NetworkStream stream;

        public Peer() => listener.Start();
        public ushort Port => (ushort) ((IPEndPoint) listener.LocalEndpoint).Port;

        public void Accept() => stream = listener.AcceptTcpClient().GetStream();

        public byte[] ReadFrame() {
            var body = new byte[ReadExactly(2) is var h ? h[0] << 8 | h[1] : 0];
            stream.ReadExactly(body);
            return body;
        }

        byte[] ReadExactly(int n) {
            var b = new byte[n];
            stream.ReadExactly(b);
            return b;
        }

        public void WriteFrame(byte[] body) {
            stream.Write(new[] {(byte) (body.Length >> 8), (byte) body.Length});
            stream.Write(body);
        }

        public void Dispose() {
            stream?.Dispose();
            listener.Stop();
        }
    }
}
