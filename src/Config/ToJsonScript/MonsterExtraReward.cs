/*
 * Serializable extra reward, giving a reward type and a weight that the tooltip marks as a
 * percentage.
 */
using Auxiliary.Attribute;
using UnityEngine;

namespace Config.ToJsonScript {
    [System.Serializable]
    public class MonsterExtraReward {
        [EnumLabel("额外奖励类型")]
        public StrMsg.TargetReward Type;

        [FieldLabel("权重"), Tooltip("百分比")]
        public int Weight;
    }
}
