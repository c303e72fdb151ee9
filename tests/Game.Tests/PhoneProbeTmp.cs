using System.IO;
using NetMsg;
using Xunit;

namespace Game.Tests {
    public class PhoneProbeTmp {
        [Fact]
        public void Probe() {
            using var stand = new Stand();
            stand.CreateRole("drifter", "pw1234");
            stand.Servers.Reply(nameof(GetParallelWorldP), "{\"SignInTimes\": 2, \"DriftBottleLeftTimes\": 1, \"DriftBottleCoolTime\": 1}");
            stand.Servers.Reply(nameof(GetDriftBottleP), "{\"Info\": {\"PlayerId\": 42, \"Theme\": 1, \"Info\": \"Hello from far away\"}}");
            var o = Start.Player(Start.NewData(), stand.Url, Start.Then(Start.Download, Start.Login("drifter", "pw1234"), Start.Enter,
                "click Apps/MyPosition/PageBox[6]/AppBox", "wait 0.5", "click MatchingButton", "wait 0.5", "click PlayerIdButton", "wait 0.5", "tree",
                "key Escape", "wait 0.5", "click MatchingButton", "wait 0.5", "click PlayerIdButton", "wait 0.5", "tree"));
            File.WriteAllText("/tmp/art-phone/drift.txt", o);
        }
    }
}
