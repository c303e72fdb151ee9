/*
 * Drives the game client through scripted PlayerConsole commands and checks what the breed scene
 * prints. Each test creates a Stand and registers canned server replies under the name of the
 * reply message type. It then calls Run, which puts the login, the dragon list, the click that
 * opens the dragon app and a 1.5-second wait ahead of the test's own commands. The tests index
 * what Trees returns in the order of their tree commands, and count requests on the Stand. One
 * test runs on a background task so it can push a server message while the commands are still
 * going.
 */
using System.Linq;
using System.Threading.Tasks;
using NetMsg;
using Xunit;
using static Game.Tests.Start;

namespace Game.Tests {
    // The dragon app (a dragon's icon on the second home page) and its breed scene: stats, upgrade,
    // evolution cards, feeding, equipment and uninstall. The role owns the fire dragon 77 (level 2,
    // 250 exp, 50/100 HP, wearing the Iron Scale) and the ice dragon 78 (level 1, no exp, growth
    // 100 so its friendship is active); assets/cfg says: level 2 needs 200 exp and level 3 300;
    // an equipment of level 1 upgrades for 300 gold and 10 materials and dismantles for 5, one of
    // level 2 for 600 gold and 20 materials.
    public class BreedTests {
        /// <summary>
        /// GetDragonsP entry for the fire dragon. Its Equip object is the worn Iron Scale, EquipId
        /// 5 with Health 20, which the upgrade test adds to HpMax. The bag test swaps it out.
        /// </summary>
        const string FireDragon = "{\"DragonId\": 77, \"CfgId\": 1, \"CharacterId\": 1, \"Level\": 2, \"Exp\": 250, \"Hp\": 50, \"HpMax\": 100, " +
            "\"HpBase\": 100, \"Attack\": 15, \"AttackBase\": 10, \"FireDef\": 5, \"HappyExp\": 20, \"GrowthExp\": 30, \"FriendExp\": 10, " +
            "\"Equip\": {\"EquipId\": 5, \"CfgId\": 1, \"Level\": 1, \"Health\": 20}}";
        /// <summary>
        /// Equip is an empty object, so the ice dragon wears nothing and its EquipBt shows the Add
        /// state with empty Lv and Name. The tests expect Ice "+10%" for this dragon, which has
        /// IceDef 10.
        /// </summary>
        const string IceDragon = "{\"DragonId\": 78, \"CfgId\": 2, \"CharacterId\": 2, \"Level\": 1, \"Hp\": 80, \"HpMax\": 80, \"HpBase\": 80, " +
            "\"Attack\": 8, \"AttackBase\": 8, \"IceDef\": 10, \"GrowthExp\": 100, \"FriendExp\": 40, \"Equip\": {}}";
        /// <summary>
        /// Console paths match from their last name upward, with "(Clone)" optional. PageBox[0] is
        /// the first child named PageBox (or PageBox(Clone)) under MyPosition, which in turn sits
        /// under an object named AppPage.
        /// </summary>
        const string Open = "click AppPage/MyPosition/PageBox[0]/AppBox";

        // A role with a new role's apps and the two dragons' apps, holding the given gold.
        static string Run(Stand stand, string account, int gold, params object[] then) {
            // CfgId 7 is left out of the plain apps because both dragon apps use it. They are told
            // apart by Params, whose first value is the dragon id (77 or 78), and by their own
            // AppIds 20 and 21.
            var all = new[] {1, 2, 3, 4, 5, 6, 8, 9, 10, 11, 12, 13}.Select(id => $"{{\"AppId\": {id}, \"CfgId\": {id}, \"Level\": 1}}")
                .Concat(new[] {"{\"AppId\": 20, \"CfgId\": 7, \"Params\": [77, 1], \"Level\": 1}", "{\"AppId\": 21, \"CfgId\": 7, \"Params\": [78, 2], \"Level\": 1}"});
            // In the interpolated string, doubled braces give literal JSON braces: "{{\"Gold\":
            // {gold}" with gold 1000 becomes {"Gold": 1000. The gold set here is what the bag
            // tests later expect on the home page after spending.
            stand.Servers.Reply(nameof(LoginInfoP), $"{{\"Gold\": {gold}, \"Diamond\": 100, \"Stamina\": 100, \"Head\": 1, \"GuideProcess\": 4, " +
                $"\"AppSetInfo\": {{\"SystemLevel\": 1, \"Apps\": [{string.Join(",", all)}]}}}}");
            stand.Servers.Reply(nameof(GetDragonsP), $"{{\"Dragons\": [{FireDragon}, {IceDragon}]}}");
            // Start.Then nests the lists. The app click and a 1.5-second wait run first, so the
            // breed scene has frames to load before the test's own commands start.
            return Start.Home(stand, Start.NewData(), account, Start.Then(Open, "wait 1.5", Start.Then(then)));
        }

