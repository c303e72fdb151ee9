using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using NetMsg;
using Xunit;
using Xunit.Abstractions;
using static Game.Tests.Start;

namespace Game.Tests {
    // The card battle: online matches played by the server's action stream, and the two tutorial quests.
    public class CardBattleTests {
        readonly ITestOutputHelper log;
        public CardBattleTests(ITestOutputHelper log) => this.log = log;

        // The id the game server gives the role of that account (FNV-1a of its name).
        static ulong IdOf(string account) {
            uint h = 2166136261;
            foreach (var b in System.Text.Encoding.UTF8.GetBytes(account)) h = (h ^ b) * 16777619;
            return 100000UL + h;
        }

        static long Now(int seconds) => DateTimeOffset.UtcNow.ToUnixTimeSeconds() + seconds;

        // Owned cards 7-13 (see cfg_cardcfgs); the first group is a Sport deck of Squire, Martyr, Striker and Hunter.
        static Stand BattleStand() {
            var stand = new Stand();
            stand.Servers.Reply(nameof(GetCardInfoP), "{\"Deck\": [7, 8, 9, 10, 11, 12, 13], \"GroupNum\": 1, \"Progress\": \"Advanced\"}");
            stand.Servers.Reply(nameof(GetBrandGroupP), "{\"CardIds\": [7, 13, 9, 10]}");
            return stand;
        }

        // A Sport match of that account: the duel app signs it up, then the server plays its part.
        string Battle(Stand stand, string account, Action<ulong> server, params object[] then) {
            var run = Task.Run(() => Start.Home(stand, Start.NewData(), account, "click Apps/MyPosition/PageBox[3]/AppBox", "wait 0.5",
                "click SportBtn", "wait 0.5", "click FightBtn", "wait 0.5", Start.Then(then), "quit"));
            try {
                stand.WaitFor("<- SignMatchQ");
                server(IdOf(account));
            }
            finally {
                log.WriteLine(run.Result);
            }
            return run.Result;
        }

        // The rival Rival (id 7) enters; the player attacks first.
        static void Enter(Stand stand, ulong id) =>
            Push<ActionEnterBattlefieldP>(stand, $"{{\"Enemy\": {{\"PlayerId\": 7, \"Name\": \"Rival\", \"HeadIndex\": 2}}, \"Offensive\": {id}}}");

        static void Push<T>(Stand stand, string json) => stand.Servers.Push(typeof(T).Name, json);

        // Enters, picks the opening hand of Martyr, Striker and Hunter over that deck, and begins the player's turn.
        static void Pick(Stand stand, ulong id, string deck) {
            Enter(stand, id);
            stand.WaitFor("<- ClientOpEndQ");
            Push<ActionBeginPickP>(stand, $"{{\"TimeStamp\": {Now(30)}}}");
            stand.WaitFor("<- PickUpQ");
            Push<ActionPickUpEndP>(stand, $"{{\"Hand\": [13, 9, 10], \"Deck\": [{deck}]}}");
            Push<ActionTurnBeginP>(stand, "{\"IsOffensive\": true}");
        }

        // One fighter's part of a battle tree.
        static string Side(string tree, string side) {
            var start = tree.IndexOf($"\n  {side}\n", StringComparison.Ordinal);
            var end = Regex.Match(tree.Substring(start + 1), "\n  \\S").Index;
            return tree.Substring(start + 1, end);
        }

        // The boxes of a side's board that hold a card, or that are aimed at.
        static string Boxes(string side, string what) {
            var found = new System.Collections.Generic.List<string>();
            string box = null;
            foreach (var line in side.Split('\n').Select(l => l.Trim())) {
                if (Regex.IsMatch(line, "^Box\\d$")) box = line.Substring(3);
                else if (line == what && box != null) found.Add(box);
                else if (line == "Hands") box = null;
            }
            return string.Join(",", found);
        }

        static string Hand(string side) {
            var hands = side.Substring(side.IndexOf("Hands", StringComparison.Ordinal));
            hands = hands.Substring(0, hands.IndexOf("DeckNum", StringComparison.Ordinal));
            return string.Join(",", Regex.Matches(hands, "_nameText \"([^\"]*)\"").Select(m => m.Groups[1].Value));
        }

