using System.Threading.Tasks;
using Config.Json;
using Logics.Gates;
using NetMsg;
using Xunit;

namespace Game.Tests {
    // The binary link of Logics/Gates against a loopback peer, driven by the game loop.
    [Collection("Game")]
    public class GateTests {
        [Fact]
        public void ARequestGoesOutFramedAndItsReplyResumesTheSenderPastAnUnknownId() {
            // A refused connect is announced and leaves the gate waiting for the next one.
            var closed = new Peer();
            var port = closed.Port;
            closed.Dispose();
            Gate.Connect(new ServerInfo {Id = 1, Ip = "127.0.0.1", Port = port});
            GameFixture.RunUntil(() => Gate.State == GateState.WaitConnect);

            using var peer = new Peer();
            Gate.Connect(new ServerInfo {Id = 1, Ip = "127.0.0.1", Port = peer.Port});
            peer.Accept();
            GameFixture.RunUntil(() => Gate.State == GateState.Connected);

            var reply = Gate.SendAsync(new LoginQ {Account = "a", TimeStamp = 300, Token = "t"}, false);
            var request = Task.Run(peer.ReadFrame);
            GameFixture.RunUntil(() => request.IsCompleted);
            Assert.Equal(new byte[] {1, 1, (byte) 'a', 0xAC, 0x02, 1, (byte) 't'}, request.Result);

            peer.WriteFrame(new byte[] {0xC8, 0x01, 7, 7, 7}); // id 200 is routed nowhere
            peer.WriteFrame(new byte[] {(byte) LoginP.Sid, (byte) NetMsg.LoginResult.NotExists});
            GameFixture.RunUntil(() => reply.IsCompleted);
            Assert.Equal(NetMsg.LoginResult.NotExists, ((LoginP) reply.Result).Result);
        }
    }
}
