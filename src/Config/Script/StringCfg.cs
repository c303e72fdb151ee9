/*
 * Holds user-facing texts as public string fields, grouped by feature: general prompts, map,
 * dragon eggs, chat and social, app store, system upgrade, phone and friends, breeding, the duel
 * card game, settings, shopping, music, wallpapers, drift bottles and hatching. Initializers give
 * the default text for a new instance, and values saved in the config asset can replace them.
 * Fields without an initializer have no text in code. Strings containing {0} or {1} are format
 * patterns, so the count and order of their arguments must stay in step with the text.
 */
using Auxiliary.Attribute;
using Config.Untils;
using UnityEngine;

namespace Config.Script
{
    /// <summary>
    /// Header attributes only draw group titles in the Unity Inspector and do not change any value.
    /// </summary>
    [ConfigLabel("字符串配置")]
    public class StringCfg : ScriptCfgBase
    {
        [Header("通用字符串")]
        public string Null = "无";
        public string Ok = "确定";
        public string Cancel = "取消";
        public string Delete = "删除";
        public string InputInfoNull = "输入内容不能为空";
        public string BTNoPower = "你的体力不足";
        public string BTMoneyLess = "金币不足";
        public string DiamondInsufficient = "钻石不足";
        public string BTLimit = "你的等级不足";
        /// <summary>
        /// Hour through Fraction have no default, so any text they show comes from saved data.
        /// </summary>
        public string Hour;
        public string Minute;
        public string Second;
        public string Tip;
        public string Level;
        public string Fraction;

        [Header("1 - 地图字符串")]
        public string Map;

        [Header("2 - 龙蛋字符串")]
        public string EggSell = "出售价格为";
        public string EggAnalysis = "解析";
        public string Identify = "鉴定";
        public string Ice = "寒冰剑";
        public string Fire = "天火扇";
        public string Thunder = "雷神之锤";
        public string Poison = "毒鞭-蔷薇";
        public string DragonName = "地狱骑士蛋";
        public string DragonNameTwo = "01未知结晶";
        public string NoEggTips;

        [Header("3 - 撩聊字符串")]
        public string Chat = "撩聊";
        public string Moment = "朋友圈";
        public string Social = "您的弹幕次数已用尽，不能发送弹幕";
        /// <summary>
        /// ServerAccount and TalverexServer hold the same text but are separate fields, so editing
        /// one leaves the other unchanged.
        /// </summary>
        public string ServerAccount = "星河服务号";
        public string SearchList = "聊天室列表";
        public string SystemJoinRoom;
        public string TalverexServer = "星河服务号";
        public string ContactNum;
        public string MailList = "通信录";
        public string FindFriend = "发现好友";
        public string FindGroup = "发现群";
        public string GroupSeting = "群设置";
        public string InviteFriend = "邀请好友";
        public string System = "系统消息";
        /// <summary>
        /// Going by its text, JRFull says the joinable chat-room count has reached its cap for the
        /// current app level.
        /// </summary>
        public string JRFull = "当前app等级不足，可加入聊天室数量已达上限。";
        public string JRInvalid = "房间不存在了";
        public string CNTooLong = "输入字数过多";
        public string CNNoPower = "你没有权限";
        public string TextOutLimit;
        public string SMTooOften = "发送过于频繁，请重新发送";
        public string SMInvalid = "发送失败，聊天室已消失";
        /// <summary>
        /// Go by the text: NpcOffline says the other side has come online, and NpcOfflineFalse says
        /// it has gone offline.
        /// </summary>
        public string NpcOffline = "对方已上线";
        public string NpcOfflineFalse = "对方已下线";
        public string SGNoItem = "没有相对应的礼物";
        public string SGSuccess = "你已送出";
        /// <summary>
        /// The 100-diamond cost and 24-hour extension are written into the text, so they do not
        /// follow any change to those numbers elsewhere.
        /// </summary>
        public string ChatGroup = "是否花费100钻石为聊天室延长24小时";
        public string NotFriend = "不是好友";
        public string TargetInBlack = "对方在你的黑名单中";
        public string InBlack = "你在对方黑名单中";
        public string NotExists = "对方不存在";
        /// <summary>
        /// {0} takes the player's ID number.
        /// </summary>
        public string ID = "我的ID号码:{0}";
        public string DeleteFrien = "确定要删除该好友吗？";
        public string InviteFriends = "邀请已发送";
        public string NotMember = "您不在这个群组，不能领取奖励";
        public string GetAgain = "重复领取";
        public string NoReward = "当前等级不可领取";
        public string GetGold = "获得{0}金币";
        public string ExitGroup = "是否确定退出本群吗？";
        public string JoinGroup = "确定要加入该群吗？";
        public string NotOnline = "不在线";
        public string End = "当前剧情已结束";
        public string AddFriend = "确定添加对方为好友？";
        /// <summary>
        /// Wraps its single argument in parentheses, e.g. "3h" shows as "(3h)".
        /// </summary>
        public string GroupLifeTime = "({0})";
        public string RecordHint = "通话时间太短";
        /// <summary>
        /// NpcEnd repeats End's text, so both must be edited to change it.
        /// </summary>
        public string NpcEnd = "当前剧情已结束";

