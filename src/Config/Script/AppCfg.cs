/*
 * Serializable app entry with an auto-incremented Id, a name, a starting level and a sprite icon
 * name.
 */
using System;
using Auxiliary.Attribute;
using Config.Untils;
using Logics;
using UnityEngine;

namespace Config.Script {
    [Serializable]
    public class AppCfg {
        [AutoIncLabel("", 1)]
        public int Id;

        [FieldLabel("名称")]
        public string Name;

        [FieldLabel("初始等级")]
        public int Level;

        [FieldLabel("图标"), FieldAssociate(typeof(Sprite))]
        public string Icon;
    }

    /// <summary>
    /// Inherits 1-based Id lookup from ScriptIdCfg, so Id 1 is the first table entry.
    /// </summary>
    [ConfigLabel("应用"), ListElement("应用", "{0}-{1}", "Id, Name")]
    public class AppCfgs : ScriptIdCfg<AppCfg> {}
}
