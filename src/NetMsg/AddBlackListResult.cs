/*
 * Blacklist add outcomes, with Success pinned to 0.
 */
namespace NetMsg {
    public enum AddBlackListResult {
        Success = 0,
        Again,
        IsFriended,
    }
}
