/*
 * Describes card skills: how and when a skill is used, which targets a manual skill picks, and the
 * particle effects for charging, casting, landing, a lasting buff and its trigger. SkillParticle
 * pairs a prefab with a display duration. The card battle config also uses it for entrance, death
 * and attack effects. CardSkillCfgs collects the skill entries by id.
 */
using System;
using Auxiliary.Attribute;
using Config.Untils;
using UnityEngine;

namespace Config.Script
{
    [Serializable]
    public class SkillSelectTarget
    {
        [FieldName("选择类型")] public SkillSelectType Type;

        /// <summary>
        /// Per the tooltip, only the card-selection target type reads these arguments; leave the
        /// array empty for every other type.
        /// </summary>
        [ListElement("特殊参数"), Tooltip("目前只有选卡会用到,其他类型不要填,字段含义见注释")]
        public int[] Args;
    }
    [Serializable]
    public class SkillParticle
    {
        [FieldLabel("特效预设")] public GameObject Prefab;
        [FieldLabel("显示时长")] public float Duration;
        /// <summary>
        /// Per the tooltip, effects are authored facing the player's side, and the orientation is
        /// adjusted when this is set.
        /// </summary>
        [FieldLabel("是否区分敌我"),Tooltip("做特效时按照我方表现做,程序会调整朝向")]
        public bool IsEnemyDiff;
    }
    [Serializable]
    public class CardSkillCfg
    {
        [AutoIncLabel]
        public int Id;

        [FieldLabel("技能描述")]
        [TextArea] public string Describe;

        [FieldLabel("使用技能类型")]
        public SkillUseType UseType;

        [FieldLabel("使用技能时间")]
        public SkillUseTime UseTime;

        [ListElement("手动技能目标", "目标{0}", "index")]
        public SkillSelectTarget[] Targets;

        [FieldLabel("集气特效")]
        public SkillParticle PrepareParticle;

        [FieldLabel("释放技能特效")]
        public SkillParticle CastParticle;
        [FieldLabel("受到技能特效")]
        public SkillParticle ApplySkillParticle;
        [FieldLabel("技能持续性buff特效")]
        public GameObject BuffParticle;


        [FieldLabel("持续性Buff的效果")]
        public MarkEffect MarkEffect;
        [FieldLabel("buff触发特效")]
        public SkillParticle BuffTriggerParticle;
    }
    [ConfigLabel("卡牌技能")]
    [ListElement("技能", "{0}", "Id")]
    public class CardSkillCfgs : ScriptIdCfg<CardSkillCfg> { }
}
