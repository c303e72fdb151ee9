/*
 * Defines dragon egg entries: type, icons, gold and diamond prices, and the dragon config id each
 * one maps to. EggCfgs holds these entries by id, together with per-level ownership limits and
 * per-level limits on installed dragon apps.
 */
using System;
using Auxiliary.Attribute;
using Config.Untils;
using NetMsg;
using UnityEngine;

namespace Config.Script
{
    [Serializable]
    public class EggCfg
    {
        [AutoIncLabel]
        public int Id;

        [FieldLabel("名称")]
        public string Name;

        [FieldLabel("龙蛋属性类型")]
        public EggType EggType;

        [FieldLabel("龙蛋图标"),FieldAssociate(typeof(Sprite))]
        public string Icon;
        [FieldLabel("App图标"),FieldAssociate(typeof(Sprite))]
        public string AppIcon;

        [FieldLabel("鉴定的价格")]
        public int IdentifyGold;

        [FieldLabel("解析的价格")]
        public int AnalyzeDiamond;

        [FieldLabel("出售的价格")]
        public int SellGold;

        [FieldLabel("描述"), TextArea]
        public string Describe;

        /// <summary>
        /// ConfigAssociate ties this field to DragonCfgs, so it should hold an existing dragon
        /// entry id.
        /// </summary>
        [ConfigAssociate(typeof(DragonCfgs))]
        [FieldLabel("对应的龙的配置Id")]
        public int DragonId;
    }
    [ConfigLabel("龙蛋")]
    [ListElement("蛋", "{0}-{1}", "Id, Name")]
    public class EggCfgs : ScriptIdCfg<EggCfg>
    {
        public const int UndefinedCfgId = 1;

        [SerializeField, ListElement("系统等级对应的蛋的数量限制", "等级{0}可拥有的数量")]
        private int[] _systemLevelLimit;

        public int GetSystemLevelLimit(int level)
        {
            // The level is used directly as the array index, so level 3 returns
            // _systemLevelLimit[3], level 0 reads the first element, and a negative level or one
            // at or past the array length throws IndexOutOfRangeException.
            return _systemLevelLimit[level];
        }

        [ListElement("龙app数量限制", "等级{0}可安装龙数量"),Tooltip("龙蛋APP等级对应可安装龙app的数量")]
        public int[] DragonNumLimit;
    }
}
