/*
 * Renders one wallpaper row and turns its slider into an on/off switch. Display caches the child
 * references and then takes one of two paths: a locked row shows the lock text with the required
 * level, and an unlocked row shows the effect text. For the wallpaper in use it also snaps the
 * slider open. When the pointer is released on the slider, the slider snaps to the nearer end, and
 * if it opens, the row asks the manager to switch to this wallpaper.
 */
using Config.Script;
using Logics.Players;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace UI.Wallpaper
{
    public class WallpaperItem : MonoBehaviour
    {
        GameObject _effectObj;
        GameObject _lockObj;
        Image _wallpagerIcon;
        Slider _wallpaperSlider;
        Text _effectText;
        Text _lockText;

        private bool _isInit = false;
        private SliderState _state;
        private WallpaperManager _wallpaperManager;
        

        public int WallpaperId { get; private set; }

        public SliderState SliderState
        {
            set
            {
                _state = value;
                ChangeSliderState();
            }
            get { return _state; }
        }

        /// <summary>
        /// Child references are looked up by position in the hierarchy, so the prefab must keep
        /// this layout: the effect and lock objects under the first child, the Slider on the third
        /// child, and the effect Text as the effect object's second child. The flag makes later
        /// Display calls skip the lookup.
        /// </summary>
        private void Init()
        {
            if (!_isInit)
            {
                _effectObj = transform.GetChild(0).GetChild(0).gameObject;
                _lockObj = transform.GetChild(0).GetChild(1).gameObject;
                _wallpagerIcon = GetComponent<Image>();
                _wallpaperSlider = transform.GetChild(2).GetComponent<Slider>();
                _effectText = _effectObj.transform.GetChild(1).GetComponent<Text>();
                _lockText = _lockObj.GetComponent<Text>();
                _isInit = true;
            }
        }

        public void Display(int wallpaperId, WallpaperState state, WallpaperManager manager, WallpaperCfgs cfg)
        {
            Init();
            _wallpaperManager = manager;
            WallpaperId = wallpaperId;

            WallpaperCfg wallpaperCfg = cfg[wallpaperId];

            // Any state other than Lock counts as unlocked; only Use also opens the slider.
            switch (state)
            {
                case WallpaperState.Lock:
                    Lock(wallpaperCfg.Lv.ToString());
                    break;
                default:
                    Deblocking(wallpaperCfg.Effect);
                    if (state == WallpaperState.Use)
                    {
                        SliderState = SliderState.Open;
                    }
                    break;
            }
        }



        private void NoEffect()
        {
            _effectText.text = WallpaperManager.Instance.StrCfgs.Cont.Null;
        }

        private void Deblocking(string des)
        {
            _wallpaperSlider.gameObject.SetActive(true);
            _effectObj.gameObject.SetActive(true);
            _effectText.text = des;
        }

        private void Lock(string lv)
        {
            _wallpaperSlider.gameObject.SetActive(false);
            _effectObj.gameObject.SetActive(false);
            _lockText.text = string.Format(WallpaperManager.Instance.StrCfgs.Cont.WallpaperLock, lv.ToString());
        }

        /// <summary>
        /// Snaps the released slider to its nearer end: a value of 0.7 opens it and requests the
        /// change, while 0.3 or exactly 0.5 closes it.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData)
        {
            if (_wallpaperSlider.value > 0.5f)
            {
                SliderState = SliderState.Open;
                _wallpaperManager.ChangeWallpaper(this);
            }
            else
            {
                SliderState = SliderState.Off;
            }
        }

        /// <summary>
        /// Pushes the state to the slider: Off sets its value to 0, Open sets it to 1.
        /// </summary>
        void ChangeSliderState()
        {
            switch (_state)
            {
                case SliderState.Off:
                    _wallpaperSlider.value = 0;
                    break;
                case SliderState.Open:
                    _wallpaperSlider.value = 1;
                    break;
            }
        }
    }
}