        public string MsgTitleBattery;
        public string MsgTipBattery;
        public string InstallFailedReasonTest;
        public string CommentFailedReasonNull;
        [Header("4 - APPstore商店字符串")]
        public string InstallAgain = "重复安装";
        /// <summary>
        /// Same text as BTMoneyLess in the general section.
        /// </summary>
        public string InstallNeedMoreGold = "金币不足";
        public string CommentInput = "内容不能为空";
        public string LevelText = "系统等级";
        public string DisplayStr = "升级2.0版本所需系统等级不足";
        /// <summary>
        /// Comments has no placeholder and reads as a "people reviewed" suffix, so a count goes
        /// before it.
        /// </summary>
        public string Comments = "人评价";
        public string InstallRunning = "安装中...";
        public string EvaluateAgain = "重复评价";
        public string EvaluateNotInstall = "未安装不能评价";

        [Header("5 - 系统升级字符串")]
        public string UpgradeFailedReasonTest;

        public string AddSelf;
        public string NoRecordTips;
        public string NoContactTips;
        public string CanNotUnInstallFighter;
        public string NoEquipmentTips;
        public string Uninstall;
        public string Reuse;
        [Header("6 - 电话字符串")]
        public string Stop = "通话结束";
        public string PhoneNumberNull = "号码不能为空";
        public string PhoneAddSuccess = "成为你的好友";
        public string ChooseQuestion = "请选择一个问题";
        public string Wait = "等待对方回答";
        public string DeletContact = "已将你从好友列表中删除";
        public string ABRAgain = "重复添加";
        public string ABRIsFriend = "好友不能添加黑名单";
        public string AddNotExists = "对应玩家不存在";
        public string AddLimit = "您已经达到好友上限";
        public string AddAgain = "重复申请";
        public string AddAlready = "已经是好友了";
        public string AddInBlackList = "在对方的黑名单中";
        public string AddTargetInBlackList = "对方在我的黑名单中";
        public string Full = "当前群组人数已达上限";
        public string ACRRTargetFull = "对方达到了好友上限";
        /// <summary>
        /// Same text as ABRAgain; the two are kept as separate fields.
        /// </summary>
        public string ACRRAgain = "重复添加";
        public string ACRRTimeout = "操作超时";
        public string ACRRInBlackList = "申请无效,在对方的黑名单中";
        public string ACRRTargetInBlackList = "申请无效，对方在我的黑名单中";
        public string ACRRInvalid = "已无效";
        public string ReqSend = "好友申请已发送";
        public string ReqRecevie = "对方请求添加你为好友";
        public string ReqAccept = "已加入联系人名单";
        public string Agree = "对方接受了你的好友申请";
        public string Refused = "对方拒绝了你的好友申请";
        public string ClosePhone = "已挂断电话";
        public string CPROffline = "对方不在线";
        public string CPRBusy = "对方正在通话，请稍等";
        public string CPRTargetInBlackList = "对方在你的黑名单中";
        public string CPRInBlackList = "你在对方的黑名单中";
        public string CPRTargetForbidden = "对方不接受陌生人电话";

