using System;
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
