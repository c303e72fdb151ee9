using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests {
    // The map app: the Android map host (played with `send Logic PluginMessage`; a message that
    // ends in a number ends with " ." as the console trims the line), the fight scene and its
    // rewards, with the stand-in servers. `send P TuHuo` / `send M TuHuo` play the attack clips'
    // event that launches a shot.
    public class MapFightTests {
        const string OpenMap = "click Apps/MyPosition/PageBox[0]/AppBox";
        const string Map = "{\"Info\": {\"Longitude\": 2.35, \"Latitude\": 48.85, \"Fighters\": [0, 7, 0], \"Targets\": [" +
                           "{\"Id\": 1, \"Level\": 3, \"Longitude\": 2.36, \"Latitude\": 48.86, \"Reward\": \"Diamond\"}, " +
                           "{\"Id\": 2, \"Level\": 5, \"Longitude\": 2.34, \"Latitude\": 48.84, \"Reward\": \"None\"}]}}";
        static readonly string[] Shoot = {"click _virtualJoystick", "send P TuHuo"};

        // Fire dragon 7 (Attack 50, StormDef 25, PoisonDef 50) with the skill of that id, in the
        // centre fighter slot, and ice dragon 8.
        static Stand Stand(int skill, int hp) {
            var stand = new Stand();
            stand.Servers.Reply("GetMapInfoP", Map);
            stand.Servers.Reply("GetDragonsP",
                "{\"Dragons\": [{\"DragonId\": 7, \"CfgId\": 1, \"CharacterId\": " + skill + ", \"Level\": 4, \"Hp\": " + hp +
                ", \"HpMax\": 200, \"Sp\": 100, \"SpMax\": 100, \"Attack\": 50, \"StormDef\": 25, \"PoisonDef\": 50}, " +
                "{\"DragonId\": 8, \"CfgId\": 2, \"CharacterId\": 1, \"Level\": 2, \"Hp\": 90, \"HpMax\": 90, \"Sp\": 100, \"SpMax\": 100, \"Attack\": 30}]}");
            return stand;
        }

        static string Host(string message) => "send Logic PluginMessage " + message;

        // What the map host was sent to show, after the data folder's path.
        static string[] Shown(string output, string data) =>
            output.Split('\n').Where(l => l.StartsWith("[Android] com.talverex.onepercent.MainActivity.receiveMsg(0 "))
                .Select(l => l.Substring(l.IndexOf(data, StringComparison.Ordinal) + data.Length)).ToArray();

        static string[] Trees(string output) => Regex.Split(output, "^(?=Loader\r?$|Main\r?$)", RegexOptions.Multiline).Skip(1).ToArray();

        static int Sp(string tree) => Regex.Matches(tree, "^\\s+Sp\r?$", RegexOptions.Multiline).Count;

        [Fact]
        public void TheMapShowsThePlayerAndTheHostsSearchRoamFlyGpsAndFighterAreChargedAndSent() {
            using var stand = Stand(1, 200);
            var data = Start.NewData();
            var output = Start.Home(stand, data, "mapper", OpenMap, "wait 2",
                Host("0 3 2 2.37 48.87 3  ."), Host("1 2 100 ."), Host("2 ."), Host("3 2 1234 ."), Host("3 1 100000 ."),
                Host("1 1 250 ."), Host("6 2.5 48.5 ."), Host("5 0 8 ."), Host("7 ."), "wait 2", "tree", OpenMap, "wait 2");
            var end = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            var shown = Shown(output, data);
            Assert.Equal("0 0 1000 100 0 0 2.35 48.85 0 7 0  7 1 1 4 200 200 50 8 2 1 2 90 90 30  1 3 2.36 48.86 2 2 5 2.34 48.84 0  )", shown[0]);
            // Search 5 stamina; roam 100 and 250 cm at 3 gold a metre, fly 1234 cm at 10: 3 + 7 + 123; a
            // fly the gold does not cover is not sent.
            var again = Regex.Match(shown[1], "^0 \\d+ 867 95 1 (\\d+) 2.5 48.5 8 7 0  7 1 1 4 200 200 50 8 2 1 2 90 90 30  3 2 2.37 48.87 3  \\)$");
            Assert.True(again.Success, shown[1]);
            // The roam ends 2.5 units x 60 s + 5 s of delay after it began.
            Assert.InRange(long.Parse(again.Groups[1].Value) - end, 140, 156);
            var home = Trees(output).Last();
            Assert.Contains("_goldText \"867\"", home);
            Assert.Contains("_powerText \"95\"", home);
            foreach (var request in new[] {"<- SearchQ", "<- CancelRoamQ", "<- FlyToTargetQ", "<- UpdateLocationQ", "<- SelectFighterQ"})
                Assert.Equal(1, stand.Count(request));
            Assert.Equal(2, stand.Count("<- RoamToTargetQ"));
        }

        [Fact]
        public void TheFirstFightIsWonByShootingTheMonsterDownAndPaysTheRewardWithTheSkillsBonus() {
            using var stand = Stand(3, 200);
            var login = JObject.Parse(File.ReadAllText(Path.Combine(Start.Repo, "stubs", "Server", "templates.json")))["LoginInfoP"];
            login["GuideProcess"] = 1;
            stand.Servers.Reply("LoginInfoP", login.ToString());
            var output = Start.Home(stand, Start.NewData(), "hunter", "tree", OpenMap, "wait 2", Host("0 1 3 2.36 48.86 2 4 1 2.3 48.8 3  ."), Host("4 1 ."), "wait 2.5", "tree",
                Shoot, "wait 0.3", "tree", "wait 2", "tree", Shoot, "wait 4", "tree", "click Continue", "wait 3", "tree");
            var trees = Trees(output);
            Assert.Matches("Name \"Map\"\\s+Notice\\s+GuideEffect", trees[0]);
            Assert.Matches("TutorialPanel[\\s\\S]*\\s_monsterHpText \"80/80\"\\s+_monsterAttrImg\\s+_monsterNameText \"Storm Wyvern\"\\s+_monsterLvlText \"Lv.3\"", trees[1]);
            Assert.Matches("_hpText \"200/200\"[\\s\\S]*\\s_dragonNameText \"Fire Dragon\"\\s+_dragonLvlText \"Lv.4\"", trees[1]);
            Assert.Contains("_virtualJoystick", trees[1]);
            Assert.Equal(10, Sp(trees[1]));
            // A shot costs 30 of 100 SP, which come back at 10 a second.
            Assert.Equal(7, Sp(trees[2]));
            // Attack 50 of fire against a fire defence of 20.
            Assert.Contains("_monsterHpText \"40/80\"", trees[3]);
            Assert.Matches("_monsterHpText \"0/80\"", trees[4]);
            Assert.Matches("Result \"You won\"[\\s\\S]*\\sGoldText \"\\+165\"\\s+Exp\\s+ExpText \"\\+40\"\\s+Extra\\s+ExtraReward\\s+ExtraText \"\\+2\"", trees[4]);
            Assert.Equal(10, Sp(trees[4]));
            foreach (var request in new[] {"<- SearchQ", "<- FightWithTargetQ", "<- GetMonsterRewardQ", "<- UpgradeGuideQ", "<- UpdateHpQ"})
                stand.WaitFor(request);
            Assert.Contains("_goldText \"1165\"", trees[5]);
            Assert.Contains("_diamondText \"102\"", trees[5]);
            // Searching costs no stamina during the first-fight guide.
            Assert.Contains("_powerText \"100\"", trees[5]);
            Assert.DoesNotMatch("Name \"Map\"\\s+Notice", trees[5]);
        }

        [Fact]
        public void HitsTakeTheDefenceOfTheirElementAndAnHpSkillAppliesWhenTheHpChanges() {
            using var stand = Stand(5, 100);
            var data = Start.NewData();
            var output = Start.Home(stand, data, "brawler", OpenMap, "wait 2", Host("4 2 ."), "wait 2.5",
                Shoot, "wait 2.5", "tree", "send M TuHuo", "wait 2.5", "tree", Shoot, "wait 2.5", "tree", "key Escape", "tree", "click Ok", "wait 1");
            var trees = Trees(output);
            // Fire 50 against no fire defence; poison 60 against a poison defence of 50.
            Assert.Contains("_monsterHpText \"150/200\"", trees[0]);
            Assert.Contains("_hpText \"100/200\"", trees[0]);
            Assert.Contains("_hpText \"70/200\"", trees[1]);
            // Below half the HP, the skill adds half of the attack.
            Assert.Contains("_monsterHpText \"75/200\"", trees[2]);
            // Back while fighting asks first; leaving reports the dragon's HP and shows the map again.
            Assert.Matches("MessageBox\\(Clone\\)\\s+Background\\s+Text \"Leave the fight\\?\"", trees[3]);
            stand.WaitFor("<- UpdateHpQ");
            Assert.EndsWith(" 7 1 5 4 70 200 50 8 2 1 2 90 90 30  1 3 2.36 48.86 2  )", Shown(output, data).Last());
        }

        [Fact]
        public void TheFightIsLostWhenTheTimeRunsOutOrTheDragonDies() {
            using var stand = Stand(4, 30);
            var output = Start.Home(stand, Start.NewData(), "loser", OpenMap, "wait 2", Host("4 1 ."), "wait 2.5", "tree", "wait 14.5", "tree",
                "click Continue", "wait 1.5", Host("5 1 8 ."), Host("4 2 ."), "wait 2.5", Shoot, "wait 2.5", "send M TuHuo", "wait 2", "send M TuHuo", "wait 4", "tree");
            var trees = Trees(output);
            // The skill adds 4 s to the 10 s of a fight.
            Assert.Contains("_fightTimer \"14\"", trees[0]);
            Assert.Contains("Result \"You lost\"", trees[1]);
            Assert.Contains("_hpText \"30/200\"", trees[1]);
            // The ice dragon (Attack 30) in the centre: its shot hits, two of the monster's kill it.
            Assert.Matches("_monsterHpText \"170/200\"[\\s\\S]*\\s_hpText \"0/90\"[\\s\\S]*\\s_dragonNameText \"Ice Dragon\"", trees[2]);
            Assert.Contains("Result \"You lost\"", trees[2]);
            Assert.Equal(0, stand.Count("<- GetMonsterRewardQ"));
        }
    }
}
