/*
 * Loop or single-play animation mode, with one display name per value.
 */
using Auxiliary.Attribute;

namespace Config.Script {
    [EnumElementName("循环", "单次")]
    public enum AnimationType {
        Loop,
        One,
    }
}
