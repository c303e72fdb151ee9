/*
 * Message tags for the Gate set, pinned to 0 through 3.
 */
using NetWorkMsg;

namespace NetMsg
{
    public enum GateEnum {
        HeartP = 0,
        LoginP = 1,
        CreateP = 2,
        KickByReloginP = 3,
    }
}
