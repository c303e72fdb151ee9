/*
 * Parallel world settings: sign and matching cooldowns in seconds, theme names, and per-level
 * limits that GetSignTime and GetChangeThemeTime read.
 */
using System;
using UnityEngine;
using Config.Untils;
using Auxiliary.Attribute;

namespace Config.Script
{
    [ConfigLabel("平行世界配置")]
    public class ParallelWorldCfg : ScriptCfgBase
    {
        [FieldLabel("签到冷却时间/秒")]
        public int SignCoolDownTime;
        [FieldLabel("匹配冷却时间/秒")]
        public int MatchingCoolDownTime;
        [ListElement("主题")]
        public string[] Themes;
        [ListElement("App等级限制", "等级")]
        [SerializeField]
        private LevelLimit[] _levelLimits;


        [Serializable]
        public class LevelLimit
        {
            [FieldLabel("可签到次数")]
            public int SignTime;
            [FieldLabel("可变更主题次数")]
            public int ChangeThemeTime;
        }

        /// <summary>
        /// Levels are 1-based: level 1 reads _levelLimits[0], and level 0 or one above the array
        /// length throws IndexOutOfRangeException.
        /// </summary>
        public int GetSignTime(int level)
        {
            return _levelLimits[level - 1].SignTime;
        }

        public int GetChangeThemeTime(int level)
        {
            return _levelLimits[level - 1].ChangeThemeTime;
        }
    }
}
