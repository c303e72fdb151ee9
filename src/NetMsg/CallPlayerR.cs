/*
 * Call outcomes, with Success pinned to 0 and failure reasons after it.
 */
namespace NetMsg
{
    //打电话结果
    public enum CallPlayerR {
        Success = 0,
        Offline,
        Busy,
        TargetInBlackList,
        InBlackList,
        TargetForbidden, //对方通讯手机被关闭（免打扰）
    }
}
