/*
 * Starts Players against a Stand and checks their printed trees, the files in their data folder
 * and what the server logged. Two tests start the Player a second time on the same data folder,
 * logging straight in without the Download commands, to see what the first start kept. NoticeTests
 * instead calls Notifier directly inside the shared game fixture.
 */
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Logics.Auxiliary;
using NetMsg;
using Xunit;

namespace Game.Tests {
    // The main scene's home page, for an account whose role exists.
    public class HomePageTests {
        [Fact]
        public void TheAppsFillThePagesAndADraggedIconKeepsItsPlaceAcrossAStart() {
            using var stand = new Stand();
            var data = Start.NewData();
            // The quit command ends the run once the drag is done, so the layout file checked
            // below has been written.
            var first = Start.Home(stand, data, "pages", "tree", "drag Apps/MyPosition/PageBox[1]/AppBox AppPage/MyPosition/PageBox[2] 1", "quit");
            Assert.Matches("Dock(\\s+\\S+)+\\s+Name \"Chat\"(\\s+\\S+)+\\s+Name \"Phone\"", first);
            // Pages are saved as arrays of app ids with 0 for empty places: the dragged id 2
            // leaves a 0 on the second page and sits third on the third page.
            Assert.Contains("[[3,6,4,12],[1,0,5,8,9,11,13,10],[0,0,2,0,0,0,0,0]]", File.ReadAllText(Path.Combine(data, "PageSaveInfo.json")));

            // The same data folder, so this start needs no Download and reads the saved layout.
            var again = Start.Player(data, stand.Url, Start.Then(Start.Login("pages", "pw1234"), Start.Enter, "tree"));
            Assert.Matches("AppPage\\(Clone\\)(\\s+\\S+)+\\s+Name \"Eggs\"", again);
        }

        [Fact]
        public void AnIconOpensItsWindowOnceAndEscapeGoesBackHome() {
            using var stand = new Stand();
            // A short drag from a dock icon leaves the icons clickable.
            var output = Start.Home(stand, Start.NewData(), "windows", "drag Dock/MyPosition/PageBox[1]/AppBox Dock/MyPosition/PageBox[0]",
                "click Apps/MyPosition/PageBox[4]/AppBox", "wait 0.5", "click SetHead", "key Escape", "tree",
                "click Apps/MyPosition/PageBox[4]/AppBox", "wait 0.5", "tree", "key Escape", "click Apps/MyPosition/PageBox[0]/AppBox", "wait 2");
            var trees = output.Split("Canvas\n").Skip(1).ToArray();
            // The map opens on the server's default fighters, sending the map to the Android host.
            Assert.Contains("[Android] com.talverex.onepercent.MainActivity.receiveMsg(0 ", output);
            // After Escape from the fifth Apps icon's window, the home page is back and the window
            // is gone.
            Assert.DoesNotContain("SetManager", trees[^2]);
            Assert.Contains("HomePage", trees[^2]);
            // Opening the same icon again prints HeadPage without HomePage.
            Assert.Contains("HeadPage", trees[^1]);
            Assert.DoesNotContain("HomePage", trees[^1]);
        }

        [Fact]
        public void TheStatusBarClockAndWeatherShowThePlayerAndTheHostsAnswer() {
            using var stand = new Stand();
            // The send commands deliver host plugin messages to Logic; the weather test expects
            // the last tree to reflect them.
            var run = Task.Run(() => Start.Home(stand, Start.NewData(), "status", "wait 2", "tree",
                "send Logic PluginMessage 8 5 Paris2 215 Sunny", "send Logic PluginMessage 8 5 Paris1 95 Snowy", "tree"));
            // The second LoginInfoP is the Player's; the first answers the device that CreateRole
            // logged in.
            stand.WaitFor("-> LoginInfoP", 2);
            // Gives the home page time to appear before the stamina push arrives.
            Thread.Sleep(1000);
            stand.Servers.Push(nameof(RecoveryStaminaP), "{\"Stamina\": 130}");
            var output = run.Result;
            Assert.Contains("[Android] com.talverex.onepercent.MainActivity.receiveMsg(2 )", output);
            Assert.Matches("TimeText \"\\d\\d:\\d\\d\"", output);
            foreach (var shown in new[] {"_level \"1\"", "_goldText \"1000\"", "_diamondText \"100\"", "_powerText \"120\""})
                Assert.Contains(shown, output);
            var weather = output.Split("Canvas\n").Last();
            Assert.Contains("SunnyEffect(Clone)", weather);
            Assert.Contains("WeatherText \"Snowy\"", weather);
            Assert.Contains("CityText \"Paris\"", output);
        }

        [Fact]
        public void AnIncomingCallShowsTheCallerAndHangingUpRejectsIt() {
            using var stand = new Stand();
            var run = Task.Run(() => Start.Home(stand, Start.NewData(), "callee", "wait 2", "tree", "click HangUpButton", "wait 0.5"));
            stand.WaitFor("-> LoginInfoP", 2);
            Thread.Sleep(1000);
            // The call is pushed from the server once the Player is on its home page.
            stand.Servers.Push(nameof(NoticeCallP), "{\"Summary\": {\"PlayerId\": 42, \"Name\": \"Alice\", \"HeadIndex\": 3}}");
            Assert.Contains("Name \"Alice\"", run.Result);
            Assert.Contains("PhoneNumber \"42\"", run.Result);
            // Hanging up answers the call with a ReplyCallQ.
            stand.WaitFor("<- ReplyCallQ");
        }

        [Fact]
        public void TheFirstGuideStepRingsAndAnsweringItAdvancesTheGuideAndBadgesTheMap() {
            using var stand = new Stand();
            var data = Start.NewData();
            var first = Start.Home(stand, data, "novice", "tree", "click AnswerBt", "wait 4", "tree");
            // The guide's call shows before AnswerBt is pressed, and the map badge with its guide
            // effect after.
            Assert.Contains("NoviceTurialCallIn", first.Split("AnswerBt").First());
            Assert.Matches("Name \"Map\"\\s+Notice\\s+GuideEffect", first.Split("AnswerBt").Last());
            stand.WaitFor("<- UpgradeGuideQ");

            // The guide step was advanced on the server, so the next start shows no guide call.
            var again = Start.Player(data, stand.Url, Start.Then(Start.Login("novice", "pw1234"), Start.Enter, "tree"));
            Assert.DoesNotContain("NoviceTurialCallIn", again);
        }
    }

    // The badge bits of Notifier that the home page's icons show.
    [Collection("Game")]
    public class NoticeTests {
        [Fact]
        public void AnAppsBadgeStaysUntilEveryOneOfItsFlagsIsCleared() {
            // Two flags on Chat; clearing flag 1 leaves flag 2, and the badge stays on.
            Notifier.SetNotice(AppType.Chat, 1);
            Notifier.SetNotice(AppType.Chat, 2);
            Notifier.ClrNotice(AppType.Chat, 1);
            Assert.True(Notifier.CheckNotice((int) AppType.Chat));
            Assert.False(Notifier.CheckNotice(AppType.Chat, 1));
            // This overload with false clears flag 2, the last flag, and the badge goes.
            Notifier.SetNotice(false, AppType.Chat, 2);
            Assert.False(Notifier.CheckNotice((int) AppType.Chat));
            // Phone had no flags set, so it never shows a badge.
            Assert.False(Notifier.CheckNotice((int) AppType.Phone));
        }
    }
}