        static int Playable(string side) => Regex.Matches(side, "_outlineImage").Count;

        // The triangles each crystal shows.
        static string Crystals(string side) =>
            string.Join(",", Regex.Split(side.Substring(side.IndexOf("Crystal0", StringComparison.Ordinal)).Split("Board\n")[0], "Crystal\\d")
                .Skip(1).Select(c => Regex.Matches(c, "Tri\\d").Count));

        [Fact]
        public void AMatchEntersPicksThePlayersHandAndPlaysTurnsOfAutoFightUntilTheResult() {
            using var stand = BattleStand();
            var output = Battle(stand, "fighters", id => {
                Pick(stand, id, "7, 8, 11, 12");
                Push<ActionPickUpSP>(stand, "{\"Picks\": [8]}");
                Push<ActionPutOnP>(stand, "{\"IsOffensive\": true, \"Position\": 0, \"CardId\": 7}");
                Push<ActionPutOnP>(stand, "{\"IsOffensive\": true, \"Position\": 4, \"CardId\": 8}");
                Push<ActionPutOnP>(stand, "{\"IsOffensive\": false, \"Position\": 1, \"CardId\": 8}");
                Push<ActionTurnBeginEndP>(stand, "{}");
                stand.WaitFor("<- ClientOpEndQ", 2);
                Push<ActionEnterTurnP>(stand, $"{{\"TimeStamp\": {Now(30)}}}");
                stand.WaitFor("<- EndFightTurnQ");
                Push<ActionAutoFightP>(stand, "{}");
                Push<ActionAttackP>(stand, "{\"IsOffensive\": true, \"Position\": 0, \"Target\": {\"IsOffensive\": false, \"Type\": \"Card\", \"Position\": 1}}");
                Push<ActionPropertyChangeP>(stand, "{\"Target\": {\"IsOffensive\": false, \"Type\": \"Card\", \"Position\": 1}, \"Type\": \"Health\", \"Value\": -2}");
                Push<ActionDeadP>(stand, "{\"IsOffensive\": false, \"Position\": 1}");
                Push<ActionAttackP>(stand, "{\"IsOffensive\": true, \"Position\": 0, \"Target\": {\"IsOffensive\": false, \"Type\": \"Crystal\", \"Position\": 0}}");
                Push<ActionPropertyChangeP>(stand, "{\"Target\": {\"IsOffensive\": false, \"Type\": \"Crystal\", \"Position\": 0}, \"Value\": -1}");
                Push<ActionSetPropertyP>(stand, "{\"Target\": {\"IsOffensive\": false, \"Type\": \"Crystal\", \"Position\": 2}, \"Value\": 0}");
                Push<ActionMoveP>(stand, "{\"IsOffensive\": true, \"CurrentPos\": 0, \"NewPos\": 2}");
                // Usable AP stays within 0..the limit: the first +1 and the -4 are dropped.
                Push<ActionModifyStaminaP>(stand, "{\"IsOffensive\": true, \"Value\": 1}");
                Push<ActionModifyStaminaLimitP>(stand, "{\"IsOffensive\": true, \"Value\": 1}");
                Push<ActionModifyStaminaP>(stand, "{\"IsOffensive\": true, \"Value\": 1}");
                Push<ActionModifyStaminaP>(stand, "{\"IsOffensive\": true, \"Value\": -4}");
                Push<ActionUseSkillP>(stand, "{\"IsOffensive\": true, \"Position\": 2, \"Targets\": [{\"IsOffensive\": true, \"Type\": \"Card\", \"Position\": 4}]}");
                Push<ActionAddBuffP>(stand, "{\"Buff\": {\"IsOffensive\": true, \"SkillId\": 2, \"Type\": \"Card\", \"Position\": 2}}");
                Push<ActionTriggerBuffP>(stand, "{\"Buff\": {\"IsOffensive\": true, \"SkillId\": 2, \"Type\": \"Card\", \"Position\": 2}}");
                Push<ActionRmvBuffP>(stand, "{\"Buff\": {\"IsOffensive\": true, \"SkillId\": 2, \"Type\": \"Card\", \"Position\": 2}}");
                Push<ActionBackP>(stand, "{\"IsOffensive\": true, \"Position\": 4}");
                Push<ActionAutoFightEndP>(stand, "{}");
                stand.WaitFor("<- ClientOpEndQ", 3);
                Push<ActionTurnBeginP>(stand, "{\"IsOffensive\": false}");
                Push<ActionPickUpEP>(stand, "{\"Number\": 1}");
                Push<ActionEnterTurnP>(stand, $"{{\"TimeStamp\": {Now(30)}}}");
                Thread.Sleep(2000);
                Push<ActionMatchOverP>(stand, $"{{\"Type\": \"TargetSurrender\", \"WinnerId\": {id}}}");
            }, "wait 0.2", "tree", "wait 1.9", "tree", "wait 2", "tree", "click DoneBtn", "tree", "wait 3", "tree",
               "click EndTurnBtn", "click EndTurnBtn", "wait 4", "tree", "wait 4", "tree", "click ContinueBtn", "wait 3", "tree");
            var trees = Trees(output);
            // The intro, then the coin toss.
            Assert.Matches("ComeOnAnim\\s+EnemyName \"Rival\"\\s+EnemyPortrait\\s+PlayerName \"fighters\"", trees[0]);
            Assert.Contains("OffensiveText \"You go first\"", trees[1]);
            Assert.Contains("Name \"Rival\"", Side(trees[1], "Enemy"));
            // The pick phase offers three cards of the deck; done sends the picks, the server's pick-end replaces the hand.
            Assert.Equal(3, Picks(trees[2]).Intersect(new[] {"Hunter", "Martyr", "Squire", "Striker"}).Count());
            Assert.Contains("DoneText \"Waiting\"", trees[3]);
            Assert.True(stand.Logged("<- PickUpQ"));
            var player = Side(trees[4], "Player");
            Assert.DoesNotContain("SelectCardPanel", trees[4]);
            Assert.Equal("Martyr,Striker,Hunter,Sentry", Hand(player));
            Assert.Equal(4, Playable(player));
            Assert.Equal("0,4", Boxes(player, "BoardCard(Clone)"));
            Assert.Equal("1", Boxes(Side(trees[4], "Enemy"), "BoardCard(Clone)"));
            Assert.Contains("CardNum \"2 cards\"", trees[4]);
            Assert.Contains("EndTurnText \"End turn\"", trees[4]);
            // The auto fight: the enemy card died, a player's card moved and one went back to the hand,
            // crystals lost one and were set to none.
            var enemy = Side(trees[5], "Enemy");
            player = Side(trees[5], "Player");
            Assert.Equal(1, stand.Count("<- EndFightTurnQ"));
            Assert.Equal("", Boxes(enemy, "BoardCard(Clone)"));
            Assert.Equal("2", Boxes(player, "BoardCard(Clone)"));
            Assert.Equal("Martyr,Striker,Hunter,Sentry,Sentry", Hand(player));
            Assert.Equal("1,2,0", Crystals(enemy));
            Assert.Matches("ApNow \"3\"\\s+ApCanUse \"3\"", player);
            Assert.Equal(0, Playable(player));
            Assert.Contains("CardNum \"3 cards\"", enemy);
            Assert.Contains("EndTurnText \"Enemy turn\"", trees[5]);
            Assert.Equal(3, stand.Count("<- ClientOpEndQ"));
            // Won by the enemy's surrender: its surrender picture, then the result with the coins.
            Assert.Matches("Surrender\\s+SurrenderHint\\s+BattleOverPanel(\\s+\\S+)*\\s+DuelCoinText \"\\+25\"", trees[6]);
            Assert.Contains("HomePage", trees[7]);
            Assert.DoesNotContain("\nCardBattle\n", output.Substring(output.LastIndexOf("Canvas\n")));
        }

