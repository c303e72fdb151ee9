/*
 * Skill entries with a name, icon path, description, the check times and conditions that gate
 * them, an apply type and integer parameters, collected in SkillCfgs by id.
 */
using System;
using UnityEngine;
using Config.Untils;
using Auxiliary.Attribute;

namespace Config.Script
{
    [ConfigLabel("技能")]
    [ListElement("技能", "{0}-{1}", "Id, Name")]
    public class SkillCfgs : ScriptIdCfg<SkillCfg>
    {

    }

    [Serializable]
    public class SkillCfg
    {
        [AutoIncLabel("", 1)]
        public int Id;
        [FieldLabel("技能名")]
        public string Name;
        [FieldLabel("图标")]
        [FieldAssociate(typeof(Sprite))]
        public string Icon;
        [FieldLabel("描述")]
        [TextArea]
        public string Describe;
        [ListElement("判定时机")]
        public SkillCheckTime[] CheckTime;
        [ListElement("判定条件")]
        public SkillApplyCondition[] Conditions;
        [FieldLabel("应用类型")]
        public SkillApplyType ApplyType;
        /// <summary>
        /// Parameters holds raw integers; nothing in this entry names what each position means.
        /// </summary>
        [ListElement("技能参数", "参数")]
        public int[] Parameters;
    }
}
