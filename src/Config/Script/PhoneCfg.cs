/*
 * Phone settings: sound paths for help, dialing, switched-off, empty number, incoming and chat
 * calls, prompt texts for the question exchange, the player number length, lightning round
 * interval and count, call log icon paths and a status bar color.
 */
using UnityEngine;
using Config.Untils;
using Auxiliary.Attribute;

namespace Config.Script
{
    [ConfigLabel("特殊号码配置")]
    public class PhoneCfg : ScriptCfgBase
    {
        [FieldLabel("帮助")]
        [FieldAssociate(typeof(AudioClip))]
        public string Help;
        [FieldLabel("拨号")]
        [FieldAssociate(typeof(AudioClip))]
        public string CallOut;
        [FieldLabel("对方关机")]
        [FieldAssociate(typeof(AudioClip))]
        public string Off;
        [FieldLabel("空号")]
        [FieldAssociate(typeof(AudioClip))]
        public string NullNumber;
        [FieldLabel("来电")]
        [FieldAssociate(typeof(AudioClip))]
        public string CallIn;
        [FieldLabel("撩聊")]
        [FieldAssociate(typeof(AudioClip))]
        public string ChatCallIn;
        /// <summary>
        /// The three prompt fields are text strings, unlike the sound fields above them, which are
        /// AudioClip paths.
        /// </summary>
        [FieldLabel("选择问题")]
        public string PleseChose;
        [FieldLabel("等待对方提问")]
        public string PleseWaitAsk;
        [FieldLabel("等待对方回答")]
        public string PleseWaitAnswer;
        [FieldLabel("玩家电话号码位数")]
        public int PlayerNumLen;
        [FieldLabel("快问快答间隔(秒)")]
        public float LightningRoundInterval;
        [FieldLabel("快问快答次数")]
        public float LightningRoundTimes;
        /// <summary>
        /// Icon fields hold paths tied to Sprite, one per call log direction: missed, outgoing and
        /// incoming.
        /// </summary>
        [FieldLabel("未接图标")]
        [FieldAssociate(typeof(Sprite))]
        public string MissedIcon;
        [FieldLabel("呼出图标")]
        [FieldAssociate(typeof(Sprite))]
        public string CallOutIcon;
        [FieldLabel("呼入图标")]
        [FieldAssociate(typeof(Sprite))]
        public string CallInIco;
        public Color FixedLayerColor;
    }
}