        /// <summary>
        /// The bag holds equip 6 (Fang Blade, level 1) and equip 7 (Frost Shield, level 2). Since
        /// the worn Iron Scale is listed first, List/EquipItem[0], [1] and [2] are the Iron Scale,
        /// the Fang Blade and the Frost Shield until a swap reorders them.
        /// </summary>
        static void HoldEquips(Stand stand, int materials) => stand.Servers.Reply(nameof(GetEquipBagP), $"{{\"Material\": {materials}, \"Equips\": [" +
            "{\"EquipId\": 6, \"CfgId\": 2, \"Level\": 1, \"Attack\": 5}, {\"EquipId\": 7, \"CfgId\": 3, \"Level\": 2, \"Health\": 30, \"IceDef\": 4}]}");

        [Fact]
        public void TheSceneShowsTheChosenDragonTheArrowsSwitchAndBackLoadsTheMainScene() {
            using var stand = new Stand();
            // The prints in order are the fire dragon, the equipment list, the ice dragon after
            // Escape and Right, and the home page after RetureBt.
            var output = Run(stand, "breeder", 1000, "tree", "click EquipBt", "wait 0.5", "tree", "key Escape", "click HudongBt", "click Right", "tree",
                "click RetureBt", "wait 1", "tree");
            var trees = Trees(output);
            // With an empty bag the worn Iron Scale still shows in the list, and no empty-bag tip.
            Assert.Matches("List\\s+EquipItem\\(Clone\\)(\\s+\\S+)\\s+Name \"Iron Scale\"(\\s+\\S+)+\\s+Worn \"Worn\"", trees[1]);
            Assert.DoesNotContain("No equipment yet", trees[1]);
            // Dropping the equipment-list print leaves trees[0] as the fire dragon, trees[1] as
            // the ice dragon and trees[^1] as the home page.
            trees = trees.Where((_, i) => i != 1).ToArray();
            Assert.Matches("DragonMod\\s+dragon_fire\\(Clone\\)\\s+Right\\s+HudongBt", trees[0]);
            Assert.Matches("PropertyPanel\\s+Name \"Fire Dragon\"\\s+Attr\\s+Level \"2\"\\s+Hp(\\s+\\S+)\\s+Value \"50/100\"", trees[0]);
            Assert.Matches("SkillName \"Flame Breath\"", trees[0]);
            Assert.Matches("EquipBt\\s+Icon\\s+Lv \"Lv.1\"\\s+Name \"Iron Scale\"", trees[0]);
            Assert.Matches("DragonMod\\s+dragon_ice\\(Clone\\)\\s+Left\\s+HudongBt", trees[1]);
            Assert.Matches("PropertyPanel\\s+Name \"Ice Dragon\"\\s+Attr\\s+Level \"1\"", trees[1]);
            Assert.Matches("Title\\s+ChangeNameBt\\s+Name \"Ice Dragon\"", trees[1]);
            // The Lv and Name objects follow with only whitespace between them, which means they
            // show no text, as expected for a dragon wearing nothing.
            Assert.Matches("EquipBt\\s+Add\\s+Lv\\s+Name\\s+Desc \"Equip\"", trees[1]);
            Assert.Contains("Ice \"+10%\"", trees[1]);
            Assert.Contains("HomePage", trees[^1]);
            Assert.DoesNotContain("BreedManager", trees[^1]);
            Assert.DoesNotContain("[Exception]", output);
            // Switching dragons and reopening views reuse the dragons already loaded, so the whole
            // run sends a single GetDragonsQ.
            Assert.Equal(1, stand.Count("<- GetDragonsQ"));
        }

