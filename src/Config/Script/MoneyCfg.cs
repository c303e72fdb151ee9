/*
 * Currency icons: direct Sprite references for gold and diamonds.
 */
using UnityEngine;
using Config.Untils;
using Auxiliary.Attribute;

namespace Config.Script
{
    [ConfigLabel("金钱")]
    public class MoneyCfg : ScriptCfgBase
    {
        [FieldLabel("金币")]
        public Sprite Gold;
        [FieldLabel("钻石")]
        public Sprite Diamond;
    }
}
