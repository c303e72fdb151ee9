/*
 * Numbers the two RoomStrOption keys, Name as 0 and Describe as 1.
 */
namespace NetMsg
{
    public enum RoomStrOption
    {
        Name = 0,
        Describe = 1,
    }
}