        // The names the pick panel offers, box by box.
        static string[] Picks(string tree) {
            var panel = tree.Substring(tree.IndexOf("SelectCardPanel", StringComparison.Ordinal));
            panel = panel.Substring(0, panel.IndexOf("PickTimer", StringComparison.Ordinal));
            return Regex.Matches(panel, "_nameText \"([^\"]*)\"").Select(m => m.Groups[1].Value).ToArray();
        }

        [Fact]
        public void TheOpeningHandSwapsUpToTheLimitAndATurnThatRunsOutWaitsForTheServersAutoFight() {
            // The shipped Sport deck of four (2 vanguards, 2 guards) of cards 1-6, so one card is left to swap with.
            using var stand = BattleStand();
            stand.Servers.Reply(nameof(GetBrandGroupP), "{\"CardIds\": [1, 5, 2, 6]}");
            var output = Battle(stand, "mulligans", id => {
                Pick(stand, id, "7, 11, 12");
                Push<ActionEnterTurnP>(stand, $"{{\"TimeStamp\": {Now(3)}}}");
                // The server ends the turn once its time is out.
                Thread.Sleep(6500);
                Push<ActionAutoFightP>(stand, "{}");
                Push<ActionAutoFightEndP>(stand, "{}");
            }, "wait 4.1", "tree", "click Pick0", "click Pick1", "tree", "click DoneBtn", "tree", "wait 5.5", "tree", "wait 2.5", "tree");
            var trees = Trees(output);
            // One swap (SelectNumLimit 1): the first box shows a card of the deck, the second keeps its card.
            var offered = Picks(trees[0]);
            var swapped = Picks(trees[1]);
            Assert.Equal(3, offered.Length);
            Assert.DoesNotContain(swapped[0], offered);
            Assert.Equal(offered.Skip(1), swapped.Skip(1));
            // Done sends the picks with the deck of one left, and the picks make the hand.
            Assert.Contains("DoneText \"Waiting\"", trees[2]);
            Assert.Equal(1, stand.Count("<- PickUpQ"));
            var player = Side(trees[2], "Player");
            Assert.Equal(swapped.OrderBy(n => n), Hand(player).Split(',').OrderBy(n => n));
            Assert.Contains("DeckNum \"1\"", player);
            // The turn's time ran out: the client sends no end turn and the hand stays playable until the server's auto fight.
            player = Side(trees[3], "Player");
            Assert.Equal("Martyr,Striker,Hunter", Hand(player));
            Assert.Equal(3, Playable(player));
            Assert.Contains("EndTurnText \"End turn\"", trees[3]);
            Assert.Equal(0, Playable(Side(trees[4], "Player")));
            stand.WaitFor("<- ClientOpEndQ", 2);
            Assert.False(stand.Logged("<- EndFightTurnQ"));
            Assert.DoesNotContain("[Exception]", output);
        }

