using System.IO;
using Xunit;

namespace Game.Tests {
    // The start of DESIGN.md: the Player, CheckUpdate and the update service.
    public class StartTests {
        [Fact]
        public void AFirstStartDownloadsTheAssetsAndASecondGoesStraightToTheLogin() {
            using var stand = new Stand();
            var data = Start.NewData();
            var url = stand.Url;
            var first = Start.Player(data, url, Start.Then("wait 2", "tree", Start.Download, "tree"));
            Assert.Contains("ConfirmPanel", first);
            Assert.Contains("_loginTalveRexPanel", first);
            Assert.True(File.Exists(Path.Combine(data, "asset", "scene", "scene_login")));
            // The saved version id is what lets the second start skip the download prompt.
            Assert.Contains("{\"Key\":\"versionId\",\"Value\":\"1\"}", File.ReadAllText(Path.Combine(data, "KeyValueTable.json")));

            var again = Start.Player(data, url, "wait 1.5", "tree");
            Assert.DoesNotContain("ConfirmPanel", again);
            Assert.Contains("_loginTalveRexPanel", again);
        }

        [Fact]
        public void WithoutTheUpdateServiceTheCheckShowsItsFailure() {
            // Nothing answers on port 1 of the loopback address, so the update check fails.
            var tree = Start.Player(Start.NewData(), "http://127.0.0.1:1", "wait 0.5", "tree");
            Assert.Contains("Message \"更新失败\"", tree);
        }
    }
}
