/*
 * Holds the tunable values for the card battle mode as one ScriptCfgBase object: action point and
 * hand size limits, crystal counts, sprite and particle resource names, mark descriptions and
 * tutorial setups. It is public serialized data with no logic of its own, and the attributes only
 * label and group each field. Sprite fields hold asset names as strings tagged with
 * FieldAssociate, not the sprites themselves.
 */
using System;
using Auxiliary.Attribute;
using Config.Untils;
using UnityEngine;

namespace Config.Script
{
    [ConfigLabel("卡牌战斗")]
    public class CardBattleCfg : ScriptCfgBase
    {
        [Header("约定数值")] [FieldLabel("行动点上限")]
        public int PowerUpperLimit;

        [FieldLabel("初始行动点数")] public int PowerInitNum;

        [FieldLabel("行动点固定增值")] public int PowerFixedValue;

        [FieldLabel("手牌上限")] public int HandsNumLimit;

        /// <summary>
        /// Per its tooltip, a hand holding fewer cards than this is topped up, so this is the
        /// refill threshold, separate from the hard cap in HandsNumLimit.
        /// </summary>
        [FieldLabel("手牌满时手牌数"), Tooltip("认为玩家手牌满时，手牌数量，少于该值会进行补牌")]
        public int HandsFillUpNum;

        [FieldLabel("每个水晶塔水晶数")] public int CrystalInitNum;

        [FieldLabel("选牌可换牌数")] public int SelectNumLimit;

        [Header("资源名称")] [FieldLabel("apitem满"), FieldAssociate(typeof(Sprite))]
        public string ApFilledImg;

        [FieldLabel("apitem锁定"), FieldAssociate(typeof(Sprite))]
        public string ApLockedImg;

        [FieldLabel("进攻ap背景"), FieldAssociate(typeof(Sprite))]
        public string TurnOnImg;

        [FieldLabel("防守ap背景"), FieldAssociate(typeof(Sprite))]
        public string TurnOffImg;

        [ListElement("卡牌类型"), FieldAssociate(typeof(Sprite))]
        public string[] CardTypes;

        [ListElement("认输图片"), FieldAssociate(typeof(Sprite))]
        public string[] SurrenderImgs;

        [ListElement("回合文字")] public string[] RoundText;

        [FieldLabel("登场特效")] public SkillParticle AdmissionParticle;

        [FieldLabel("死亡特效")] public SkillParticle DieParticle;

        [FieldLabel("被普攻特效")] public SkillParticle BeAttackParticle;

        [FieldLabel("普攻特效")] public SkillParticle AttackParticle;

        [System.Serializable]
        public class MarkInfo
        {
            [FieldLabel("标记图标"), FieldAssociate(typeof(Sprite))]
            public string MarkIcon;

            [FieldLabel("标记描述")] public string MarkDesc;
        }

        /// <summary>
        /// The format and key arguments title each entry by its array index.
        /// </summary>
        [ListElement("标记buff效果说明", "{0}", "index")]
        public MarkInfo[] MarkInfos;

        [System.Serializable]
        public class TutorialCfg
        {
            [FieldName("敌方名字")] public string NameEnemy;

            [FieldName("敌方头像")] public int HeadId;

            [ListElement("敌方boardcard")] public BoardInfo[] BoardEnemy;

            [ListElement("玩家牌组,会依次抽取")] public int[] Deck;

            [ListElement("玩家boardcard")] public BoardInfo[] BoardPlayer;

            [ListElement("敌方3列水晶数量")] public int[] CrystalEnemy;
        }
        [System.Serializable]
        public class TutoMsgBoxCfg
        {
            [FieldLabel("标题")] public string Title;

            [FieldLabel("演示预设名称"), FieldAssociate(typeof(GameObject))]
            public string DemoItem;

            [Multiline, FieldLabel("内部说明文字")] public string InnerDesc;
        }

        [Header("引导配置")] [ListElement("战斗引导初始化数据")]
        public TutorialCfg[] TutorialCfgs;
        
        [ListElement("战斗引导MsgBox配置")]
        public TutoMsgBoxCfg[] TutoMsgBoxCfgs;
        [Serializable]
        public struct BoardInfo
        {
            [FieldLabel("卡牌")]
            public int CardId;
            [FieldLabel("位置:0-5")]
            public int Pos;
        }
    }
}
