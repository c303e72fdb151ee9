/*
 * Room number-option change outcomes, with Success at 0.
 */
namespace NetMsg
{
    //更改聊天室数量选项
    public enum ChgRoomNumOptionR
    {
        Success = 0,
        NoPower,
    }
}
