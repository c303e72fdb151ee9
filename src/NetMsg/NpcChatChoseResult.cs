/*
 * NPC chat choice outcomes; End follows the last real result.
 */
namespace NetMsg
{
    public enum NpcChatChoseResult
    {
        Success = 0,
        NotOnline,   //不在线
        NotFriend,   //不是好友
        End,
    }
}
