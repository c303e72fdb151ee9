using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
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
        public static readonly string Repo = typeof(Start).Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyMetadataAttribute), false)
            .Cast<System.Reflection.AssemblyMetadataAttribute>().Single(a => a.Key == "Repo").Value;

        public static string NewData() => Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        // The console commands of the Player's jobs.
        public static readonly string[] Download = {"wait 3", "click ConfirmButton", "wait 3"};
        public const string OpenRegister = "click _registerButton";
        public static string[] Register(string account, string password) => new[] {
            $"type _account {account}", $"type _password {password}", $"type _passwordConfirm {password}", "click _registerButton", "wait 1"
        };
        public static string[] Login(string account, string password) =>
            new[] {$"type _name {account}", $"type _password {password}", "click _loginButton", "wait 1"};
        public static readonly string[] Enter = {"click ServerInfoItem", "click _startButton", "wait 2"};
        public static readonly string[] CreateRole = {
            "wait 2.2", "click SexAnswer", "wait 2.2", "click PartnerAnswer", "wait 2.2", "click Female", "wait 2",
            "click RandomBt", "click SureBt", "wait 2.2", "click QuestionAnswer", "wait 4"
        };
        // A role made by another device, then a start of the Player that logs it in and goes on.
        public static string Home(Stand stand, string data, string account, params object[] then) {
            stand.CreateRole(account, "pw1234");
            return Player(data, stand.Url, Then(Download, Login(account, "pw1234"), Enter, Then(then)));
        }

        // The trees a run printed (`tree`), each from its Canvas on.
        public static string[] Trees(string output) => output.Split("Canvas\n").Skip(1).ToArray();

        public static string[] Then(params object[] parts) =>
            parts.SelectMany(p => p as string[] ?? new[] {(string) p}).ToArray();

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

    // The stand-in servers in this process, with what they log.
    public sealed class Stand : IDisposable {
        public readonly Server.Servers Servers;
        readonly ConcurrentQueue<string> log = new ConcurrentQueue<string>();

        // It hands out assets/.
        public Stand(int gamePort = 0) {
            Servers = new Server.Servers(new Server.Settings {Assets = Path.Combine(Start.Repo, "assets"), HttpPort = 0, GamePort = gamePort, Uploads = Start.NewData()})
                {Log = log.Enqueue};
            Servers.Start();
        }

        public string Url => $"http://127.0.0.1:{Servers.HttpPort}";

        // An account made through the sign-in service, as the register panel makes it.
        public void CreateAccount(string account, string password) =>
            new System.Net.Http.HttpClient().GetStringAsync(Protocol.HTTP.URL.CreateAccount(Url, account, password)).Wait();

        // A device that signs in and logs the account in on the game server, as the client does.
        public System.Net.Sockets.TcpClient LogIn(string account, string password) {
            var time = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            var sign = Auxiliary.Algorithm.UrlSafeBase64.Encode(System.Security.Cryptography.SHA1.HashData(
                System.Text.Encoding.UTF8.GetBytes(account + time + password)));
            var answer = Newtonsoft.Json.Linq.JObject.Parse(new System.Net.Http.HttpClient()
                .GetStringAsync(Protocol.HTTP.URL.LoginAccount(Url, account, time, sign)).Result);
            var client = new System.Net.Sockets.TcpClient("127.0.0.1", Servers.GamePort);
            Send(client, new NetMsg.LoginQ {Account = account, TimeStamp = (uint) time, Token = (string) answer["Token"]});
            return client;
        }

        // An account with its role, made by another device.
        public void CreateRole(string account, string password) {
            CreateAccount(account, password);
            using var client = LogIn(account, password);
            // Counted before the request, so a reply that comes back at once is not waited for twice.
            var created = Count("-> CreateP");
            Send(client, new NetMsg.CreateQ {Account = account, Name = account, Sex = NetMsg.Sex.Female});
            WaitFor("-> CreateP", created + 1);
        }

        static void Send(System.Net.Sockets.TcpClient client, NetWorkMsg.IPackable message) {
            var body = new MemoryStream();
            message.Pack(body);
            client.GetStream().Write(new[] {(byte) (body.Length >> 8), (byte) body.Length}.Concat(body.ToArray()).ToArray());
        }
        public bool Logged(string text) => log.Any(l => l.Contains(text));
        public int Count(string text) => log.Count(l => l.Contains(text));
        public void WaitFor(string text, int times = 1) =>
            Assert.True(SpinWait.SpinUntil(() => Count(text) >= times, 60000), "never logged " + text);
        public void Dispose() => Servers.Stop();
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
