/*
 * NPC kinds with Undefined at zero, and special NPC ids bounded by Undefined and the End sentinel.
 */
using Auxiliary.Attribute;

namespace Config.Script {
    // NPC类型
    [EnumElementName("未知", "助手", "电话", "聊天")]
    public enum NpcType {
        Undefined,
        Assistant,
        Phone,
        Chat,
    }

    public enum SpecialNpcIdEnum {
        Undefined,
        SystemNotice,
        TalveRexServer,
        End,
    }
}
