/*
 * Reward kinds 0 to 3, with None as 0 and so the default.
 */
namespace NetMsg
{
    public enum TargetReward
    {
        None = 0,
        Candy = 1,
        Diamond = 2,
        Egg = 3,
    }
}
