/*
 * Shows live weather on the home page. Awake registers Refresh as the handler for plugin message
 * 8, starts a repeating UI timer that sends refresh requests, and asks for the current weather.
 * Each reply updates the texts and, when the weather type changes, swaps the icon and the particle
 * prefab. The static timestamp is shared by all instances, so a newly created widget refreshes in
 * Start only if the interval has already passed.
 */
using Config.Script;
using Config.Untils;
using Logics.Auxiliary.TimeUtils;
using Logics;
using StringMsg;
using StrMsg;
using System;
using UI.Widgets;
using UnityEngine;
using UnityEngine.UI;

namespace UI.HomePages
{
    public class Weather : MonoBehaviour
    {
        [SerializeField]
        private Transform _weatherParentTransform;

        public Text TimeText;

        public Text WeatherText;

        public Text CityText;

        public Text TmpText;

        public Image WeatherImg;

        private LazyScriptCfg<WeatherCfgs> _weatherCfg;

        private WeatherType _lasWeatherType;

        private static float _lastRefreshTimeStamp;

        private void Awake()
        {
            _weatherCfg = new LazyScriptCfg<WeatherCfgs>();

            Logic.Instance.Plugin.Register(8, (Action<StringIntputStream>)Refresh);

            TimerWheel.AddUiTimer(_weatherCfg.Cont.RefreshTime, ReqRefresh, true);

            ReqWeatherInfo();
        }

        private void Start()
        {
            // Example: with RefreshTime 600 and a last refresh at 100 s, a widget started at 800 s
            // sees 700 ≥ 600 and refreshes immediately.
            if (_lastRefreshTimeStamp >= 0
                && Time.realtimeSinceStartup - _lastRefreshTimeStamp >= _weatherCfg.Cont.RefreshTime)
            {
                ReqRefresh();
            }
        }

        private void ReqRefresh()
        {
            Logic.Instance.Plugin.Send(new RefreshWeatherLiveQ());
            _lastRefreshTimeStamp = Time.realtimeSinceStartup;
        }
        private void ReqWeatherInfo()
        {
            Logic.Instance.Plugin.Send(new ReqWeatherLiveQ());
        }

        private void OnDestroy()
        {
            Logic.Instance.Plugin.UnRegister(8);
            _weatherCfg.Dispose();
        }

        private void Refresh(StringIntputStream stream)
        {
            var pack = new ReqWeatherLiveP();
            pack.UnPack(stream);

            // 更新 TimeText
            TimeText.text = DateTime.Now.ToString("MMMM dd号 dddd");
            // 更新 TmpText
            TmpText.text = pack.Temperature + "°C";
            // 更新 WeatherText
            WeatherText.text = pack.Weather;
            // 更新 CityText
            CityText.text = pack.City;

            var weatherCfg = _weatherCfg.Cont[pack.Weather];
            // Unknown weather strings and repeats of the applied type only update the texts, which
            // avoids reloading the sprite and recreating particles on every reply.
            if (weatherCfg == null || _lasWeatherType == weatherCfg.WeatherType)
            {
                return;
            }

            // 更新 WeatherImg
            WeatherImg.sprite = WindowManager.HomePage.UIAsset.LoadAsset<Sprite>(weatherCfg.WeatherPicture);

            // 更新粒子
            if (_weatherParentTransform.childCount > 0)
            {
                // Destroy takes effect at the end of the frame, so the old instance still exists
                // while the new one is added.
                Destroy(_weatherParentTransform.GetChild(0).gameObject);
            }

            var go = Instantiate(WindowManager.HomePage.UIAsset.LoadAsset<GameObject>(weatherCfg.WeatherPrefab), _weatherParentTransform, false);
            go.transform.SetAsLastSibling();
            go.SetActive(true);
            _lasWeatherType = weatherCfg.WeatherType;
        }
    }
}
