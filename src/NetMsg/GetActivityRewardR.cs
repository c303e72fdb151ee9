/*
 * Activity reward outcomes, with Success pinned to 0.
 */
namespace NetMsg
{
    //领取活跃奖励
    public enum GetActivityRewardR
    {
        Success = 0,
        NotMember,
        Again,
        NoReward,
    }
}
