/*
 * Each test drives the game through Start.Player, giving it a data directory, an update service
 * URL and a script of commands, then checks the text it returns and the files left behind. The
 * first test runs twice on one data directory, so the second run starts from what the first
 * stored; the last test serves its own update service with an HttpListener.
 */
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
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
            Assert.Contains("{\"Key\":\"versionId\",\"Value\":\"1\"}", File.ReadAllText(Path.Combine(data, "KeyValueTable.json")));

            // The same data directory is reused, so the versionId saved by the first run is read
            // back and no download confirmation is shown.
            var again = Start.Player(data, url, "wait 1.5", "tree");
            Assert.DoesNotContain("ConfirmPanel", again);
            Assert.Contains("_loginTalveRexPanel", again);
        }

        [Fact]
        public void WithoutTheUpdateServiceTheCheckShowsItsFailure() {
            // The check request goes to loopback port 1, where no update service answers.
            var tree = Start.Player(Start.NewData(), "http://127.0.0.1:1", "wait 0.5", "tree");
            Assert.Contains("Message \"更新失败\"", tree);
        }

        // A file the service refuses and one it never answers (past the scene's 10 s timeout) are
        // given up, their files closed and the failure logged.
        [Fact]
        public void AFileThatFailsOrNeverComesIsGivenUp() {
            int port;
            // The Peer supplies a port and is disposed at once, so the listener can bind that
            // port.
            using (var peer = new Peer()) port = peer.Port;
            using var service = new HttpListener();
            service.Prefixes.Add($"http://127.0.0.1:{port}/");
            service.Start();
            Task.Run(() => {
                while (service.IsListening) {
                    var context = service.GetContext();
                    // Requests for /never are never answered, which leaves the client waiting
                    // until its timeout.
                    if (context.Request.Url.AbsolutePath.EndsWith("/never")) continue;
                    // /check returns a version 2 manifest listing two files; any other path gets
                    // an empty body, which becomes a 404 below.
                    var body = Encoding.UTF8.GetBytes(context.Request.Url.AbsolutePath.StartsWith("/check")
                        ? "{\"Version\": 2, \"Mods\": [{\"Name\": \"ui\", \"Files\": [{\"Name\": \"gone\", \"Size\": 1}, {\"Name\": \"never\", \"Size\": 1}]}]}" : "");
                    context.Response.StatusCode = body.Length > 0 ? 200 : 404;
                    context.Response.Close(body, false);
                }
            });
            var data = Start.NewData();
            // Waiting 12 s outlasts the 10 s timeout, so the unanswered file has been given up
            // before the log is read.
            Start.Player(data, $"http://127.0.0.1:{port}", "wait 2", "click ConfirmButton", "wait 12");
            // The first file found in the log directory is read.
            var log = File.ReadAllText(Directory.GetFiles(Path.Combine(data, "log"))[0]);
            Assert.Contains("(404) Not Found", log);
            Assert.Contains("The request was canceled", log);
        }
    }
}