        /// <summary>
        /// A Header written on the same line still attaches to Evolve and starts the breeding
        /// group.
        /// </summary>
        [Header("7 - 养成喂养字符串")] public string Evolve = "进化";
        public string BreedFood = "喂食";
        public string FoodProvisioning = "投喂";
        public string FoodPageName = "选择食物";
        public string EquipPageName = "装备";
        public string BreedAddAttack = "战斗力+{0}";
        public string BreedAddHp = "生命上限+{0}";
        public string BreedProperty = "{0}属性抗性+{1}";
        /// <summary>
        /// Both arguments sit inside rich-text color tags, which render only on text components
        /// with rich text enabled; otherwise the tags show as literal text.
        /// </summary>
        public string EquipMaterials = "<color=#ADFF6BFF>{0}</color>（当前<color=#ADFF6BFF>{1}</color>）";
        public string BreedLv = "等级 {0}";
        public string Upgrade = "升级";
        public string Fuse = "融合";
        public string NeedMoreExp = "当前经验值不足以升级！";
        public string NeedMoreLv = "当前等级不足以进化！";
        public string PlzChooseFood = "请选择食物！";
        public string NeedMoreFood = "食物数量不足！";
        public string EquipLv = "Lv.{0}";
        public string NeedMoreMaterial = "升级装备材料不足";
        /// <summary>
        /// Example: arguments 2 and 5 give "2 / 5".
        /// </summary>
        public string EggCount = "{0} / {1}";

        [Header("8 - 决斗王字符串")]
        public string DuelMain;
        public string DuelTutorial;
        public string DuelSport;
        public string DuelRank;
        public string InsertVanguardFull;
        public string InsertGuardFull;
        public string InsertApFull;
        public string DeckNotEnough;
        public string ViewCardTitle;
        public string GainCardTitle;
        public string PlayerOffensive;
        public string EnemyOffensive;
        /// <summary>
        /// Multiline makes the Inspector show a multi-line text box for these fields.
        /// </summary>
        [Multiline] public string TurnBtnPlayer;
        [Multiline] public string TurnBtnEmemy;
        public string WaitSelectCard;
        public string EnemyCardNum;
        public string CardExitTitle;
        [Multiline] public string CardSurrenderDes;
        public string CardBeMarked;
        public string NotInTurn = "不是该玩家的回合";
        public string InvalidPos = "没有这个位置";
        public string NotHasCard = "手上没有这张卡";
        public string MatchingTime;
        public string RoundCountFmt;
        public string NeedMoreCurrency = "行动点不足";
        public string CanNotReplace = "无法进行替换";
        public string BeConfine = "被禁锢";
        public string SwitchDriftBottle = "换一张";

        /// <summary>
        /// Despite its name, PhotoFrame says the achievement system is not open yet.
        /// </summary>
        [Header("9 - 设置字符串")]
        public string PhotoFrame = "成就系统暂未开放";
        [Header("10 - 败家字符串")]
        public string Buy;
        public string BuyHead = "需要先下载【败家app】";

        [Header("11 - 音乐字符串")]
        public string Music;

        [Header("12 - 壁纸字符串")]
        public string WallpaperLock = "【壁纸App】升级到Lv{0}解锁";

        public string Locked = "还未解锁";
        public string NoChange = "壁纸更换失败";

        [Header("13 - 平行世界字符串")]
        public string DriftBottleMinCount = "输入内容不少于{0}个字";
        public string SendDriftBottle = "向世界发射";
        public string LookAdvertising = "看广告";
        public string SwitchThemeCount = "剩余次数:{0}";
        public string NoTimes = "次数已用尽";
        public string InCoolTime = "时间还在冷却中";
        public string CanNot = "无法打捞漂流瓶";
        public string NoBottle = "没有漂流瓶可以打捞";

        [Header("14 - 孵化字符串")]
        public string InstallCeiling = "已达到安装上限，请升级app等级";
        public string Installing = "正在安装...";
        /// <summary>
        /// {0} takes the name of the egg in the sacrifice confirmation.
        /// </summary>
        public string SacrificeEggAsk = "要献祭龙蛋：{0}吗？";
    }
}
