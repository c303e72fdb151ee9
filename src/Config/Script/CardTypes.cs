/*
 * Card roles and elements, plus a serializable per-deck limit that holds a count for each role and
 * an AP cap. Both enums pass their display names as one comma-separated string.
 */
using Auxiliary.Attribute;
using UnityEngine;

namespace Config.Script {
    [EnumElementName("前锋, 后援")]
    public enum CardType {
        Vanguard,
        Guard
    }
    
    [EnumElementName("冰, 火, 雷, 毒")]
    public enum CardProperty {
        Ice,
        Fire,
        Thunder,
        Poison
    }
    
    [System.Serializable]
    public struct DeckCardLimit{
        [FieldLabel("前锋")] 
        public int VanguardNum;
        [FieldLabel("后援")] 
        public int GuardNum;
        [FieldLabel("AP限制")] 
        public int ApCost;
    }
}
