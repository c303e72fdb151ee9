/*
 * Message tags for the Hatch set. Only the first is pinned to 0, and the rest follow as 1 to 4.
 */
using NetWorkMsg;

namespace NetMsg
{
    public enum HatchEnum
    {
        GetHatchInfoP = 0,                         //获取发蛋界面信息
        GetHatchEggInfoP,                          //获取发蛋信息，银行
        IdentifyP,            //孵化鉴定
        AnalyzeP,             //解析
        NoticeNewEggsP        //接收新蛋
    }
}
