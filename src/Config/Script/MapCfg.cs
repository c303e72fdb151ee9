/*
 * Map movement costs and speeds: search stamina cost, unit range, roaming price and speed per
 * unit, network delay and a per-kilometre flight price, all integers.
 */
using UnityEngine;
using Config.Untils;
using Auxiliary.Attribute;

namespace Config.Script
{
    [ConfigLabel("数字")]
    public class MapCfg : ScriptCfgBase
    {
        [FieldLabel("搜索的体力消耗")]
        public int SearchPrice;
        [FieldLabel("单位距离/直接战斗距离")]
        public int UnitRange;
        [FieldLabel("每单位距离漫游价格")]
        public int RoamPrice;
        [FieldLabel("漫游速度秒/每单位距离")]
        public int RoamSpeed;
        [FieldLabel("网络延迟秒数")]
        public int NetDelay;
        [FieldLabel("每公里飞行价格")]
        public int FlyPrice;
    }
}
