/*
 * Defines seven chat enums; each starts at 0, the value an unset field holds.
 */
namespace UI.Chats
{
    public enum BubbleInfoType
    {
        Null = 0,
        Data = 1,
    }

    public enum ChatNoticeEnum
    {
        SystemNotice = 0,
        NewFriendMsg = 1,
        NewRoomMsg = 2,
    }

    public enum ChatType
    {
        Friend = 0,
        Room = 1,
        Npc = 2,
    }

    /// <summary>
    /// Friend is 0, the same number as ChatType.Friend, but the two enums are distinct types.
    /// </summary>
    public enum DialogItemType
    {
        Friend = 0,
        Me = 1,
    }

    /// <summary>
    /// Invalid is 0 here and in RoomType, so an unset value reads as Invalid.
    /// </summary>
    public enum MessageType
    {
        Invalid = 0,
        BarreryRwdNormal = 1,
        BarreryRwdFull = 2,
    }

    public enum PlayState
    {
        Normal = 0,
        Play = 1,
    }

    public enum RoomType
    {
        Invalid = 0,
        Star = 1,
        Ancient = 2,
        Cartoon = 3,
        Fiction = 4,
        Game = 5,
        Europe = 6,
    }
}