        [Fact]
        public void UpgradingWithEnoughExpRaisesLevelHpAndAttackAsUpgradeReqComputesAndTooLittleExpOnlyGivesTheHint() {
            using var stand = new Stand();
            var output = Run(stand, "upgrader", 1000, "click Right", "click UpgradeBt", "tree", "click MessageBox", "click Left",
                "click UpgradeBt", "wait 1.2", "tree");
            var trees = Trees(output);
            // The ice dragon has no exp and level 2 needs 200, so its UpgradeBt only shows this
            // tip. The single DragonUpgradeQ counted below comes from the fire dragon after Left.
            Assert.Matches("MessageBox\\s+Bg\\s+Title \"Tip\"\\s+Normal \"当前经验值不足以升级！\"", trees[0]);
            // Level 3: HpMax 100 + 30 * 3/3 + the worn Iron Scale's 20 = 150, HP 50/100 of it = 75,
            // attack 10 + 30/4 * 3/3 = 17;
            // 250 - 200 exp left of the 300 level 3 needs.
            Assert.Contains("Level \"3\"", trees[1]);
            Assert.Matches("Hp(\\s+\\S+)\\s+Value \"75/150\"", trees[1]);
            Assert.Matches("Exp(\\s+\\S+)\\s+Value \"50/300\"", trees[1]);
            Assert.Matches("Power(\\s+\\S+)\\s+Value \"17/999\"", trees[1]);
            // The gains are the differences from before the upgrade: HP 75 - 50 = +25 and attack
            // 17 - 15 = +2.
            Assert.Matches("PropertyValueItem\\(Clone\\)(\\s+\\S+){2}\\s+Value \"\\+25\"(\\s+\\S+)+\\s+Value \"\\+2\"", trees[1]);
            Assert.Equal(1, stand.Count("<- DragonUpgradeQ"));
        }

        [Fact]
        public void TheViewCardPanelShowsTheDragonsEvolutionCardsAndAClickClosesIt() {
            using var stand = new Stand();
            var output = Run(stand, "cards", 1000, "click ViewCardBt", "tree", "click ViewCardPanel", "tree");
            var trees = Trees(output);
            Assert.Matches("Card0(\\s+\\S+){3}\\s+Name \"Knight\"(\\s+\\S+){3}\\s+SkillDesc \"Deals 1 damage on entering\"\\s+BottomName \"Knight\"\\s+Gain \"Reach level 5\"", trees[0]);
            Assert.Matches("Card1(\\s+\\S+){3}\\s+Name \"Healer\"(\\s+\\S+)+\\s+Gain \"Reach level 10\"", trees[0]);
            // This dragon's card list ends at Card1, and while the panel is open the property
            // panel is not printed.
            Assert.DoesNotContain("Card2", trees[0]);
            Assert.DoesNotContain("PropertyPanel", trees[0]);
            Assert.DoesNotContain("ViewCardPanel", trees[1]);
            Assert.Contains("PropertyPanel", trees[1]);
        }

