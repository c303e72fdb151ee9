/*
 * Holds equipment definitions and their per-level upgrade costs. EquipCfgs keeps its entries in a
 * private serialized array, along with a full-level cap, and exposes them through a one-based
 * indexer. EquipCostCfgs is an id-keyed collection of the gold and material counts for each level.
 */
using System;
using Auxiliary.Attribute;
using Config.Untils;
using NetMsg;
using UnityEngine;

namespace Config.Script
{
    [ConfigLabel("装备")]
    public class EquipCfgs : ScriptCfgBase
    {
        [SerializeField, ListElement("装备列表", "{0}-{1}", "Id, Name")]
        private EquipCfg[] _table;

        [FieldLabel("装备满级")]
        public int FullLevel;
        public EquipCfg this[int index]
        {
            // The index is one-based: this[1] returns _table[0], and this[0] or an index past the
            // length throws. The result is right only while the array order matches the numbers
            // callers pass.
            get { return _table[index - 1]; }
        }
    }

    [Serializable]
    public class EquipCfg
    {
        [AutoIncLabel]
        public int Id;

        [FieldLabel("名称")]
        public string Name;

        [FieldLabel("图标"), FieldAssociate(typeof(Sprite))]
        public string Icon;

        [FieldLabel("描述"), TextArea]
        public string Description;

        [FieldLabel("防御值")]
        public int Defense;

        [FieldLabel("元素防御类型")]
        public DragonAttribute ElementType;

        [FieldLabel("附加值类型")]
        public AddPropertyType AddPropertyType;

        [FieldLabel("附加值数值")]
        public int AddPropertyValue;
    }

    [ConfigLabel("装备升级花费")]
    [ListElement("等级", "{0}", "Level")]
    public class EquipCostCfgs : ScriptIdCfg<EquipCostCfg>
    {
    }

    [Serializable]
    public class EquipCostCfg
    {
        [AutoIncLabel]
        public int Level;

        [FieldLabel("升级所需金币")]
        public int UpgradeGold;
        [FieldLabel("分解获得材料数")]
        public int ResolveCount;
        [FieldLabel("升级所需材料数")]
        public int UpgradeMatCount;
    }
}
