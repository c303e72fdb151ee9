/*
 * Defines static data for dragons and their level-up experience table, along with the id-keyed
 * collections that hold both. A dragon entry carries display icons, its model, SP regeneration and
 * attack tuning, the levels and target id for evolution and merging, and the cards tied to
 * evolving it. DragonExpCfg maps a level to the experience needed to level up.
 */
using System;
using Auxiliary.Attribute;
using Config.Untils;
using JetBrains.Annotations;
using NetMsg;
using UnityEngine;

namespace Config.Script
{
    [ConfigLabel("龙")]
    [ListElement("龙", "{0}-{1}", "Id, Name")]
    public class DragonCfgs : ScriptIdCfg<DragonCfg>{}

    [Serializable]
    public class DragonCfg
    {
        [AutoIncLabel]
        public int Id;

        [FieldLabel("名称")]
        public string Name;
        [FieldLabel("奖励图标"), FieldAssociate(typeof(Sprite))]
        public string RewardIcon;
        [FieldLabel("App图标"), FieldAssociate(typeof(Sprite))]
        public string AppIcon;
        [FieldLabel("属性类型")]
        public DragonAttribute AttrType;
        [FieldLabel("模型"), FieldAssociate(typeof(GameObject))]
        public string Model;

        [FieldLabel("SP每秒恢复值")]
        public float SpRegain;
        [FieldLabel("攻击消耗的Sp")]
        public float AttackUseSp;
        [FieldLabel("攻击冷却时间")]
        public float AttackCoolDown;
        [FieldLabel("攻击飞行速度")]
        public float AttackSpeed;

        [FieldLabel("攻击距离")]
        public int AttackMaxDistance;
        [FieldLabel("攻击特效"), FieldAssociate(typeof(GameObject))]
        public string AttackEffect;

        /// <summary>
        /// EvoLv and EvoId work as a pair: the level at which the dragon evolves and the dragon id
        /// it becomes.
        /// </summary>
        [FieldLabel("进化等级")]
        public int EvoLv;
        [FieldLabel("进化后Id")]
        public int EvoId;

        [FieldLabel("融合等级")]
        public int MergeLv;

        [System.Serializable]
        public class Card
        {
            [FieldLabel("卡片ID")]
            public int Id;
            /// <summary>
            /// GainDesc is annotated CanBeNull, so readers must handle a missing acquisition
            /// description.
            /// </summary>
            [CanBeNull]
            [FieldLabel("获取描述")]
            public string GainDesc;
        }

        [ListElement("进化卡片")]
        public Card[] Cards;
    }

    [ConfigLabel("龙升级经验表")]
    [ListElement("等级", "{0}", "Level")]
    public class DragonExpCfgs : ScriptIdCfg<DragonExpCfg>
    {
            
    }

    [Serializable]
    public class DragonExpCfg
    {
        [AutoIncLabel]
        public int Level;

        [FieldLabel("经验"),Tooltip("升级需要的经验")]
        public int NeedExp;
    }
}
