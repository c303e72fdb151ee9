/*
 * Reports chat-send outcomes: Success is 0, the default, and three refusals follow.
 */
namespace NetMsg
{
    public enum SendChatInfoResult
    {
        Success = 0,
        NotFriend = 1,
        TargetInBlack = 2,
        InBlack = 3,
    }
}
