/*
 * Head entries holding an icon and a portrait Sprite, collected in HeadCfgs.
 */
using System;
using Config.Untils;
using UnityEngine;
using Auxiliary.Attribute;

namespace Config.Script
{
    [Serializable]
    public class HeadCfg
    {
        [AutoIncLabel("", 0)]
        public int Id;
        [FieldLabel("图标")]
        public Sprite HeadIcon;
        [FieldLabel("半身像")]
        public Sprite Portrait;
        public const int InvalidHeadId = 0;
    }

    [ConfigLabel("头像")]
    [ListElement("头像", "头像{0}", "Id")]
    public class HeadCfgs : ScriptIdCfg<HeadCfg>
    {
        /// <summary>
        /// Reads _table at position id with no offset or bounds check, so id 2 returns the third
        /// entry.
        /// </summary>
        public override HeadCfg this[int id]
        {
            get
            {
                return _table[id];
            }
        }
    }



}
