/*
 * Shares its first five values with AddContactR, then differs.
 */
namespace NetMsg {
    public enum AddContactReqResult {
        Success= 0,
        Limit,
        Already,
        TargetInBlackList,
        InBlackList,
        TargetFull,
        Invalid,
    }
}