        [Fact]
        public void AHandCardDropsOnAFreeBoxOfItsOwnAndAManualSkillGoesToTheTargetsPicked() {
            using var stand = BattleStand();
            const string cast = "click PlayCardPanelPlayer/Panel/ConfirmBtn";
            var output = Battle(stand, "players", id => {
                Enter(stand, id);
                stand.WaitFor("<- ClientOpEndQ");
                Push<ActionPickUpEndP>(stand, "{\"Hand\": [7, 13, 1, 10, 11, 12], \"Deck\": [8]}");
                Push<ActionPickUpEP>(stand, "{\"Number\": 3}");
                Push<ActionPutOnP>(stand, "{\"IsOffensive\": false, \"Position\": 0, \"CardId\": 13}");
                Push<ActionPutOnP>(stand, "{\"IsOffensive\": false, \"Position\": 1, \"CardId\": 9}");
                Push<ActionTurnBeginP>(stand, "{\"IsOffensive\": true}");
                Push<ActionEnterTurnP>(stand, $"{{\"TimeStamp\": {Now(60)}}}");
                stand.WaitFor("<- PutOnQ");
                Push<ActionPutOnP>(stand, "{\"IsOffensive\": true, \"Position\": 0, \"CardId\": 7}");
                stand.Servers.Reply(nameof(PutOnP), "{\"Result\": \"NeedMoreCurrency\"}");
                stand.WaitFor("<- PutOnQ", 2);
                Thread.Sleep(300);
                stand.Servers.Reply(nameof(PutOnP), "{}");
                var puts = new[] {(3, 1), (4, 10), (5, 11), (1, 12)};
                for (var i = 0; i < puts.Length; i++) {
                    stand.WaitFor("<- PutOnQ", 3 + i);
                    Push<ActionPutOnP>(stand, $"{{\"IsOffensive\": true, \"Position\": {puts[i].Item1}, \"CardId\": {puts[i].Item2}}}");
                }
                Push<ActionPutOnP>(stand, "{\"IsOffensive\": false, \"Position\": 4, \"CardId\": 13}");
            }, "wait 4.5", "drag Hands/HandCard[0] Player/Board/Box0", "wait 0.5",
               "drag Hands/HandCard[0] Player/Board/Box0", "drag Hands/HandCard[0] Enemy/Board/Box2", "wait 0.5",
               "drag Hands/HandCard[0] Player/Board/Box2", "wait 0.2", "tree", "wait 1",
               "drag Hands/HandCard[1] Player/Board/Box3", "wait 0.5", "tree", cast, "tree", "click Enemy/Board/Box1", "wait 0.3",
               "drag Hands/HandCard[1] Player/Board/Box4", "wait 0.5", cast, "tree", "click Enemy/Board/Box1", "wait 0.3",
               "drag Hands/HandCard[1] Player/Board/Box5", "wait 0.5", cast, "tree", "click CastingCancelBtn", "tree",
               "drag Hands/HandCard[1] Player/Board/Box1", "wait 0.5", "click PlayCardPanelPlayer/Panel/CancelBtn",
               "click Player/Board/Box5/BoardCard", cast, "tree", "click SelectTargetPanel/Col0", "wait 0.3",
               "click Player/Board/Box1/BoardCard", cast, "tree", "click SelectTargetPanel/Col0", "wait 0.3", "tree");
            var trees = Trees(output);
            // A vanguard's box and the enemy board take no drop; a refused put brings the card back with the hint.
            var player = Side(trees[0], "Player");
            Assert.Equal("0", Boxes(player, "BoardCard(Clone)"));
            Assert.Equal("Martyr,Knight,Hunter,Sweeper,Storm", Hand(player));
            Assert.Contains("HintText \"Not enough AP\"", trees[0]);
            Assert.Equal("0,1", Boxes(Side(trees[0], "Enemy"), "BoardCard(Clone)"));
            // A manual skill on entering: the cast panel, then the enemy cards to pick from.
            Assert.Matches("PlayCardPanelPlayer\\s+Panel\\s+Card(\\s+\\S+)*\\s+_nameText \"Knight\"(\\s+\\S+)*\\s+CancelBtn\\s+ConfirmBtn", trees[1]);
            Assert.Equal("0,1", Boxes(Side(trees[2], "Enemy"), "Aimed"));
            Assert.Contains("CastingCancelBtn", trees[2]);
            // Args [0, 0, -1]: the enemy card of the highest attack only.
            Assert.Equal("1", Boxes(Side(trees[3], "Enemy"), "Aimed"));
            // An enemy column: only the columns holding enemy cards; cancelling closes the choice and gives the skill back.
            Assert.Matches("SelectTargetPanel\\s+Col0\\n(?!\\s+Col)", trees[4]);
            Assert.DoesNotContain("SelectTargetPanel", trees[5]);
            Assert.Matches("Box5\\s+BoardCard\\(Clone\\)(\\s+\\S+)*\\s+SkillGlow", Side(trees[5], "Player"));
            // The same column skill again, after an enemy card came to column 2: the columns are shown anew.
            Assert.Matches("SelectTargetPanel\\s+Col0\\s+Col2", trees[6]);
            // Any column: a column of either board.
            Assert.Matches("SelectTargetPanel\\s+Col0\\s+Col1\\s+Col2", trees[7]);
            Assert.DoesNotContain("SelectTargetPanel", trees[8]);
            Assert.Equal(6, stand.Count("<- PutOnQ"));
            Assert.Equal(4, stand.Count("<- UseSkillQ"));
            Assert.DoesNotContain("[Exception]", output);
        }

