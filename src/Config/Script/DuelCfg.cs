/*
 * Holds duel mode settings: the wait before a match search can be cancelled, deck editing
 * backgrounds and per-deck card limits, and tutorial quests with their lock and decoration images.
 * Each Quest carries a title, a locked tip, its text and the card ids it rewards.
 */
using System;
using Auxiliary.Attribute;
using Config.Untils;
using UnityEngine;

namespace Config.Script
{
    [Serializable]
    public class Quest
    {
        [FieldLabel("名称")] public string Title;
        [FieldLabel("未解锁提示")] public string UnlockTip;

        [FieldLabel("任务内容")] [Multiline] public string Content;

        [ListElement("奖励卡牌")]
        public int[] RewardCards;
    }
    public class DuelCfg : ScriptCfgBase
    {
        [FieldName("取消匹配需要时间")]
        public int CancelNeedTime;
        
        [Header("卡组编辑相关配置")]
        [ListElement("卡组背景图")]
        public Sprite[] DeckEditBkgs;

        [ListElement("卡组卡牌数量")] public DeckCardLimit[] DecksCardLimt;

        [Header("教程配置")] [ListElement("解锁图片"), FieldAssociate(typeof(Sprite))]
        public string[] LockImgs;

        [ListElement("装饰图片"),FieldAssociate(typeof(Sprite))]
        public string[] DecorateImgs;
        
        [ListElement("教程引导任务")]
        public Quest[] Quests;
    }
}
