/*
 * Group avatar entries, each an id and a directly referenced Sprite, collected in GroupHeadCfgs, a
 * ScriptIdCfg list labeled by id.
 */
using System;
using Config.Untils;
using UnityEngine;
using Auxiliary.Attribute;

namespace Config.Script
{
    [Serializable]
    public class GroupHeadCfg
    {
        [AutoIncLabel("", 1)]
        public int Id;
        [FieldLabel("图标")]
        public Sprite HeadIcon;
    }

    [ConfigLabel("群头像")]
    [ListElement("头像", "头像{0}", "Id")]
    public class GroupHeadCfgs : ScriptIdCfg<GroupHeadCfg>
    {
        
    }
}
