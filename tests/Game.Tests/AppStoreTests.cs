/*
 * Drives the game client's home screen through scripts of UI commands (click, type, wait, tree),
 * with the stand's Servers given canned JSON replies by message name. The tests then check what
 * was shown and which messages were sent. The output is cut at each "Canvas" line, and the pieces
 * after the first cut are taken in order as the dumps of the script's tree steps, while
 * stand.Count and WaitFor read the stand's message log.
 */
using System.Linq;
using System.Threading.Tasks;
using NetMsg;
using Xunit;

namespace Game.Tests {
    // The app store window and installing apps, for a player who lacks Upgrade (5), Music (11) and
    // the parallel world (13).
    public class AppStoreTests {
        const string Store = "click Dock/MyPosition/PageBox[2]/AppBox";

        static Stand StandWithoutSomeApps() {
            var stand = new Stand();
            // Nine installed apps; for id 3 the entry reads {"AppId": 3, "CfgId": 3, "Level": 1},
            // the doubled braces giving single ones in the interpolated string.
            var apps = string.Join(",", new[] {1, 2, 3, 4, 6, 8, 9, 10, 12}.Select(id => $"{{\"AppId\": {id}, \"CfgId\": {id}, \"Level\": 1}}"));
            stand.Servers.Reply(nameof(LoginInfoP),
                $"{{\"Gold\": 1000, \"Diamond\": 100, \"Stamina\": 100, \"Head\": 1, \"GuideProcess\": 4, \"AppSetInfo\": {{\"SystemLevel\": 1, \"Apps\": [{apps}]}}}}");
            return stand;
        }

        static string Run(Stand stand, string account, params object[] then) => Start.Home(stand, Start.NewData(), account, then);

        [Fact]
        public void TheStoreShowsEachAppAndInstallsForGoldOrSaysWhyNot() {
            using var stand = StandWithoutSomeApps();
            stand.Servers.Reply(nameof(InstallP), "{\"Result\": 0, \"AppId\": 5, \"CfgId\": 5}");
            // Run goes on a task so that the test can set a second InstallP reply with Result 2
            // once the stand logs "-> InstallP", while the script is still running.
            var run = Task.Run(() => Run(stand, "buyer", Store, "wait 0.5", "tree",
                "click AppStoreElement[3]", "tree", "click AppStoreElement[2]", "click InstallButton", "tree", "click MessageBox",
                "click AppStoreElement[1]", "tree", "click InstallButton", "wait 3", "click OverButtonGo", "wait 0.3", "tree",
                Store, "wait 0.5", "click AppStoreElement[4]", "click InstallButton", "wait 0.5", "tree"));
            stand.WaitFor("-> InstallP");
            stand.Servers.Reply(nameof(InstallP), "{\"Result\": 2}");
            // Six tree steps give trees[0] to trees[5]: store opened, after element 3, after the
            // install on element 2, after element 1, after OverButtonGo, and at the end.
            var trees = run.Result.Split("Canvas\n").Skip(1).ToArray();
            Assert.Contains("AppName \"Chat\"", trees[0]);
            Assert.Contains("DesGo \"Installed\"", trees[0]);
            Assert.Contains("DesGo \"Not available yet\"", trees[1]);
            Assert.Contains("Text \"金币不足\"", trees[2]);
            Assert.Contains("GoldGo \"200\"", trees[3]);
            // The 200 shown in trees[3] is paid: 1000 gold becomes 800.
            Assert.Contains("_goldText \"800\"", trees[4]);
            Assert.Matches("Apps(\\s+\\S+)+\\s+Name \"Upgrade\"", trees[4]);
            Assert.Contains("_goldText \"500\"", trees[5]);
            Assert.Contains("Text \"金币不足\"", trees[5]);
            // Three InstallButton clicks send only two InstallQ messages.
            Assert.Equal(2, stand.Count("<- InstallQ"));
        }

        [Fact]
        public void StoreInfoIsAskedOnceARefreshInterval() {
            using var stand = StandWithoutSomeApps();
            Run(stand, "reader", Store, "wait 0.5", "click CommentsTab", "wait 0.5",
                "click AppStoreElement[1]", "wait 0.5", "click AppStoreElement[0]", "wait 0.5", "wait 3", "click AppStoreElement[0]", "wait 0.5");
            Assert.Equal(3, stand.Count("<- GetStoreAppInfoQ"));
        }

        [Fact]
        public void ReviewsAverageListOneOwnFirstAndNeedStarsAndText() {
            using var stand = StandWithoutSomeApps();
            stand.Servers.Reply(nameof(GetStoreAppInfoP), "{\"Info\": {\"Number\": 2, \"Star\": 7, \"Evaluates\": [" +
                "{\"PlayerId\": 9, \"Name\": \"Bob\", \"Star\": 4, \"Describe\": \"Nice\"}, {\"PlayerId\": 10, \"Name\": \"Eve\", \"Star\": 3, \"Describe\": \"Ok\"}]}}");
            var output = Run(stand, "critic", Store, "wait 0.5", "click CommentsTab", "wait 0.5", "tree",
                "click CommentsWriteButton", "click SendButton", "tree", "click MessageBox",
                "click Stars/Four", "type CommentsWriteGo/Input Great", "click SendButton", "wait 0.5", "click LickToggle", "tree");
            var trees = output.Split("Canvas\n").Skip(1).ToArray();
            // The reply's Star 7 over Number 2 reviews gives 7 / 2 = 3.5.
            Assert.Contains("ScorText \"3.5\"", trees[0]);
            Assert.Contains("Headcount \"2 reviews\"", trees[0]);
            Assert.Matches("Name \"Bob\"(\\s+\\S+)*\\s+CommentInfo \"Nice\"", trees[0]);
            Assert.Contains("Text \"Choose the stars and write a comment\"", trees[1]);
            stand.WaitFor("<- EvaluateQ");
            // Adding the player's own four stars gives (7 + 4) / 3 = 3.67, shown as "3.7".
            Assert.Contains("ScorText \"3.7\"", trees[2]);
            // The player's own review comes first in Content, with the one like from clicking
            // LickToggle.
            Assert.Matches("Content\\s+AppComment\\(Clone\\)\\s+Name \"critic\"\\s+Score \"4分\"(\\s+\\S+)+\\s+LikeNumber \"1\"", trees[2]);
        }
    }
}