        [Fact]
        public void BackOffersTheSurrenderOnceTheCoinIsTossedAndConfirmingGivesUp() {
            using var stand = BattleStand();
            var output = Battle(stand, "quitters", id => {
                Enter(stand, id);
                stand.WaitFor("<- SurrenderQ");
                Push<ActionMatchOverP>(stand, "{\"Type\": \"TargetSurrender\", \"WinnerId\": 7}");
            }, "wait 0.5", "click ReturnBtn", "tree", "wait 4", "click ReturnBtn", "tree", "click Buttons/CancelBtn", "tree",
               "click ReturnBtn", "click GiveUpBtn", "tree", "wait 2", "tree");
            var trees = Trees(output);
            Assert.DoesNotContain("MessagePanel", trees[0]);
            Assert.Matches("MessagePanel\\s+MsgBox\\s+TitleBkg\\s+Title \"Surrender\"\\s+InnerText \"Give up this duel\\?\"\\s+Buttons\\s+GiveUpBtn\\s+CancelBtn", trees[1]);
            Assert.DoesNotContain("MessagePanel", trees[2]);
            Assert.Equal(1, stand.Count("<- SurrenderQ"));
            Assert.Matches("Surrender\\s+SurrenderHint", trees[3]);
            Assert.DoesNotContain("BattleOverPanel", trees[3]);
            Assert.DoesNotContain("MessagePanel", trees[3]);
            Assert.Contains("DuelCoinText \"+25\"", trees[4]);
        }

