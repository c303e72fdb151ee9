/*
 * Gathers the chat feature's settings: UI strings, timing intervals, per-level contact and group
 * caps, paid extra time, room text length limits and activity rewards. It also declares an
 * id-keyed collection of emoji sprites. Several fields hold Sprite and Color values directly
 * rather than asset names. Str groups the text shown for friend requests, group joins and exits,
 * presence changes and permission errors.
 */
using System;
using Auxiliary.Attribute;
using Config.Untils;
using UnityEngine;
using Color = UnityEngine.Color;

namespace Config.Script
{
    /// <summary>
    /// A minimum and maximum character count, used for both room names and room descriptions.
    /// </summary>
    [Serializable]
    public class TextLimt
    {
        public int Min;
        public int Max;
    }

    [Serializable]
    public class Str
    {
        [FieldLabel("同意按钮")]
        public string AgreeBnt;
        [FieldLabel("拒绝按钮")]
        public string RefuseBnt;
        [FieldLabel("申请消息")]
        public string ReqSend;
        [FieldLabel("添加成功消息")]
        public string Accept;
        [FieldLabel("请求消息")]
        public string ReqRecevie;
        [FieldLabel("拒绝消息")]
        public string Refused;
        [FieldLabel("被拒绝消息")]
        public string BeRefused;
        [FieldLabel("入群消息")]
        public string JoinInMessage;
        [FieldLabel("退群消息")]
        public string ExitMessage;
        [FieldLabel("聊天记录声音")]
        public string VoiceContent;
        [FieldLabel("聊天记录图片")]
        public string PictureContent;
        [FieldLabel("离线消息")]
        public string OfflieMessage;
        [FieldLabel("上线消息")]
        public string LoginMessage;
        [FieldLabel("没有权限")]
        public string NoPower;
        [FieldLabel("不在购买时间段内")]
        public string NotInBuyTime;
    }

    [Serializable]
    public class ActivityRewardInfo
    {
        [FieldLabel("平均发言数")]
        public int ActivityNum;

        [FieldLabel("体力奖励")]
        public int Stamina;
    }
  
    public class ChatCfg : ScriptCfgBase
    {
        [FieldLabel("字符资源")]
        public Str Str;

        [FieldLabel("时间提示格式")]
        public string TimeTipFormat;

        [ListElement("标签")]
        public string[] Tags;

        [FieldLabel("最近联系人显示数量")]
        public int LastChatNum;

        [FieldLabel("聊天说话间隔")]
        public float SpeakingInterval;

        [FieldLabel("状态栏背景颜色")]
        public Color FixedLayerColor;

        /// <summary>
        /// Per its tooltip, each entry is the contact cap for one chat level, so the array needs an
        /// entry for every level a player can reach.
        /// </summary>
        [ListElement("联系人上限", "撩聊等级{0}联系人数量"), Tooltip("撩聊等级对应联系人上限")]
        public int[] LevelContactsNum;

        [ListElement("群上限", "撩聊等级{0}群数量"), Tooltip("撩聊等级对应群数量上限")]
        public int[] LevelGroupsNum;

        [FieldLabel("标签没有数据的图标")]
        public Sprite LabelNoData;

        [FieldLabel("标签有数据的图标")]
        public Sprite LabelHasData;

        /// <summary>
        /// BuyTimeOpenLimit and BuyTimeValue are both in seconds, labelled as the opening time and
        /// the time added per purchase. BuyTimePrice is the cost.
        /// </summary>
        [FieldLabel("加时间开启时间(秒)")]
        public int BuyTimeOpenLimit;
        [FieldLabel("加时间花费")]
        public int BuyTimePrice;
        [FieldLabel("购买加的时间(秒)")]
        public int BuyTimeValue;
        [FieldLabel("退群冷却时间(秒)")]
        public int ExitCooDownlTime;

        /// <summary>
        /// Each element pairs an average message count with a stamina reward, and the editor titles
        /// each one by level.
        /// </summary>
        [ListElement("群活跃度奖励(金币)", "等级{0}", "id")]
        public ActivityRewardInfo[] ActivityReward;

        [FieldLabel("群名称字符数限制")] 
        public TextLimt RoomNameLimt;

        [FieldLabel("群描述字符数限制")] 
        public TextLimt RoomDescLimt;

        [FieldLabel("好友聊天记录长度")] 
        public int FriendChatRecordMax;

        [FieldLabel("最近聊天面板刷新间隔(秒)")]
        public int RecentContactRefreshInterval;
    }

    [Serializable]
    public class Emoji
    {
        [AutoIncLabel]
        public int Id;
        [FieldLabel("表情图片")]
        public Sprite Picture;
    }

    [ConfigLabel("撩聊表情")]
    [ListElement("表情","{0}","Id")]
    public class ChatEmojiCfgs : ScriptIdCfg<Emoji> {}
}
