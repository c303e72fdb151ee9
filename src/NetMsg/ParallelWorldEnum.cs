/*
 * Message tags for the parallel world set. Only the first is pinned to 0, so the rest follow in
 * order as 1 to 3.
 */
using NetWorkMsg;

namespace NetMsg
{
    public enum ParallelWorldEnum
    {
        GetParallelWorldP       = 0,                                 //获取平行世界信息
        SendDriftBottleP,                                            //发送漂流瓶
        GetDriftBottleP,                                             //获取漂流瓶
        NoticeParallelWorldRefreshP                                  //平行世界信息刷新
    }
}
