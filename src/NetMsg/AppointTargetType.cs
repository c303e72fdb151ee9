/*
 * Two target kinds: Offensive (0) and Defensive (1).
 */
namespace NetMsg
{
    public enum AppointTargetType
    {
        Offensive,
        Defensive,
    }
}
