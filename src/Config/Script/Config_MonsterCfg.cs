/*
 * Monster definitions for battles: stats, four elemental defenses, a skill id from SkillCfgs,
 * model, effect and music paths, attack timing and SP values, and a win reward of gold, experience
 * and typed extras. MonsterCfgs stores them as a ScriptIdCfg list and offers NoneExtra as a
 * placeholder extra reward.
 */
using Config.Untils;
using UnityEngine;
using System;
using Auxiliary.Attribute;
using NetMsg;

namespace Config.Script
{
    [Serializable]
    public class MonsterExtraReward
    {
        [EnumLabel("额外奖励类型")]
        public MonsterExtraRawardType Type;
        /// <summary>
        /// Param is read together with Type; the tooltip ties it to an egg or food id.
        /// </summary>
        [FieldLabel("参数")]
        [Tooltip("蛋/食物的Id")]
        public int Param;
        [FieldLabel("数量")]
        public int Number;
    }

    [Serializable]
    public class MonsterReward
    {
        [FieldLabel("金币")]
        public int Gold;
        [FieldLabel("经验")]
        public int Exp;
        [ListElement("额外奖励")]
        public MonsterExtraReward[] Extra;
    }

    /// <summary>
    /// A pair of float bounds, Min and Max, for the time between attacks.
    /// </summary>
    [Serializable]
    public class AttackInterval
    {
        [FieldLabel("最小间隔")]
        public float Min;
        [FieldLabel("最大间隔")]
        public float Max;
    }

    [Serializable]
    public class MonsterCfg
    {
        [AutoIncLabel("", 1)]
        public int Id;
        [FieldLabel("名称")]
        public string Name;
        [FieldLabel("属性类型")]
        public DragonAttribute AttrType;
        [FieldLabel("生命")]
        public int Health;
        [FieldLabel("魔法")]
        public int Magic;
        [FieldLabel("攻击")]
        public int Attack;
        [FieldLabel("火防")]
        public int FireDef;
        [FieldLabel("冰防")]
        public int IceDef;
        [FieldLabel("雷防")]
        public int StormDef;
        [FieldLabel("毒防")]
        public int PoisonDef;
        /// <summary>
        /// Skill holds an id from SkillCfgs, linked by ConfigAssociate, not the skill data itself.
        /// </summary>
        [FieldLabel("技能")]
        [ConfigAssociate(typeof(SkillCfgs))]
        public int Skill;
        [FieldLabel("模型")]
        [FieldAssociate(typeof(GameObject))]
        public string Model;
        [FieldLabel("攻击间隔时间")]
        public AttackInterval AttackInterval;
        [FieldLabel("攻击飞行速度")]
        public float AttackSpeed;
        [FieldLabel("攻击距离")]
        public int AttackMaxDistance;
        [FieldLabel("攻击特效")]
        [FieldAssociate(typeof(GameObject))]
        public string AttackEffect;
        [FieldLabel("移动速度")]
        public float Speed;
        [FieldLabel("背景乐")]
        [FieldAssociate(typeof(AudioClip))]
        public string BackgroundMusic;
        [FieldLabel("SP每秒恢复值")]
        public float SpRegain;
        [FieldLabel("攻击消耗的Sp")]
        public float AttackUseSp;
        [FieldLabel("战斗获胜的奖励")]
        public MonsterReward Reward;
    }

    [ConfigLabel("NPC龙")]
    [ListElement("怪物", "{0}-{1}", "Id, Name")]
    public class MonsterCfgs : ScriptIdCfg<MonsterCfg>
    {
        /// <summary>
        /// Builds a new MonsterExtraReward on every access with Type None and Param and Number left
        /// at 0, so one caller can change the result without affecting others.
        /// </summary>
        public static MonsterExtraReward NoneExtra
        {
            get
            {
                return new MonsterExtraReward()
                {
                    Type = MonsterExtraRawardType.None,
                };
            }
        }
    }
}
