/*
 * Contact add outcomes, with Success pinned to 0.
 */
namespace NetMsg {
    public enum AddContactR
    {
        Success=0,
        Limit,
        Already,
        TargetInBlackList,
        InBlackList,
        Again,     //已经发送过申请了
        NotExists,
    }
}
