/*
 * Message tag for the Map set; it has one value, 0.
 */
using NetWorkMsg;

namespace NetMsg
{
    public enum MapEnum
    {
        GetMapInfoP           = 0, //获取地图信息
    }
}
