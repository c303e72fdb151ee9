/*
 * Sprite path lists for digit images in three sizes, large, medium and small, each stored as
 * strings tied to Sprite.
 */
using UnityEngine;
using Config.Untils;
using Auxiliary.Attribute;

namespace Config.Script
{
    [ConfigLabel("数字")]
    public class NumberCfg : ScriptCfgBase
    {
        [ListElement("大号数字")]
        [FieldAssociate(typeof(Sprite))]
        public string[] LargeSizeNumbers;

        [ListElement("中号数字")]
        [FieldAssociate(typeof(Sprite))]
        public string[] MediumSizedNumbers;

        [ListElement("小号数字")]
        [FieldAssociate(typeof(Sprite))]
        public string[] SmallSizedNumbers;
    }
}
