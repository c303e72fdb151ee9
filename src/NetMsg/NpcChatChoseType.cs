/*
 * NPC chat choice sides, with None pinned to 0.
 */
namespace NetMsg
{
    public enum NpcChatChoseType
    {
        None = 0,
        Left,    //左
        Right,   //右
    }
}