        // A tutorial quest started from the duel app with that card progress.
        string Quest(Stand stand, string account, string progress, int quest, params object[] then) {
            stand.Servers.Reply(nameof(GetCardInfoP), $"{{\"Progress\": \"{progress}\"}}");
            var output = Start.Home(stand, Start.NewData(), account, "click Apps/MyPosition/PageBox[3]/AppBox", "wait 0.5",
                "click TutorialBtn", "wait 0.2", $"click QuestItem[{quest - 1}]/StartBtn", Start.Then(then), "quit");
            log.WriteLine(output);
            return output;
        }

        const string Ok = "click MessagePanel/MsgBox/ConfirmBtn", Cast = "click PlayCardPanelPlayer/Panel/ConfirmBtn";

        [Fact]
        public void TheFirstQuestScriptsALocalBattleToTheTutorialWinAndUpgradesTheCardProgress() {
            using var stand = new Stand();
            var output = Quest(stand, "learners", "Base", 1, "wait 8", "tree", "drag Hands/HandCard[1] Player/Board/Box1", "drag Hands/HandCard[0] Player/Board/Box0",
                "drag Hands/HandCard[0] Player/Board/Box1", "wait 0.3", "tree",
                Ok, "wait 0.3", "drag Hands/HandCard[0] Player/Board/Box2", "wait 0.3", "tree", Cast, "wait 0.3", "tree", "click Enemy/Board/Box2", "wait 1.5", "tree",
                Ok, "wait 0.3", "drag Hands/HandCard[0] Player/Board/Box5", "wait 0.3", "tree",
                "click EndTurnBtn", "wait 0.3", Ok, "wait 0.3", "tree", Ok, "wait 4", "tree", "click ContinueBtn", "wait 3", "tree");
            var trees = Trees(output);
            // The enemy placed its cards; only the card the script asks for is playable, with the hand and arrow on it.
            var player = Side(trees[0], "Player");
            Assert.Contains("Name \"Tutor Ann\"", trees[0]);
            Assert.Equal("0,2", Boxes(Side(trees[0], "Enemy"), "BoardCard(Clone)"));
            Assert.Matches("_outlineImage(\\s+\\S+)*?\\s+_nameText \"Sentry\"(\\s+\\S+)*?\\s+TutoHand\\(Clone\\)", player);
            Assert.Equal(1, Playable(player));
            Assert.Equal("1", Boxes(player, "TutoArrow(Clone)"));
            Assert.DoesNotContain("ReturnBtn", trees[0]);
            // Only that card on that box is taken; then the steps of the script.
            Assert.Equal("1", Boxes(Side(trees[1], "Player"), "BoardCard(Clone)"));
            Assert.Matches("Title \"Cards\"\\s+DemoCard\\(Clone\\)\\s+InnerText \"A card costs AP to put on the board\"", trees[1]);
            Assert.Contains("_nameText \"Striker\"", trees[2].Substring(trees[2].IndexOf("PlayCardPanelPlayer")));
            Assert.Equal("0,2", Boxes(Side(trees[3], "Enemy"), "Aimed"));
            Assert.Equal("2", Boxes(Side(trees[3], "Enemy"), "TutoArrow(Clone)"));
            Assert.Equal("0", Boxes(Side(trees[4], "Enemy"), "BoardCard(Clone)"));
            Assert.Equal("", Boxes(Side(trees[4], "Enemy"), "Aimed"));
            Assert.Contains("Title \"Skills\"", trees[4]);
            Assert.Equal("1,2,5", Boxes(Side(trees[5], "Player"), "BoardCard(Clone)"));
            Assert.Matches("EndTurnBtn\\s+EndTurnText \"End turn\"\\s+TutoHand\\(Clone\\)", trees[5]);
            Assert.Contains("Title \"Crystals\"", trees[6]);
            // The tutorial win: the reward instead of coins, and the card progress goes up.
            Assert.Equal("2,0,0", Crystals(Side(trees[7], "Enemy")));
            Assert.Matches("BattleOverPanel\\s+Portrait\\s+ExpItems\\s+ContinueBtn\\s+TutoReward\\(Clone\\)", trees[7]);
            stand.WaitFor("<- UpgradeCardProgressQ");
            Assert.False(stand.Logged("<- UseSkillQ"));
            Assert.False(stand.Logged("<- PutOnQ"));
            Assert.DoesNotContain("[Exception]", output);
            // Continue goes back to the main scene, where the duel app shows again.
            Assert.Contains("DuelManager", trees[8]);
            Assert.DoesNotContain("\nCardBattle\n", trees[8]);
        }

