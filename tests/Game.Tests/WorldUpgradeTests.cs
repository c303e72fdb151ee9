/*
 * Drives a scripted player against a Stand of stub servers and checks the result. Canned replies
 * are set first, and pushes are sent while the script runs on another task. The script clicks
 * through the home page apps and prints UI trees, and the tests match those trees and count the
 * requests the servers received. One test covers picking up and writing drift bottles, one the
 * cool-downs, the daily refresh and the theme-switch limit, and one the upgrade window's intro and
 * task list.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using NetMsg;
using Xunit;
using static Game.Tests.Start;

namespace Game.Tests {
    // The parallel world (drift bottles) and the upgrade window, opened from the home page.
    public class WorldUpgradeTests {
        const string ParallelWorld = "click Apps/MyPosition/PageBox[6]/AppBox", Upgrade = "click Apps/MyPosition/PageBox[2]/AppBox";

        /// <summary>
        /// Each run starts from fresh player data and logs in before the given steps; the returned
        /// output holds the printed trees, indexed from 0 in the order of the "tree" steps.
        /// </summary>
        static string Run(Stand stand, string account, params object[] then) =>
            Start.Player(Start.NewData(), stand.Url, Start.Then(Start.Download, Start.Login(account, "pw1234"), Start.Enter, Start.Then(then)));

        // The server's LoginInfoP with some fields changed.
        static void LoginInfo(Stand stand, Action<JToken> change) {
            // Starts from the template reply in the repo's stub server folder, so only the fields
            // a test changes differ from the usual login.
            var info = JObject.Parse(File.ReadAllText(Path.Combine(Start.Repo, "stubs", "Server", "templates.json")))["LoginInfoP"];
            change(info);
            stand.Servers.Reply(nameof(LoginInfoP), info.ToString());
        }

        [Fact]
        public void AMatchedBottleShowsItsSenderAndASignInWritesOneThatStartsBothCoolDowns() {
            using var stand = new Stand();
            stand.CreateRole("drifter", "pw1234");
            stand.Servers.Reply(nameof(GetParallelWorldP), "{\"SignInTimes\": 2, \"DriftBottleLeftTimes\": 1, \"DriftBottleCoolTime\": 1}");
            stand.Servers.Reply(nameof(GetDriftBottleP), "{\"Info\": {\"PlayerId\": 42, \"Theme\": 1, \"Info\": \"Hello from far away\"}}");
            stand.Servers.Reply(nameof(SendDriftBottleP), "{\"IncLeftTimes\": 1}");
            // Five trees: the matched bottle, after clicking the sender's id, the writing panel
            // after a theme switch, after a too-short text, and after sending a long enough one.
            var trees = Trees(Run(stand, "drifter", ParallelWorld, "wait 0.5",
                "click MatchingButton", "wait 0.5", "tree", "click PlayerIdButton", "wait 0.5", "tree", "key Escape",
                "click CubeButton", "wait 0.5", "click SwitchThemeButton", "tree",
                "type InputInfo hi", "click SharedButton", "wait 0.3", "tree", "click MessageBox",
                "type InputInfo A note for the world", "click SharedButton", "wait 1.5", "tree", "quit"));

            Assert.Matches("TitleText \"Travel\"\\s+InputInfo \\[Hello from far away\\]\\s+PlayerIdObj\\s+PlayerIdButton \"42\"", trees[0]);
            // The sender's id closes the bottle and opens the phone window with that number.
            Assert.DoesNotContain("DriftBottlePanel", trees[1]);
            Assert.Contains("PhoneManager(Clone)", trees[1]);

            Assert.Matches("DriftBottlePanel\\s+TitleText \"\\w+\"\\s+InputInfo \\[\\]", trees[2]);
            Assert.Contains("SwitchCountText \"剩余次数:1\"", trees[2]);
            Assert.Contains("SignTimerObj", trees[2]);
            // Too short a text: the hint, and the bottle stays open.
            Assert.Contains("Text \"输入内容不少于5个字\"", trees[3]);
            Assert.Contains("InputInfo [hi]", trees[3]);

            Assert.DoesNotContain("DriftBottlePanel", trees[4]);
            // The sign-in and the pickup start cool-downs of about ten and five minutes; after the
            // 1.5 s wait the seconds read in the fifties.
            Assert.Matches("SignTimerText \"09 : 5\\d\"", trees[4]);
            Assert.Matches("MatchTimerText \"04 : 5\\d\"", trees[4]);
            // The refused short text sent no SendDriftBottleQ of its own.
            foreach (var request in new[] {"<- GetParallelWorldQ", "<- GetDriftBottleQ", "<- SignInQ", "<- ChangeThemeQ", "<- SendDriftBottleQ"})
                Assert.Equal(1, stand.Count(request));
        }

        [Fact]
        public void ACoolingCubeAndAnEmptySeaRefuseUntilTheRefreshAndTheThemeSwitchesFollowTheAppLevel() {
            using var stand = new Stand();
            stand.CreateRole("sailor", "pw1234");
            // Raises the level of the app with CfgId 13 to 2, which sets how many theme switches
            // are allowed.
            LoginInfo(stand, info => info["AppSetInfo"]["Apps"].Single(a => (int) a["CfgId"] == 13)["Level"] = 2);
            var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            stand.Servers.Reply(nameof(GetParallelWorldP),
                $"{{\"SignInTimes\": 2, \"SignInCoolTime\": {now - 100}, \"DriftBottleLeftTimes\": 1, \"DriftBottleCoolTime\": 1}}");
            // The script runs on its own task so the test can push the refresh while it waits.
            var run = Task.Run(() => Run(stand, "sailor", ParallelWorld, "wait 1.5", "tree",
                "click CubeButton", "click MatchingButton", "wait 0.3", "tree", "click MessageBox", "click MatchingButton", "wait 3", "tree",
                "click CubeButton", "tree", "click SwitchThemeButton", "click SwitchThemeButton", "click SwitchThemeButton",
                "click SwitchThemeButton", "click SwitchThemeButton", "wait 0.5", "tree", "quit"));
            stand.WaitFor("<- GetDriftBottleQ");
            // The push lands during the script's "wait 3", after the second match click and before
            // the third tree.
            Thread.Sleep(1500);
            stand.Servers.Push(nameof(NoticeParallelWorldRefreshP), "{}");
            var trees = Trees(run.Result);

            // The sign-in cools down 600 s from the last one; the cube then only hints.
            Assert.Matches("SignTimerText \"0[78] : \\d\\d\"", trees[0]);
            Assert.DoesNotContain("DriftBottlePanel", trees[1]);
            // No bottle to match: the NoBottle message, and the one pickup left is spent.
            Assert.Contains("Text \"没有漂流瓶可以打捞\"", trees[1]);
            // The second match click, with no pickups left, sent no request.
            Assert.Equal(1, stand.Count("<- GetDriftBottleQ"));

            // The day's refresh ends the cool-down.
            Assert.DoesNotContain("SignTimerObj", trees[2]);
            // Only the cube click after the refresh signed in; the one during the cool-down sent
            // nothing.
            Assert.Equal(1, stand.Count("<- SignInQ"));
            // An app of level 2 switches the theme 4 times (level 1: 2).
            Assert.Contains("SwitchCountText \"剩余次数:4\"", trees[3]);
            Assert.Contains("SwitchCountText \"剩余次数:0\"", trees[4]);
            // Five clicks but only four requests, since the fifth is refused at zero; waiting for
            // four first keeps a late request from being missed.
            stand.WaitFor("<- ChangeThemeQ", 4);
            Assert.Equal(4, stand.Count("<- ChangeThemeQ"));
        }

        [Fact]
        public void TheUpgradeIntroEndsOnTheFirstTaskAndTheExperienceAndPushedTasksShowOnReopening() {
            using var stand = new Stand();
            stand.CreateRole("climber", "pw1234");
            // Experience 40 shows as "40/100" in the first tree.
            LoginInfo(stand, info => info["DataExp"] = 40);
            stand.Servers.Reply(nameof(GetTasksP), "{\"Tasks\": [{\"TaskId\": 7, \"CfgId\": 1}]}");
            // Trees: before the intro ends, after it, the task detail opened by the mask, and the
            // reopened window.
            var run = Task.Run(() => Run(stand, "climber", Upgrade, "wait 0.3", "tree", "wait 2", "tree", "click MaskButton", "tree",
                "wait 1", "key Escape", Upgrade, "wait 2", "tree", "quit"));
            stand.WaitFor("-> GetTasksP"); // pushed after the list, which would otherwise replace them
            stand.Servers.Push(nameof(CompleteTaskP), "{\"TaskId\": 7}");
            stand.Servers.Push(nameof(NewTaskP), "{\"TaskId\": 8, \"CfgId\": 2}");
            var output = run.Result;
            var trees = Trees(output);

            Assert.Contains("ProcessText \"40/100\"", trees[0]);
            Assert.DoesNotContain("TitleGO", trees[0]);
            Assert.Matches("Triangle02\\s+TitleGO \"Upgrade\"\\s+TaskText \"Hatch an egg\"\\s+MaskButton\\s+TreeGo", trees[1]);
            Assert.Contains("DetailTaskText \"Open the Eggs app and hatch your first egg.\"", trees[2]);
            // The completed task left and the new one came in; the list is not asked again.
            Assert.Contains("TaskText \"Win a duel\"", trees[3]);
            // Reopening the window showed the pushed changes without a second GetTasksQ.
            Assert.Equal(1, stand.Count("<- GetTasksQ"));
            Assert.DoesNotContain("[Exception]", output);
        }
    }
}
