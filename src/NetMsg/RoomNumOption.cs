/*
 * Numbers the four RoomNumOption keys, Head as 0 through Tags as 3.
 */
namespace NetMsg
{
    public enum RoomNumOption
    {
        Head = 0,
        Type = 1,
        Time = 2,
        Tags = 3,
    }
}
