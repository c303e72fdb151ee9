/*
 * Drives whole Player runs against a Stand whose servers answer the egg and hatching requests with
 * canned JSON, then checks the printed UI trees and the requests the server logged. Each test
 * registers its replies (LoginWith, HoldEggs, Servers.Reply) before Run starts the Player. Tests
 * that must push a message mid-run start Run on Task.Run, wait on the test thread with WaitFor for
 * the client's request, then push. Trees splits the output into one entry per `tree` command, in
 * command order. The last test reads the hatch config bundle directly, with no Player run.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Config.Script;
using NetMsg;
using UnityEngine;
using Xunit;
using static Game.Tests.Start;

namespace Game.Tests {
    // The eggs app (a new role's Eggs icon) and the hatching app: the eggs the server holds,
    // identified for gold, analysed for diamonds, sold and hatched; the hatching egg fed other eggs
    // and smashed into a dragon. The eggs cost and hold as assets/cfg/cfg_eggcfgs says: the mystery
    // egg (1) identifies for 300 gold and sells for 50, the fire (2) and ice (3) eggs analyse for 30
    // diamonds and sell for 200; level 1 holds 10 eggs and 2 hatch and dragon apps.
    public class EggHatchTests {
        const string Eggs = "click Apps/MyPosition/PageBox[1]/AppBox";
        /// <summary>
        /// Egg records as the server sends them: EggId tells the eggs apart, CfgId picks the kind
        /// from the table above, and the mystery egg's Slot is empty.
        /// </summary>
        const string Mystery = "{\"EggId\": 11, \"CfgId\": 1, \"Slot\": []}";
        const string Fire = "{\"EggId\": 12, \"CfgId\": 2, \"Slot\": [1, 0]}";
        const string Ice = "{\"EggId\": 13, \"CfgId\": 3, \"Slot\": [0]}";

        /// <summary>
        /// Blocks until the Player quits and returns everything it printed, on a fresh data folder
        /// for a role made beforehand on another device.
        /// </summary>
        static string Run(Stand stand, string account, params object[] then) => Start.Home(stand, Start.NewData(), account, then);

        /// <summary>
        /// Sets the hatch-info reply to the given eggs, comma-joined; HoldEggs(stand, Mystery,
        /// Fire) yields {"Eggs": [{...11...},{...12...}]}.
        /// </summary>
        static void HoldEggs(Stand stand, params string[] eggs) =>
            stand.Servers.Reply(nameof(GetHatchInfoP), $"{{\"Eggs\": [{string.Join(",", eggs)}]}}");

        // A role with a new role's apps, the given money and the given extra apps.
        static void LoginWith(Stand stand, int gold, int diamond, params string[] apps) {
            // Every app here has AppId equal to CfgId, and ids 7 and 14 are left out; 14 is the
            // hatch app's CfgId, and 7 is the CfgId the smash test installs as the dragon. Extra
            // apps are appended after these.
            var all = new[] {1, 2, 3, 4, 5, 6, 8, 9, 10, 11, 12, 13}.Select(id => $"{{\"AppId\": {id}, \"CfgId\": {id}, \"Level\": 1}}").Concat(apps);
            stand.Servers.Reply(nameof(LoginInfoP), $"{{\"Gold\": {gold}, \"Diamond\": {diamond}, \"Stamina\": 100, \"Head\": 1, \"GuideProcess\": 4, " +
                $"\"AppSetInfo\": {{\"SystemLevel\": 1, \"Apps\": [{string.Join(",", all)}]}}}}");
        }

        /// <summary>
        /// Params hold the hatching egg's id and CfgId, so HatchApp(30, 99, 3) is an ice egg that
        /// is not among the held eggs but still takes one of the level's 2 hatch and dragon places.
        /// </summary>
        static string HatchApp(int appId, int eggId, int eggCfgId) =>
            $"{{\"AppId\": {appId}, \"CfgId\": 14, \"Params\": [{eggId}, {eggCfgId}], \"Level\": 1}}";

        /// <summary>
        /// The fire egg 12 as the hatch app reports it: analysed, with nothing sacrificed yet.
        /// hatchTime is in Unix seconds, so 1 makes the egg already due.
        /// </summary>
        static string HatchingEgg(int growth, long hatchTime) =>
            "{\"HatchEgg\": {\"EggId\": 12, \"CfgId\": 2, \"Analyzed\": true, \"Slot\": [1, 0], \"Sacrifices\": [0, 0], " +
            $"\"HatchTime\": {hatchTime}, \"GrowthExp\": {growth}}}}}";

        // Pressing an egg's card opens its buttons; the card hands the release over a button to it.
        static string Press(int egg, string button) => $"drag Grid/EggItem[{egg}] Grid/EggItem[{egg}]/ButtonPanel/{button}";

        [Fact]
        public void TheEggListCountsTheEggsAgainstTheLevelsLimitAndPushedEggsJoinIt() {
            using var stand = new Stand();
            HoldEggs(stand, Mystery, Fire);
            // The Eggs app is opened, closed with Escape and reopened, and the push must come
            // while the first run is still going, hence Task.Run.
            var run = Task.Run(() => Run(stand, "eggs", Eggs, "wait 0.5", "tree", "wait 1", "key Escape", Eggs, "wait 0.5", "tree"));
            // The push is sent only after the client asked for its eggs, so the held list is
            // already in place when the new egg joins it.
            stand.WaitFor("<- GetHatchInfoQ");
            stand.Servers.Push(nameof(NoticeNewEggsP), $"{{\"News\": [{Ice}]}}");
            var trees = Trees(run.Result);
            // 2 held eggs against level 1's 10.
            Assert.Contains("EggCountText \"2 / 10\"", trees[0]);
            Assert.Matches("NameText \"Mystery Egg\"(\\s+\\S+)+\\s+NameText \"Fire Egg\"", trees[0]);
            Assert.Contains("EggCountText \"3 / 10\"", trees[1]);
            Assert.Matches("NameText \"Fire Egg\"(\\s+\\S+)+\\s+NameText \"Ice Egg\"", trees[1]);
            // The second opening shows the pushed egg without fetching the list again.
            Assert.Equal(1, stand.Count("<- GetHatchInfoQ"));
        }

        [Fact]
        public void IdentifyingForGoldShowsTheEggsKindAndAnalysingForDiamondsItsDna() {
            using var stand = new Stand();
            HoldEggs(stand, Mystery, Fire);
            // The identify reply turns the mystery egg into CfgId 3, the ice egg.
            stand.Servers.Reply(nameof(IdentifyP), "{\"CfgId\": 3, \"Slot\": [0, 1, 0], \"Result\": \"Succ\"}");
            var output = Run(stand, "identify", Eggs, "wait 0.5", Press(0, "IdentifyBt"), "wait 0.1", "tree", "wait 1", "tree",
                Press(1, "IdentifyBt"), "wait 0.2", "tree", "wait 3.5", "tree", "click SureButton", "wait 0.1", "click Grid/EggItem[1]", "tree");
            var trees = Trees(output);
            Assert.Contains("IdentifyFrame", trees[0]);
            // 1000 starting gold minus the 300 identify cost.
            Assert.Contains("_goldText \"700\"", trees[0]);
            Assert.Matches("NameText \"Ice Egg\"(\\s+\\S+)+\\s+DNA2(\\s+\\S+)+\\s+Label \"解析\"\\s+CostIcon\\s+Cost \"30\"\\s+HatchBt", trees[1]);
            Assert.Matches("AnalysisAnimation\\s+Scan", trees[2]);
            // 100 starting diamonds minus the 30 analyse cost.
            Assert.Contains("_diamondText \"70\"", trees[2]);
            Assert.Matches("AnalysisAnimation(\\s+\\S+)+\\s+DNA1\\s+Dna\\s+Line\\s+Property\\s+SureButton", trees[3]);
            Assert.DoesNotContain("AnalysisAnimation", trees[4]);
            Assert.Matches("NameText \"Fire Egg\"(\\s+\\S+)+\\s+DNA1(\\s+\\S+)+\\s+ButtonPanel\\s+HatchBt", trees[4]);
            stand.WaitFor("<- AnalyzeQ");
            Assert.Equal(1, stand.Count("<- IdentifyQ"));
        }

        [Fact]
        public void TooLittleGoldOrTooFewDiamondsOnlyGiveTheHint() {
            using var stand = new Stand();
            // 100 gold is below the 300 to identify, and 10 diamonds below the 30 to analyse.
            LoginWith(stand, 100, 10);
            HoldEggs(stand, Mystery, Fire);
            // Each 1.2 s wait lets the hint box go before the next press, which the last tree
            // checks.
            var output = Run(stand, "poor", Eggs, "wait 0.5", Press(0, "IdentifyBt"), "tree", "wait 1.2", Press(1, "IdentifyBt"), "tree", "wait 1.2", "tree");
            var trees = Trees(output);
            Assert.Matches("IdentifyBt(\\s+\\S+)+\\s+IdentifyMessageBox\\(Clone\\)\\s+Text \"金币不足\"", trees[0]);
            Assert.Matches("NameText \"Fire Egg\"(\\s+\\S+)+\\s+IdentifyMessageBox\\(Clone\\)\\s+Text \"Not enough diamonds\"", trees[1]);
            Assert.DoesNotContain("IdentifyMessageBox", trees[2]);
            Assert.Contains("_goldText \"100\"", trees[2]);
            // A refused identify or analyse sends no request at all.
            Assert.False(stand.Logged("<- IdentifyQ") || stand.Logged("<- AnalyzeQ"));
        }

        [Fact]
        public void SellingAnEggAfterTheConfirmAddsItsGold() {
            using var stand = new Stand();
            HoldEggs(stand, Mystery, Fire);
            // Card 1 is the fire egg; Buttons/Ok is the sale confirm.
            var output = Run(stand, "seller", Eggs, "wait 0.5", Press(1, "SellBt"), "tree", "click Buttons/Ok", "wait 0.2", "tree");
            var trees = Trees(output);
            Assert.Contains("Text \"获得200金币\"", trees[0]);
            // 1000 + 200 for the fire egg; 2 eggs become 1.
            Assert.Contains("_goldText \"1200\"", trees[1]);
            Assert.Contains("EggCountText \"1 / 10\"", trees[1]);
            Assert.DoesNotContain("Fire Egg", trees[1]);
            stand.WaitFor("<- SellQ");
        }

        [Fact]
        public void HatchingInstallsAHatchAppUntilTheHatchAndDragonAppsReachTheLimit() {
            using var stand = new Stand();
            // The hatch app already installed makes the one new hatch app the second, which
            // reaches level 1's limit.
            LoginWith(stand, 1000, 100, HatchApp(30, 99, 3));
            HoldEggs(stand, Mystery, Fire, Ice);
            // The install reply gives the new hatch app id 31, holding fire egg 12.
            stand.Servers.Reply(nameof(InstallP), "{\"AppId\": 31, \"CfgId\": 14, \"Params\": [12, 2]}");
            // The fire egg is hatched first; after it leaves the list, card 1 is the ice egg,
            // whose hatch must then hit the limit.
            var output = Run(stand, "hatcher", Eggs, "wait 0.5", Press(1, "HatchBt"), "wait 3", "click OverButtonGo", "wait 0.3", "tree",
                Eggs, "wait 0.5", Press(1, "HatchBt"), "tree", "key Escape", "click AppPage/MyPosition/PageBox[1]/AppBox", "wait 0.5", "tree");
            var trees = Trees(output);
            Assert.Matches("AppPage\\(Clone\\)\\s+MyPosition\\s+PageBox\\(Clone\\)\\s+AppBox\\s+Name \"Ice Egg\"\\s+PageBox\\(Clone\\)\\s+AppBox\\s+Name \"Fire Egg\"", trees[0]);
            // 3 held eggs minus the hatched fire egg.
            Assert.Contains("EggCountText \"2 / 10\"", trees[1]);
            Assert.Matches("NameText \"Ice Egg\"(\\s+\\S+)+\\s+IdentifyMessageBox\\(Clone\\)\\s+Text \"已达到安装上限，请升级app等级\"", trees[1]);
            // The new hatch app shows the egg as the client put it in: no growth, 60 s a slot.
            Assert.Contains("Value \"0%\"", trees[2]);
            // The fire egg's 2 slots at 60 s give 120 s, shown as 002:00 or a few seconds less.
            Assert.Matches("TimerText \"00(1:5\\d|2:00)\"", trees[2]);
            Assert.Equal(1, stand.Count("<- HatchQ"));
            Assert.Equal(1, stand.Count("<- InstallQ"));
            // The app shows the egg from what the client knows, without fetching the hatching egg.
            Assert.False(stand.Logged("<- GetHatchEggInfoQ"));
        }

        [Fact]
        public void AnEggFedToASlotGrowsTheHatchingEggMoreWhenItsTypeIsTheSlots() {
            using var stand = new Stand();
            LoginWith(stand, 1000, 100, HatchApp(30, 12, 2));
            // growth 20 and a hatch time 1000 s ahead; the timer reads 016:40 or just under.
            stand.Servers.Reply(nameof(GetHatchEggInfoP), HatchingEgg(20, DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 1000));
            // Two fire eggs to feed; each pick takes card 0.
            HoldEggs(stand, "{\"EggId\": 14, \"CfgId\": 2, \"Slot\": [1]}", "{\"EggId\": 15, \"CfgId\": 2, \"Slot\": [1]}");
            var output = Run(stand, "feeder", "click AppPage/MyPosition/PageBox[0]/AppBox", "wait 0.5", "tree",
                "click Slot0/SlotButton", "wait 0.3", "click HatchEggItem[0]", "tree", "click Message/Box/Sure", "wait 0.2", "tree",
                "click Slot1/SlotButton", "wait 0.3", "click HatchEggItem[0]/SelectBt", "click Message/Box/Sure", "wait 0.2", "tree");
            var trees = Trees(output);
            Assert.Contains("Value \"20%\"", trees[0]);
            Assert.Matches("TimerText \"01[56]:\\d\\d\"", trees[0]);
            // Only the fire egg's two slots, Slot0 and Slot1, flash and have a SlotButton.
            Assert.Matches("Slot0\\s+Frame\\s+Flash\\s+SlotButton\\s+Slot1\\s+Frame\\s+Flash\\s+SlotButton\\s+Slot2\\s+Frame\\s+Slot3", trees[0]);
            Assert.Matches("HatchEggItem\\(Clone\\)(\\s+\\S+)+\\s+HatchEggItem\\(Clone\\)(\\s+\\S+)+\\s+Question \"要献祭龙蛋：Fire Egg吗？\"", trees[1]);
            // The fire egg in the fire slot adds 10, in the ice slot 5.
            Assert.Contains("Value \"30%\"", trees[2]);
            // A fed slot stops flashing.
            Assert.Matches("Slot0\\s+Frame\\s+SlotButton\\s+Slot1\\s+Frame\\s+Flash", trees[2]);
            // 30 + 5 for the fire egg in the second slot.
            Assert.Contains("Value \"35%\"", trees[3]);
            Assert.Equal(2, stand.Count("<- SacrificeQ"));
        }

        [Fact]
        public void ADueEggBreaksAfterItsSmashCountOfTapsAndItsDragonTakesTheAppsPlace() {
            using var stand = new Stand();
            LoginWith(stand, 1000, 100, HatchApp(30, 12, 2));
            // 60% growth and a hatch time long past, so the egg is due at once.
            stand.Servers.Reply(nameof(GetHatchEggInfoP), HatchingEgg(60, 1));
            // The install reply puts dragon 77, as a CfgId 7 app, in place of the hatch app.
            stand.Servers.Reply(nameof(InstallP), "{\"AppId\": 31, \"CfgId\": 7, \"Params\": [77, 1]}");
            var run = Task.Run(() => Run(stand, "smasher", "click AppPage/MyPosition/PageBox[0]/AppBox", "wait 0.5", "tree",
                "click Egg", "click Egg", "click Egg", "wait 1.5", "tree", "click Egg", "wait 3.5", "click OverButtonGo", "wait 0.3", "tree"));
            // The dragon is pushed only after the breaking tap sent its smash request.
            stand.WaitFor("<- SmashEggQ");
            stand.Servers.Push(nameof(NewDragonP), "{\"Info\": {\"DragonId\": 77, \"CfgId\": 1}}");
            var trees = Trees(run.Result);
            // A due egg's timer stops at zero, and the egg shows its tap arrows.
            Assert.Matches("TimerText \"000:00\"", trees[0]);
            Assert.Matches("Egg\\s+Arrows", trees[0]);
            // 60% growth takes 3 taps before the one that breaks the egg: the dragon comes only
            // after that one.
            Assert.Contains("Value \"+1\"", trees[1]);
            Assert.Contains("HatchManager", trees[1]);
            Assert.DoesNotContain("InstallPanel", trees[1]);
            Assert.Matches("AppPage\\(Clone\\)\\s+MyPosition\\s+PageBox\\(Clone\\)\\s+AppBox\\s+Name \"Fire Dragon\"", trees[2]);
            Assert.DoesNotContain("Fire Egg", trees[2]);
            Assert.Equal(1, stand.Count("<- SmashEggQ"));
            // The hatch app is removed for the dragon's app.
            Assert.Equal(1, stand.Count("<- RemoveAppQ"));
        }

        [Fact]
        public void TheSmashCountIsThatOfTheHighestGrowthStepReached() {
            var bundle = AssetBundle.LoadFromFile(Path.Combine(Start.Repo, "assets", "cfg", "cfg_hatchcfg"));
            var cfg = bundle.LoadAsset<HatchCfg>("hatchcfg");
            // Growth 100 and 50 give 3 taps, 49 and 10 give 2, 9 gives 0, so the steps start at 10
            // and 50; the smash test's 60 falls in the 3-tap step.
            Assert.Equal(new[] {3, 3, 2, 2, 0}, new[] {100, 50, 49, 10, 9}.Select(cfg.GetSmashCount));
        }
    }
}
