/*
 * Message tags for the Music set, numbered 0 and 1.
 */
using NetWorkMsg;

namespace NetMsg
{
    public enum MusicEnum
    {
        GetMusicInfoP = 0,                          //获取音乐信息
        GetRewardP,                                 //领取奖励
    }
}