        [Fact]
        public void TheSecondQuestScriptsTheLossesReplacementsAndAimedSkillsToTheTutorialWin() {
            using var stand = new Stand();
            var output = Quest(stand, "graduates", "Advanced", 2, "wait 6", "tree",
                "drag Hands/HandCard[0] Player/Board/Box0", "wait 0.3", Ok, "wait 0.3", "drag Hands/HandCard[0] Player/Board/Box2", "wait 0.3",
                "drag Hands/HandCard[0] Player/Board/Box4", "wait 0.3", "click EndTurnBtn", "wait 6", "tree", Ok, "wait 2.5", Ok, "wait 0.3",
                "drag Hands/HandCard[1] Player/Board/Box2", "wait 0.3", "drag Hands/HandCard[0] Player/Board/Box3", "wait 0.3", Cast, "wait 0.3",
                "click Enemy/Board/Box3", "wait 1", Ok, "wait 0.3", Ok, "wait 0.3",
                "drag Hands/HandCard[0] Player/Board/Box3", "wait 0.3", "tree", "drag Hands/HandCard[0] Player/Board/Box3", "wait 0.3", Cast, "wait 0.3",
                "click Enemy/Board/Box3", "wait 1", "drag Hands/HandCard[0] Player/Board/Box3", "wait 0.3",
                "drag Hands/HandCard[0] Player/Board/Box1", "wait 0.3", Cast, "wait 0.3", "click Enemy/Board/Box3", "wait 1.5",
                "click EndTurnBtn", "wait 0.3", Ok, "wait 2", "tree");
            var trees = Trees(output);
            Assert.Contains("Name \"Tutor Ben\"", trees[0]);
            Assert.Equal("Squire,Martyr,Sentry,Striker,Squire", Hand(Side(trees[0], "Player")));
            // The enemy's turn: its skills kill the three cards played.
            Assert.Equal("", Boxes(Side(trees[1], "Player"), "BoardCard(Clone)"));
            Assert.Equal("0,3", Boxes(Side(trees[1], "Enemy"), "BoardCard(Clone)"));
            Assert.Equal("1,1,1", Crystals(Side(trees[1], "Enemy")));
            Assert.Contains("Title \"Losses\"", trees[1]);
            // A card dropped on a guard replaces it, and the guard goes back to the hand.
            Assert.Matches("_nameText \"Striker\"(\\s+\\S+)*?\\s+TutoHand\\(Clone\\)", Side(trees[2], "Player"));
            Assert.Equal("Striker", Hand(Side(trees[2], "Player")));
            var enemy = Side(trees[3], "Enemy");
            Assert.Equal("0", Boxes(enemy, "BoardCard(Clone)"));
            Assert.Equal("", Boxes(enemy, "Aimed"));
            Assert.Equal("0,1,0", Crystals(enemy));
            Assert.Equal("1,2,2", Crystals(Side(trees[3], "Player")));
            Assert.Contains("BattleOverPanel", trees[3]);
            Assert.False(stand.Logged("<- UpgradeCardProgressQ"));
            Assert.False(stand.Logged("<- UseSkillQ"));
            Assert.DoesNotContain("[Exception]", output);
        }
    }
}
