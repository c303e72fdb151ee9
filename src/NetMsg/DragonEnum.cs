/*
 * Message tags for the Dragon set, pinned to 0 through 2.
 */
using NetWorkMsg;

namespace NetMsg
{
    public enum DragonEnum
    {
        GetDragonsP = 0,  //获取龙
        UnInstallDragonP = 1,  //拆卸龙
        NewDragonP = 2,  //获得新的龙
    }
}
