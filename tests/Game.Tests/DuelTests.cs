/*
 * Drives the card-duel app end to end. Each test creates a role on a Stand, then runs the Player
 * through download, login and entering the home page before opening the duel app. It then plays
 * scripted clicks, drags, typing and waits, printing the UI tree with "tree". Server answers are
 * stubbed with Servers.Reply or pushed with Servers.Push, sometimes from the test thread while the
 * Player runs in a task. Assertions check the tree dumps, split on "Canvas\n", and the requests
 * the Stand logged.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using NetMsg;
using StbImageWriteSharp;
using Xunit;
using Xunit.Abstractions;
using ZXing;
using ZXing.QrCode;

namespace Game.Tests {
    // The card-duel app, opened from the home page of a new role.
    public class DuelTests {
        /// <summary>
        /// Receives the Player's whole output, so a failing regex can be checked against the real
        /// tree dump.
        /// </summary>
        readonly ITestOutputHelper log;
        public DuelTests(ITestOutputHelper log) => this.log = log;

        const string OpenDuel = "click Apps/MyPosition/PageBox[3]/AppBox";

        /// <summary>
        /// Each call creates its own account, so a test that runs the Player twice passes two
        /// account names; the returned output holds every tree the steps printed.
        /// </summary>
        string Duel(Stand stand, string account, params object[] then) {
            stand.CreateRole(account, "pw1234");
            // The caller's steps run only after the duel app is open and half a second has passed,
            // and "quit" always ends the Player.
            var output = Start.Player(Start.NewData(), stand.Url, Start.Then(Start.Download, Start.Login(account, "pw1234"), Start.Enter,
                OpenDuel, "wait 0.5", Start.Then(then), "quit"));
            log.WriteLine(output);
            return output;
        }

        [Fact]
        public void TheWindowSyncsTheCardsAndLocksTheSportMatchUntilTheTutorialAllowsIt() {
            using var stand = new Stand();
            var output = Duel(stand, "duelists", "tree", "click SportBtn", "wait 0.5", "tree", "click TutorialBtn", "wait 0.2", "tree");
            stand.WaitFor("<- GetCardInfoQ");
            // Skip(1) drops the text before the first dump, so trees[i] is the (i+1)th "tree"
            // step.
            var trees = output.Split("Canvas\n").Skip(1).ToArray();
            Assert.Matches("DuelMatch\\s+TutorialBtn\\s+SportBtn\\s+RankBtn", trees[0]);
            Assert.DoesNotContain("DeckEditPanel", trees[1]);
            // At the first tutorial step only the first quest is open.
            Assert.Matches("Title \"Quest 1\"(\\s+\\S+)+\\s+StartBtn\\s+QuestItem\\(Clone\\)\\s+Title \"Quest 2\"\\s+Lock\\s+Decorate\\s+Content \"Finish quest 1\"\\s+QuestItem", trees[2]);
            // Neither the locked Sport button nor the tutorial opens the deck editor, so no deck
            // group is requested.
            Assert.False(stand.Logged("<- GetBrandGroupQ"));
        }

        [Fact]
        public void TutorialQuestsUnlockByProgressShowTheirRewardCardsAndStartTheCardBattle() {
            using var stand = new Stand();
            // Progress "Advanced" opens quest 2, which tree 0 shows with view and start buttons
            // instead of a lock.
            stand.Servers.Reply(nameof(GetCardInfoP), "{\"Progress\": \"Advanced\"}");
            var output = Duel(stand, "students", "click TutorialBtn", "wait 0.2", "tree",
                "click QuestItem[1]/ViewBtn", "wait 0.2", "tree", "key Escape", "click QuestItem[1]/StartBtn", "wait 3", "tree");
            var trees = output.Split("Canvas\n").Skip(1).ToArray();
            Assert.Matches("Title \"Quest 1\"(\\s+\\S+)+\\s+StartBtn\\s+QuestItem\\(Clone\\)\\s+Title \"Quest 2\"(\\s+\\S+)+\\s+Content \"Learn to guard\"\\s+ViewBtn\\s+StartBtn", trees[0]);
            Assert.Contains("Content \"Finish quest 2\"", trees[0]);
            Assert.Matches("RewardCard0(\\s+\\S+)+\\s+_nameText \"Wall\"(\\s+\\S+)+\\s+_nameText \"Mage\"\\s+_skillTagImage\\s+_skillDescText \"Deals 1 damage on entering\"", trees[1]);
            Assert.DoesNotContain("at UI.Duel.", output);
            // The card battle scene replaced the main one.
            var battle = output.LastIndexOf("\nCardBattle\n");
            Assert.True(battle > 0);
            Assert.DoesNotContain("DuelManager", output.Substring(battle));
        }

        // Owned cards 1-6 (see cfg_cardcfgs), two groups, the first holding the Knight (vanguard, 1 AP);
        // a Sport deck takes 2 vanguards and 2 guards within 5 AP (cfg_duelcfg).
        static Stand DeckStand() {
            var stand = new Stand();
            stand.Servers.Reply(nameof(GetCardInfoP), "{\"Deck\": [1, 2, 3, 4, 5, 6], \"GroupNum\": 2, \"Progress\": \"Advanced\"}");
            // Every group fetch returns only card 1, the Knight, so each group starts with that
            // one card.
            stand.Servers.Reply(nameof(GetBrandGroupP), "{\"CardIds\": [1]}");
            return stand;
        }

        [Fact]
        public void TheDeckEditorFiltersPagesAndKeepsTheDeckWithinItsLimits() {
            using var stand = DeckStand();
            var output = Duel(stand, "builders", "click SportBtn", "wait 0.5", "key Escape", "click SportBtn", "wait 0.5", "tree",
                "click FightBtn", "tree", "click RightArrow", "tree", "click LeftArrow",
                "drag Cards/Card1 DeckItems", "drag Cards/Card3 DeckItems", "drag Cards/Card2 DeckItems", "tree",
                "click Types/Guard", "click Aps/Ap1", "tree", "drag Cards/Card0 DeckItems", "tree",
                "click DeckEditItem[2]", "tree", "type DeckSelect Deck 2", "wait 0.5", "drag Cards/Card0 DeckItems", "tree",
                "type DeckSelect Deck 1", "wait 0.2", "tree", "key Escape", "wait 0.2");
            var trees = output.Split("Canvas\n").Skip(1).ToArray();
            // Deck reads the card names in the deck list and removes literal "\n" escapes so they
            // compare whole; Shown reads the names on the current page of owned cards.
            string Deck(int i) => string.Join(",", Regex.Matches(trees[i], "CardName \"([^\"]*)\"").Select(m => m.Groups[1].Value.Replace("\\n", "")));
            string Shown(int i) => string.Join(",", Regex.Matches(trees[i], "_nameText \"([^\"]*)\"").Select(m => m.Groups[1].Value));
            stand.WaitFor("<- GetBrandGroupQ");
            Assert.Equal("Knight", Deck(0));
            Assert.Equal("Archer,Wall,Healer,Mage", Shown(0));
            Assert.Contains("PageText \"1/2\"", trees[0]);
            // Fight with a deck short of cards only shows the hint.
            Assert.Matches("Hint\\s+HintText \"The deck is not complete\"\\s+FightBtn", trees[1]);
            // The hint blocks the match, so no sign-up is sent.
            Assert.False(stand.Logged("<- SignMatchQ"));
            // Tree 2 follows the right arrow: page 2 holds only the Scout.
            Assert.Equal("Scout", Shown(2));
            Assert.Contains("PageText \"2/2\"", trees[2]);
            // The Wall fits; a third vanguard and the Mage past 5 AP do not.
            Assert.Equal("Knight,Wall", Deck(3));
            Assert.Equal("Archer,Healer,Mage,Scout", Shown(3));
            // Tree 4 follows the Guard and 1 AP filters, which leave only the Healer.
            Assert.Equal("Healer", Shown(4));
            Assert.Equal("Knight,Wall,Healer", Deck(5));
            // Tree 6 follows the click on the third deck item, which removes the Healer and puts
            // it back on the filtered page.
            Assert.Equal("Knight,Wall", Deck(6));
            Assert.Equal("Healer", Shown(6));
            // The second group is fetched and edited apart from the first.
            Assert.Equal("Knight,Healer", Deck(7));
            Assert.Equal("Knight,Wall", Deck(8));
            // Going back to Deck 1 shows its edits again without a third fetch, so each group is
            // fetched once.
            Assert.Equal(2, stand.Count("<- GetBrandGroupQ"));
            // Only the changed groups are saved, when the editor hides.
            stand.WaitFor("<- SetBrandGroupQ", 2);
            // Both edited groups are saved once each when Escape hides the editor.
            Assert.Equal(2, stand.Count("<- SetBrandGroupQ"));
        }

        [Fact]
        public void FightSavesTheDeckAndMatchesUntilTheFirstActionMessageEntersTheBattle() {
            using var stand = DeckStand();
            // This group starts with cards 1, 5 and 6, so the one drag before Fight builds the
            // deck that is saved and matched.
            stand.Servers.Reply(nameof(GetBrandGroupP), "{\"CardIds\": [1, 5, 6]}");
            // The Player runs in a task so the test thread can push action messages while it waits
            // for a match.
            var run = Task.Run(() => Duel(stand, "matchers", "click SportBtn", "wait 0.5", "drag Cards/Card0 DeckItems",
                "click FightBtn", "tree", "wait 2.5", "tree", "click CancelBtn", "wait 1.5", "tree", "click FightBtn", "wait 1.5", "wait 2", "tree"));
            stand.WaitFor("<- CancelMatchSignQ");
            // An action message after the match was cancelled starts no battle.
            stand.Servers.Push(nameof(ActionBeginPickP), "{}");
            // The second sign-up comes from the second Fight click; the short sleep lets matching
            // start before the battle message is pushed.
            stand.WaitFor("<- SignMatchQ", 2);
            Thread.Sleep(300);
            stand.Servers.Push(nameof(ActionEnterBattlefieldP), "{}");
            var output = run.Result;
            var trees = output.Split("Canvas\n").Skip(1).ToArray();
            Assert.True(stand.Logged("<- SetBrandGroupQ"));
            // Right after Fight the matching panel shows its timer but no cancel button; that
            // button appears by the 2.5 s dump.
            Assert.Matches("MatchingPanel\\s+Process\\s+TimeText\\s+\\S+\\s", trees[0]);
            Assert.DoesNotContain("CancelBtn", trees[0]);
            Assert.Contains("CancelBtn", trees[1]);
            Assert.DoesNotContain("MatchingPanel", trees[2]);
            Assert.Contains("DuelManager", trees[2]);
            var battle = output.LastIndexOf("\nCardBattle\n");
            // CardBattle is printed only after the last DuelManager dump, so the battle began
            // after the second match.
            Assert.True(battle > output.LastIndexOf("DuelManager"));
        }

        // The scan tab: the device camera sees a picture of a QR code (GAME_CAMERA, the Player's
        // --camera); only the code's known text unlocks the dragon card.
        [Fact]
        public void TheScanDecodesTheCameraPictureAndOnlyTheKnownCodeUnlocks() {
            using var stand = new Stand();
            // A unique file path for the camera picture; the Player finds it through GAME_CAMERA.
            var picture = Start.NewData() + ".png";
            Environment.SetEnvironmentVariable("GAME_CAMERA", picture);
            try {
                // The first run sees a code with other text; the same file is then rewritten with
                // the known text before the second run.
                QrPicture(picture, "hello");
                var other = Duel(stand, "scanners", "click ScanTab", "wait 1.5", "tree", "click BackButton", "wait 0.5", "tree");
                QrPicture(picture, "\u96f7\u795e\u9f99001");
                var known = Duel(stand, "unlockers", "click ScanTab", "wait 2", "tree", "wait 4", "click Unlock/Mask", "click Dragon", "wait 0.2", "tree");
                // Another code is read and ignored; back leaves the scanner for the match page.
                var otherTrees = other.Split("Canvas\n");
                Assert.Contains("DuelScan", otherTrees[0]);
                Assert.Matches("DuelMatch\\s+TutorialBtn", otherTrees[1]);
                // An unknown code never shows the unlock view.
                Assert.DoesNotContain("Unlock", other);
                var trees = known.Split("Canvas\n").Skip(1).ToArray();
                Assert.DoesNotContain("DuelScan", trees[0]);
                Assert.Matches("Unlock\\s+Card\\s", trees[0]);
                // After the mask and the dragon are clicked, the dragon item is shown switched on.
                Assert.Matches("DragonItem\\s+StartPos\\s+FrontBg\\s+Box\\s+Dragon \\(on\\)\\s+Mash", trees[1]);
            }
            finally {
                // Clearing the variable keeps other tests' Players from reading a camera picture.
                Environment.SetEnvironmentVariable("GAME_CAMERA", null);
            }
        }

        /// <summary>
        /// Encodes the text as a 300 by 300 QR code with a margin of 10, using UTF-8 so non-ASCII
        /// text is kept, then writes the RGBA pixels to the file as a PNG.
        /// </summary>
        static void QrPicture(string file, string text) {
            var options = new QrCodeEncodingOptions {Width = 300, Height = 300, Margin = 10, CharacterSet = "UTF-8"};
            var code = new BarcodeWriterPixelData {Format = BarcodeFormat.QR_CODE, Options = options}.Write(text);
            using var stream = File.Create(file);
            new ImageWriter().WritePng(code.Pixels, code.Width, code.Height, ColorComponents.RedGreenBlueAlpha, stream);
        }
    }
}
