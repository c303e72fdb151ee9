/*
 * Matches NetMsg.TargetReward name for name and number for number; converting between them needs a
 * cast.
 */
namespace StrMsg
{
    public enum TargetReward
    {
        None = 0,
        Candy = 1,
        Diamond = 2,
        Egg = 3,
    }
}
