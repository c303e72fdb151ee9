/*
 * Message tags for the Food set, numbered 0 and 1.
 */
using NetWorkMsg;

namespace NetMsg
{
    public enum FoodEnum
    {
        GetFoodInfoP = 0,                                    // 获取食品信息
        NoticeNewFoodP,                                      // 接收新的食品
    }
}
