/*
 * Declares item entries with an id, name, type and icon, and ItemCfgs, a labeled ScriptIdCfg list
 * that holds them.
 */
using System;
using UnityEngine;
using Config.Untils;
using Auxiliary.Attribute;

namespace Config.Script
{
    //物品
    [Serializable]
    public class ItemCfg
    {
        [AutoIncLabel("", 1)]
        public int Id;
        [FieldLabel("名称")]
        public string Name;
        [FieldLabel("类型")]
        public ItemType Type;
        /// <summary>
        /// Icon is a string tied to the Sprite type by attribute, not a Sprite reference.
        /// </summary>
        [FieldLabel("图标")]
        [FieldAssociate(typeof(Sprite))]
        public string Icon;
    }

    [ConfigLabel("物品")]
    [ListElement("物品", "{0}-{1}", "Id, Name")]
    public class ItemCfgs : ScriptIdCfg<ItemCfg>
    {
        
    }
}
