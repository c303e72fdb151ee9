/*
 * Room join outcomes, with Success pinned to 0.
 */
namespace NetMsg
{
    public enum JoinRoomResult
    {
        Success = 0,
        Again,
        Full,
        Invalid,
    }
}
