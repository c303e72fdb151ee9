/*
 * Drives the login screens with scripted Start.Player runs against a fresh Stand in each test,
 * then checks the trees the script dumps with "tree" and the entries the Stand logs. After each
 * refused attempt the script dumps the tree and clicks MessageBox before its next try. Tests where
 * the server side must act mid-run start the player in a Task, reach the right moment with
 * stand.WaitFor and only then read Result.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Game.Tests {
    // The account and game login of UI/Login, against the stand-in servers.
    public class LoginTests {
        [Fact]
        public void RegisteringLogsInAndBadInputShowsTheLoginConfigsMessages() {
            using var stand = new Stand();
            stand.CreateAccount("taken", "pw1234");
            // Four attempts in one run: a three-letter account, an empty password, the account
            // created above, then a valid pair, so each 4-to-16 or duplicate check meets one bad
            // field at a time.
            var output = Start.Player(Start.NewData(), stand.Url, Start.Then(Start.Download, Start.OpenRegister,
                Start.Register("abc", "pw1234"), "tree", "click MessageBox",
                Start.Register("newbie", ""), "tree", "click MessageBox",
                Start.Register("taken", "pw1234"), "tree", "click MessageBox",
                Start.Register("newbie", "pw1234"), "tree"));
            Assert.Contains("Text \"The account needs 4 to 16 characters\"", output);
            Assert.Contains("Text \"The password needs 4 to 16 characters\"", output);
            Assert.Contains("Text \"The account already exists\"", output);
            Assert.Contains("Label \"1 Local\"", output);
        }

        [Fact]
        public void LoggingInChecksTheAccountAndSignAndRemembersThePassword() {
            using var stand = new Stand();
            stand.CreateAccount("keeper", "pw1234");
            var data = Start.NewData();
            // The remember toggle is clicked before the good login only, and data is kept so the
            // next run reads what this one stored.
            var output = Start.Player(data, stand.Url, Start.Then(Start.Download,
                Start.Login("nobody", "pw1234"), "tree", "click MessageBox",
                Start.Login("keeper", "wrong1"), "tree", "click MessageBox",
                "click _rememberToggle", Start.Login("keeper", "pw1234"), "tree"));
            Assert.Contains("Text \"The account does not exist\"", output);
            Assert.Contains("Text \"Wrong password\"", output);
            Assert.Contains("Label \"1 Local\"", output);

            // No login steps here: the name and password fields must come back filled from the
            // shared data folder alone.
            var again = Start.Player(data, stand.Url, "wait 1", "tree");
            Assert.Contains("_name [keeper]", again);
            Assert.Contains("_password [pw1234]", again);
        }

        [Fact]
        public void ANewAccountCreatesItsRoleAndAKnownOneGoesStraightToTheHomePage() {
            using var stand = new Stand();
            var data = Start.NewData();
            var created = Start.Player(data, stand.Url, Start.Then(Start.Download, Start.OpenRegister,
                Start.Register("hero", "pw1234"), Start.Enter, Start.CreateRole, "tree"));
            Assert.Contains("Name \"Chat\"", created);
            stand.WaitFor("<- CreateQ");

            var yesterday = DateTime.Now.AddDays(-1);
            // The month and day are interpolated as plain ints, so they carry no leading zeros.
            var log = Path.Combine(data, "log", $"{yesterday.Year}-{yesterday.Month}-{yesterday.Day}.html");
            File.WriteAllText(log, "<p>yesterday</p>");
            // The known account logs in with no role step, and "quit" is what leads to UnLoginQ.
            var known = Start.Player(data, stand.Url, Start.Then(Start.Login("hero", "pw1234"), Start.Enter, "tree", "quit"));
            Assert.DoesNotContain("SexBG", known);
            Assert.Contains("Name \"Chat\"", known);
            stand.WaitFor("<- UnLoginQ");
            Assert.False(File.Exists(log));
            // Single throws unless the uploads folder holds exactly one file, so yesterday's log
            // was uploaded once and removed from the data folder.
            Assert.Equal("<p>yesterday</p>", File.ReadAllText(Directory.GetFiles(stand.Servers.Settings.Uploads).Single()));
        }

        [Fact]
        public void ALostLinkOrALoginElsewhereShowsItsMessageAndTheLoginComesBack() {
            using var stand = new Stand();
            stand.CreateAccount("roamer", "pw1234");
            // Run in a Task so this thread can log the same account in elsewhere while the script
            // waits.
            var kicked = Task.Run(() => Start.Player(Start.NewData(), stand.Url, Start.Then(Start.Download,
                Start.Login("roamer", "pw1234"), Start.Enter, "wait 1", "tree", "click MessageBox", "wait 2", "tree")));
            stand.WaitFor("-> LoginP");
            using (stand.LogIn("roamer", "pw1234")) stand.WaitFor("-> KickByReloginP");
            Assert.Contains("Text \"Your account logged in elsewhere\"", kicked.Result);
            // The text after the last "MessageBox" is the tree dumped after the box was clicked,
            // so the login panel must be back in it.
            Assert.Contains("_loginTalveRexPanel", kicked.Result.Split("MessageBox").Last());

            var lost = Task.Run(() => Start.Player(Start.NewData(), stand.Url, Start.Then(Start.Download,
                Start.Login("roamer", "pw1234"), Start.Enter, "wait 1", "tree", "click MessageBox", "wait 2", "tree")));
            // The count 3 passes over the LoginP entries of the first player and of the second
            // session.
            stand.WaitFor("-> LoginP", 3);
            stand.Servers.Stop();
            Assert.Contains("Text \"The connection was lost\"", lost.Result);
            Assert.Contains("_loginTalveRexPanel", lost.Result.Split("MessageBox").Last());
        }

        [Fact]
        public void ATokenTheSignInNeverGaveIsRefused() {
            var stand = new Stand();
            stand.CreateAccount("late", "pw1234");
            var player = Task.Run(() => Start.Player(Start.NewData(), stand.Url,
                Start.Then(Start.Download, Start.Login("late", "pw1234"), "wait 2", Start.Enter, "tree")));
            stand.WaitFor("login account late: Success");
            // The port is kept so the restarted Stand listens on it; that Stand never issued the
            // token the player holds when it enters two seconds after signing in.
            var port = stand.Servers.GamePort;
            stand.Dispose();
            using var restarted = new Stand(port);
            Assert.Contains("Text \"Invalid token\"", player.Result);
        }
    }
}
