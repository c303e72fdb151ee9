/*
 * Weather configuration: each entry maps a weather name to a WeatherType, a sprite and a prefab,
 * and WeatherCfgs also holds a refresh interval. Initialize moves the serialized array into a
 * dictionary keyed by name, and the indexer then looks entries up there.
 */
using System;
using Auxiliary.Attribute;
using Config.Untils;
using UnityEngine;

namespace Config.Script
{
    [Serializable]
    public class WeatherCfg
    {
        [FieldLabel("天气现象")]
        public string Weather;
        [FieldLabel("天气")]
        public WeatherType WeatherType;
        [FieldLabel("天气图片")]
        [FieldAssociate(typeof(Sprite))]
        public string WeatherPicture;
        [FieldLabel("天气动画预设")]
        [FieldAssociate(typeof(GameObject))]
        public string WeatherPrefab;
    }

    [ConfigLabel("天气")]
    public class WeatherCfgs : ScriptCfgBase
    {
        [FieldLabel("更新时间间隔")] public float RefreshTime;

        [SerializeField]
        [ListElement("天气")]
        private WeatherCfg[] _weather;

        private System.Collections.Generic.Dictionary<string, WeatherCfg> _weatherInfos;

        /// <summary>
        /// Must run exactly once before the indexer is used, because it clears _weather at the end.
        /// </summary>
        public override void Initialize()
        {
            _weatherInfos = new System.Collections.Generic.Dictionary<string, WeatherCfg>();
            foreach (var cfg in _weather)
            {
                // A repeated name overwrites the earlier entry instead of throwing.
                _weatherInfos[cfg.Weather] = cfg;
            }
            _weather = null;
        }
        public WeatherCfg this[string key]
        {
            get
            {
                WeatherCfg cfg;
                // Unknown names return null.
                return _weatherInfos.TryGetValue(key, out cfg) ? cfg : null;
            }
        }
    }

}
