/*
 * Music reward outcomes, with Success pinned to 0.
 */
namespace NetMsg
{
    public enum GetMusicRewardResult
    {
        Success = 0,
        NoReward,
        Again,        
    }
}