        [Fact]
        public void FeedingListsTheFoodByKindAndEachFoodAppliesItsEffect() {
            using var stand = new Stand();
            stand.Servers.Reply(nameof(GetFoodInfoP), "{\"Foods\": [{\"CfgId\": 1, \"Count\": 2}, {\"CfgId\": 2, \"Count\": 2}, {\"CfgId\": 3, \"Count\": 1}, {\"CfgId\": 4, \"Count\": 1}]}");
            // The first press of FoodBt opens the food panel. Each later press feeds the chosen
            // food, and with nothing chosen it gives the tip checked in trees[1].
            const string Feed = "click FoodBt";
            var output = Run(stand, "feeder", 1000, Feed, "wait 0.3", "tree", Feed, "tree", "click MessageBox",
                "click Cake/Box0/FoodItem", Feed, "tree", "click Fruit/Box0/FoodItem", Feed, "tree",
                "click Sugar/Box0/FoodItem", Feed, "click Fruit/Box1/FoodItem", Feed, "key Escape", "tree",
                "click Right", Feed, "wait 0.3", "click Fruit/Box0/FoodItem", Feed, "tree", "key Escape", "tree");
            var trees = Trees(output);
            Assert.Matches("Cake\\s+Des\\s+Box0\\s+Shadow\\s+FoodItem\\(Clone\\)\\s+Icon\\s+Count \"2\"\\s+Box1\\s+Box2\\s+" +
                "Fruit\\s+Des\\s+Box0\\s+Shadow\\s+FoodItem\\(Clone\\)\\s+Icon\\s+Count \"2\"\\s+Box1\\s+Shadow\\s+FoodItem\\(Clone\\)\\s+Icon\\s+Count \"1\"\\s+Box2\\s+" +
                "Sugar\\s+Des\\s+Box0\\s+Shadow\\s+FoodItem\\(Clone\\)\\s+Icon\\s+Count \"1\"", trees[0]);
            Assert.Contains("Normal \"请选择食物！\"", trees[1]);
            // The honey cake heals 10% of HpMax 100, the fire berry 20 HP of a fire dragon.
            Assert.Matches("Des \"Heals 10% HP\"\\s+Box0\\s+Shadow\\s+FoodItem\\(Clone\\)\\s+Icon\\s+Count \"1\"", trees[2]);
            // While the food panel is open, the HP is read from an Hp(Clone) object. After Escape,
            // trees[4] reads the property panel's Hp instead. Cake: 50 + 10 = 60. Berry: 60 + 20 =
            // 80.
            Assert.Matches("Hp\\(Clone\\)(\\s+\\S+)\\s+Value \"60/100\"", trees[2]);
            Assert.Matches("Hp\\(Clone\\)(\\s+\\S+)\\s+Value \"80/100\"", trees[3]);
            // The star candy adds a level, the plum half the 250 exp, and each food its happiness
            // (5 + 2 + 1 + 1); the fire dragon's friendship is not active yet.
            Assert.Contains("Level \"3\"", trees[4]);
            Assert.Matches("Exp(\\s+\\S+)\\s+Value \"375/300\"", trees[4]);
            // Happiness 20 + 5 (cake) + 2 (berry) + 1 (candy) + 1 (plum) = 29.
            Assert.Matches("Happy(\\s+\\S+)\\s+Value \"29/100\"", trees[4]);
            Assert.Matches("Friendship(\\s+\\S+)\\s+Value \"10/100\"", trees[4]);
            Assert.Matches("Hp(\\s+\\S+)\\s+Value \"80/100\"", trees[4]);
            // The fire berry does not heal the ice dragon; its active friendship grows.
            Assert.Matches("Hp\\(Clone\\)(\\s+\\S+)\\s+Value \"80/80\"", trees[5]);
            Assert.Matches("Happy(\\s+\\S+)\\s+Value \"2/100\"", trees[6]);
            // The ice dragon starts at happiness 0 and friendship 40. One fire berry gives 0 + 2 =
            // 2 happiness and raises friendship to 41.
            Assert.Matches("Friendship(\\s+\\S+)\\s+Value \"41/100\"", trees[6]);
            // Reopening the panel on the ice dragon reuses the food list, hence one GetFoodInfoQ.
            // The five EatFoodQ are cake, berry, candy and plum on the fire dragon, then a berry
            // on the ice dragon.
            Assert.Equal(1, stand.Count("<- GetFoodInfoQ"));
            Assert.Equal(5, stand.Count("<- EatFoodQ"));
        }

