/*
 * Hatching settings, including a table that maps growth values to extra smash counts, which
 * GetSmashCount reads.
 */
using System;
using UnityEngine;
using Config.Untils;
using Auxiliary.Attribute;

namespace Config.Script
{
    [Serializable]
    public class SmashCountInfo
    {
        [FieldLabel("成长值")]
        [Tooltip("百分比")]
        public int GrowpExp;
        [FieldLabel("附加次数")]
        public int Times;
    }

    [ConfigLabel("孵蛋")]
    public class HatchCfg : ScriptCfgBase
    {
        [ListElement("砸蛋附加次数")]
        [Tooltip("成长值从大到小")]
        [SerializeField]
        private SmashCountInfo[] _smashCountInfo;
        [FieldLabel("成长值,献祭不对应时")]
        public int GrowIncWhenNotNeed;
        [FieldLabel("成长值,献祭对应时")]
        public int GrowIncWhenIsNeed;
        [FieldLabel("槽位开启时间(秒)")]
        public int SlotOpenTime;
        [ListElement("属性对应的背景")]
        [Tooltip("冰、火、雷、毒")]
        [FieldAssociate(typeof(Sprite))]
        public string[] Backgrounds;

        /// <summary>
        /// Scans _smashCountInfo in order and returns Times from the first entry whose GrowpExp is
        /// at or below growp, else 0; with entries {80,3},{50,2}, growp 60 gives 2 and growp 10
        /// gives 0. Entries must run from the largest GrowpExp down, or a low threshold listed
        /// early hides the higher ones after it.
        /// </summary>
        public int GetSmashCount(int growp)
        {
            for (int i = 0; i < _smashCountInfo.Length; i++)
            {
                SmashCountInfo info = _smashCountInfo[i];
                if (growp >= info.GrowpExp)
                {
                    return info.Times;
                }
            }
            return 0;
        }
    }
}
