/*
 * Weather states numbered from 1, so NoData is 1, Cloudy is 4 and zero has no name.
 */
using Auxiliary.Attribute;
using UnityEngine;

namespace Config.Script {
    [EnumElementName("无法读取数据", "晴", "雨", "多云")]
    public enum WeatherType{
        NoData =1 ,
        Sunny,
        Rain,
        Cloudy
    }
}
