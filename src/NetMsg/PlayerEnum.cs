/*
 * Numbers three player message kinds, 0 to 2, for integer casts.
 */
namespace NetMsg
{
    public enum PlayerEnum
    {
        LoginInfoP = 0,
        DayRefreshP = 1,
        RecoveryStaminaP = 2,
    }
}