        [Fact]
        public void TheBagUpgradesWithGoldAndMaterialsWearsBySwappingAndDismantlesForMaterials() {
            using var stand = new Stand();
            HoldEquips(stand, 40);
            // The canned UpgradeP serves the bag upgrade of the Fang Blade: Attack 3 on top of its
            // 5 gives the "+8" in trees[1].
            stand.Servers.Reply(nameof(UpgradeP), "{\"Info\": {\"EquipId\": 6, \"Attack\": 3}}");
            // Run only returns after every command has run, so it goes on a task. That lets this
            // thread wait for the worn item's upgrade request and push its reply mid-run. The
            // "wait 1" after that click leaves time for the push.
            var run = Task.Run(() => Run(stand, "smith", 1000, "click EquipBt", "wait 0.5", "click List/EquipItem[0]", "tree",
                "click List/EquipItem[1]", "click List/EquipItem[1]/ButtonPanel/Upgrade", "wait 0.3", "tree",
                "click List/EquipItem[0]", "click List/EquipItem[0]/ButtonPanel/Upgrade", "wait 1", "tree",
                "click List/EquipItem[2]", "click List/EquipItem[2]/ButtonPanel/Equip", "tree",
                "click List/EquipItem[2]", "click List/EquipItem[2]/ButtonPanel/Resolve", "tree", "click Sure",
                "key Escape", "click EquipBt", "wait 0.3", "tree", "key Escape", "click RetureBt", "wait 1", "tree"));
            // Upgrading the worn Iron Scale sends DragonEquipUpgradeQ rather than UpgradeQ. The
            // pushed Health 10 added to its 20 gives "+30" in trees[2]. Reading run.Result blocks
            // until the run ends.
            stand.WaitFor("<- DragonEquipUpgradeQ");
            stand.Servers.Push(nameof(UpgradeP), "{\"Info\": {\"Health\": 10}}");
            var trees = Trees(run.Result);
            // The worn Iron Scale comes first; its buttons leave out Wear.
            Assert.Matches("List\\s+EquipItem\\(Clone\\)(\\s+\\S+)\\s+Name \"Iron Scale\"(\\s+\\S+)+\\s+Worn \"Worn\"(\\s+\\S+){3}\\s+ButtonPanel\\s+Upgrade\\s+Label \"Upgrade\"\\s+Resolve\\s+Label \"Dismantle\"\\s+" +
                "EquipItem\\(Clone\\)(\\s+\\S+)\\s+Name \"Fang Blade\"(\\s+\\S+)+\\s+Name \"Frost Shield\"", trees[0]);
            // After the first upgrade, materials are 40 - 10 = 30 ("current 30"). A level 2 item
            // needs 20 materials and 600 gold, and dismantles for 10.
            Assert.Matches("Name \"Fang Blade\"\\s+Lv \"Lv.2\"\\s+Des \"[^\"]*\"\\s+Attack \"战斗力\\+8\"\\s+Property\\s+" +
                "Materials \"<color=#ADFF6BFF>20</color>（当前<color=#ADFF6BFF>30</color>）\"\\s+GetMaterials \"10\"(\\s+\\S+)+\\s+Coin \"600\"", trees[1]);
            Assert.Matches("Name \"Iron Scale\"\\s+Lv \"Lv.2\"\\s+Des \"[^\"]*\"\\s+Attack \"生命上限\\+30\"", trees[2]);
            // Wearing the Frost Shield takes the Iron Scale off into the bag, last, in the shield's
            // row without its ice text.
            Assert.Matches("List\\s+EquipItem\\(Clone\\)(\\s+\\S+)\\s+Name \"Frost Shield\"(\\s+\\S+)+\\s+Worn \"Worn\"(\\s+\\S+)+\\s+Name \"Fang Blade\"(\\s+\\S+)+\\s+" +
                "Name \"Iron Scale\"\\s+Lv \"[^\"]*\"\\s+Des \"[^\"]*\"\\s+Attack \"[^\"]*\"\\s+Property\\s+Materials", trees[3]);
            Assert.Matches("Title \"Dismantle\"\\s+Equip(\\s+\\S+)+\\s+Count \"10\"", trees[4]);
            // 40 materials - 10 - 10 for the upgrades + 10 for the level 2 Iron Scale.
            Assert.DoesNotContain("Iron Scale", trees[5]);
            Assert.Matches("Name \"Frost Shield\"(\\s+\\S+)+\\s+Materials \"<color=#ADFF6BFF>20</color>（当前<color=#ADFF6BFF>30</color>）\"", trees[5]);
            // Gold 1000 - 300 - 300 for the two level 1 upgrades = 400.
            Assert.Contains("_goldText \"400\"", trees[6]);
            Assert.Equal(1, stand.Count("<- UpgradeQ"));
            Assert.Equal(1, stand.Count("<- PutEquipOnQ"));
            Assert.Equal(1, stand.Count("<- ResolveQ"));
            // The Iron Scale was already back in the bag when dismantled, so it goes out as
            // ResolveQ, not as the worn item's request.
            Assert.False(stand.Logged("<- DragonEquipResolveQ"));
            Assert.DoesNotContain("[Exception]", run.Result);
        }

