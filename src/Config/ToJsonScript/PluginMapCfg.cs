/*
 * Map configuration: dragon definitions, search targets with their extra rewards, icon name lists,
 * and numeric settings for searching, roaming, fighting and stamina recovery. ToJson serializes it
 * through ConfigToJsonContractResolver, so only uppercase-named members are written. The result is
 * returned under the key "MapConfig".
 */
using System;
using Auxiliary.Attribute;
using Config.Untils;
using Logics;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using NetMsg;
using StrMsg;
using UnityEngine;

namespace Config.ToJsonScript {
    [ConfigLabel("地图配置")]
    public class PluginMapCfg : ScriptCfgBase, IToJsonable {
        [Serializable]
        public class DragonCfg {
            [AutoIncLabel("", 1)]
            public int Id;

            [FieldLabel("名字")]
            public string Name;

            [FieldLabel("小图标"), FieldAssociate(typeof(Sprite))]
            public string Ico;
            
            [FieldLabel("大图标"), FieldAssociate(typeof(Sprite))]
            public string Image;

            [EnumLabel("属性")]
            public DragonAttribute Attribute;
        }

        [Serializable]
        public class TargetCfg {
            [FieldLabel("配置Id")]
            public int Id;

            [FieldLabel("等级")]
            public int Level;

            [ListElement("额外奖励")]
            public MonsterExtraReward[] Extras;
        }
        
        [ListElement("龙的配置")]
        public DragonCfg[] Dragons;

        [ListElement("搜索对象的配置")]
        public TargetCfg[] Targets;

        [ListElement("属性图标"), FieldAssociate(typeof(Sprite))]
        public string[] AttriIcos;

        [ListElement("奖励图标"), FieldAssociate(typeof(Sprite))]
        public string[] RewardIcos;

        [ListElement("搜索时的关键字")]
        public string[] SearchKey;

        [FieldLabel("搜索体力消耗")]
        public int SearchCost;

        [FieldLabel("漫游每单位距离价格")]
        public int RoamPrice;

        /// <summary>
        /// The label gives this value as seconds per unit of distance, so the travel time is the
        /// distance multiplied by RoamSpeed. For example, 5 units at 2 gives 10 seconds.
        /// </summary>
        [FieldLabel("漫游速度秒/每单位距离")]
        public int RoamSpeed;

        [FieldLabel("漫游预留的延迟")]
        public int RoamDelay;

        [FieldLabel("搜索的个数")]
        public int SearchNum;

        [FieldLabel("搜索的范围")]
        public int SearchRange;

        [FieldLabel("随机搜索时的最小距离")]
        public int SearchRangeMin;

        [FieldLabel("搜索时每页的数量")]
        public int SearchPerPageNum;

        [FieldLabel("直接战斗的距离")]
        public int FightRange;

        [FieldLabel("体力恢复间隔(秒)")]
        public int StaminaRecoveryInterval;

        /// <summary>
        /// The tooltip ties this entry to an index in Targets and limits it to exactly one extra
        /// reward.
        /// </summary>
        [FieldLabel("新手引导时的目标配置"), Tooltip("在Targets中的索引,且只能有一个额外奖励")]
        public TargetCfg GuideTargetCfg;
        
        
        /// <summary>
        /// Serialized with no indentation through the uppercase-only resolver.
        /// </summary>
        public (string, string) ToJson() {
            var json = JsonConvert.SerializeObject(this, Formatting.None, new JsonSerializerSettings {
                ContractResolver = new ConfigToJsonContractResolver()
            });
            return ("MapConfig", json);
        }
    }
}
