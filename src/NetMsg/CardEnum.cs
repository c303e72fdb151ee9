/*
 * Message tags for the Card set. Only GetCardInfoP is pinned to 0 and the rest count up by one, so
 * inserting a value renumbers every later tag.
 */
using NetWorkMsg;

namespace NetMsg
{
    public enum CardEnum
    {
        GetCardInfoP = 0,                         //获取卡片信息
        GetBrandGroupP,                           // 获取卡片及队伍信息
        UpgradeCardProgressP,                     //卡片进度提升
        PickUpP,                                  // 选择卡
        PutOnP,                                   // 放置卡片
        RecvEmojiP,                               //表情(女王或国王使用表情)
    }
}