        [Fact]
        public void TooLittleGoldOrMaterialForAnUpgradeOnlyGivesTheHintAndKeepsTheGold() {
            using var stand = new Stand();
            HoldEquips(stand, 5);
            // With 500 gold and 5 materials: the Frost Shield at [2] lacks both (600 gold, 20
            // materials), and the Fang Blade at [1] has the 300 gold but not 10 materials.
            var output = Run(stand, "pauper", 500, "click EquipBt", "wait 0.5", "click List/EquipItem[2]", "click List/EquipItem[2]/ButtonPanel/Upgrade",
                "tree", "click MessageBox", "click List/EquipItem[1]", "click List/EquipItem[1]/ButtonPanel/Upgrade", "tree", "click MessageBox",
                "key Escape", "click RetureBt", "wait 1", "tree");
            var trees = Trees(output);
            // The Frost Shield shows the gold hint even though its materials fall short too, so
            // gold is checked before materials.
            Assert.Contains("Normal \"金币不足\"", trees[0]);
            Assert.Contains("Normal \"升级装备材料不足\"", trees[1]);
            Assert.Contains("_goldText \"500\"", trees[2]);
            Assert.False(stand.Logged("<- UpgradeQ"));
        }

        [Fact]
        public void AFighterIsRefusedWithTheHintAndAnotherIsUninstalledForDataExpAfterTheConfirm() {
            using var stand = new Stand();
            // Fighters lists dragon ids, and 78 being there makes the ice dragon the fighter that
            // is refused.
            stand.Servers.Reply(nameof(GetMapInfoP), "{\"Info\": {\"Fighters\": [78, 0]}}");
            stand.Servers.Reply(nameof(UnInstallDragonP), "{\"Result\": \"Success\", \"ExpInc\": 36}");
            var output = Run(stand, "releaser", 1000, "click Right", "click UninstallBt", "wait 0.3", "tree", "wait 2", "tree",
                "click Left", "click UninstallBt", "tree", "click Sure", "wait 3.5", "tree", "click FinishBt", "wait 1", "tree",
                "click Apps/MyPosition/PageBox[2]/AppBox", "wait 0.3", "tree");
            var trees = Trees(output);
            Assert.Matches("UninstallBt\\s+Label \"Uninstall\"\\s+Hint\\s+Text \"A fighter dragon cannot be uninstalled\"", trees[0]);
            // The fighter's hint is gone two seconds later, and the refusal never opens a confirm
            // MessageBox.
            Assert.DoesNotContain("Hint", trees[1]);
            Assert.DoesNotContain("MessageBox", trees[1]);
            // Happiness 20 gives 10 + (20/5)^2 + 20/2 data exp.
            Assert.Matches("Title \"Uninstall\"\\s+Uninstall(\\s+\\S+)+\\s+Count \"36\"", trees[2]);
            Assert.Matches("UninstallFinish\\s+Name \"Fire Dragon\"\\s+Head\\s+FinishBt", trees[3]);
            // The uninstalled fire dragon's app is removed with one RemoveAppQ, and only the ice
            // dragon's app name remains on the page.
            Assert.Matches("AppPage\\(Clone\\)\\s+MyPosition\\s+PageBox\\(Clone\\)\\s+AppBox\\s+Name\\s+PageBox\\(Clone\\)\\s+AppBox\\s+Name \"Ice Dragon\"", trees[4]);
            Assert.DoesNotContain("Fire Dragon", trees[4]);
            // The app opened at PageBox[2] shows the ExpInc 36 from the reply as progress out of
            // 100.
            Assert.Contains("ProcessText \"36/100\"", trees[5]);
            Assert.Equal(1, stand.Count("<- UnInstallDragonQ"));
            Assert.Equal(1, stand.Count("<- RemoveAppQ"));
        }
    }
}
