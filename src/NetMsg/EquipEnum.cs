/*
 * Message tags for the Equip set, pinned to 0 and 1.
 */
using NetWorkMsg;

namespace NetMsg
{
    public enum EquipEnum
    {
        GetEquipBagP=0,//获取装备包
        UpgradeP   =1,//升级
    }
}
