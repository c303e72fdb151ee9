/*
 * Runs the wallpaper selection window. Creator loads the wallpaper asset bundle, instantiates the
 * panel on the windows layer and hands the bundle to Init. Init also creates the lazily loaded
 * configs and sends the return button back through the frame stack. On refresh the rows are built
 * once from the player's unlock mask. A row's slider then calls ChangeWallpaper, which awaits the
 * player's request and either moves the selection and sends the new background sprite to the home
 * page or shows a message. The bundle and both configs are disposed with the window.
 */
using System.Collections.Specialized;
using Auxiliary;
using Config.Manager;
using Config.Script;
using Config.Untils;
using Logics.Players;
using UI.Common;
using UI.Widgets;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


namespace UI.Wallpaper
{
    public class WallpaperManager : Window
    {
        public Transform Parent;
        public Button RetureBt;
        const int _siblingIndex = 2;

        protected override void OnRefresh(App app)
        {
            base.OnRefresh(app);
            // The rows stay from the first open; the window keeps the one in use up to date.
            if (Parent.childCount != 0) return;
            WallpaperCfgs cfg = WallpaperCfg.Cont;
            global::Wallpaper wp = Player.Instance.Wallpaper;
            // Bit i of the unlock mask marks config entry i (ids from 1) as unlocked; BitVector32
            // holds only 32 flags and its indexer takes a mask.
            BitVector32 vactor32 = new BitVector32(wp.Unlocks);
            // Config ids run from 1 to cfg.Length. For example, with Unlocks 0b1100 and
            // WallpaperId 2, id 1 is locked, id 2 becomes the row in use and id 3 a normal row.
            for (int i = 1; i <= cfg.Length; i++)
            {
                WallpaperCfg wallpaper = cfg[i];
                if (vactor32[1 << i])
                {
                    if (i == wp.WallpaperId)
                    {
                        // The row in use is remembered so that a later successful change can close
                        // its slider.
                        _useItem = CreatItem(wp.WallpaperId, WallpaperState.Use);
                    }
                    else
                    {
                        CreatItem(i, WallpaperState.Normal);
                    }
                }
                else
                {
                    CreatItem(i, WallpaperState.Lock);
                }
            }
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Releases the bundle and both configs that Init created.
            _asset.Dispose();
            WallpaperCfg.Dispose();
            StrCfgs.Dispose();
        }
        protected override async System.Threading.Tasks.Task CheckSynchronized(App app)
        {
            await Player.Instance.Wallpaper.CheckSynchronized();
        }



        private WallpaperItem _useItem;
        private WallpaperItem _changeItem;
        private LazyAssetBundle _asset;
        public LazyScriptCfg<WallpaperCfgs> WallpaperCfg;
        public LazyScriptCfg<StringCfg> StrCfgs;  //字符
        public static WallpaperManager Instance;

        public static Window Creator()
        {
            LazyAssetBundle assetBundle = new LazyAssetBundle("ui", "wallpaper");
            GameObject obj = Object.Instantiate(assetBundle.LoadAsset<GameObject>("WallpaperPanel"));
            RectTransform rect = obj.GetComponent<RectTransform>();
           
            rect.SetParent(UICanvasHelper.WindowsLayer, false);
            // A zero sizeDelta and anchoredPosition leave the panel exactly on its anchors'
            // rectangle inside the windows layer.
            rect.sizeDelta = Vector2.zero;
            rect.anchoredPosition = Vector2.zero;

            WallpaperManager wallpaper = obj.GetComponent<WallpaperManager>();
            wallpaper.Init(assetBundle);
            return wallpaper;
        }

        public void Init(LazyAssetBundle asset)
        {
            // Only the first initialised window becomes the static Instance, which WallpaperItem
            // reads its strings through.
            if (Instance == null)
            {
                Instance = this;
            }
            _asset = asset;
            WallpaperCfg = new LazyScriptCfg<WallpaperCfgs>();
            StrCfgs = new LazyScriptCfg<StringCfg>();
            RetureBt.onClick.AddListener(FrameStack.Backtrack);
        }

        WallpaperItem CreatItem(int id, WallpaperState state)
        {
            // Each row is a fresh instance of the WallpaperItem prefab appended under Parent, so
            // rows appear in config order.
            GameObject item = Object.Instantiate(_asset.LoadAsset<GameObject>("WallpaperItem"));
            item.transform.SetParent(Parent, false);
            WallpaperItem wallpaperItem = item.transform.GetComponent<WallpaperItem>();
            wallpaperItem.Display(id, state, this, WallpaperCfg.Cont);
            return wallpaperItem;
        }

        /// <summary>
        /// This is async void, so the calling row does not wait for it; _changeItem holds the
        /// requested row across the await.
        /// </summary>
        public async void ChangeWallpaper(WallpaperItem item)
        {
            _changeItem = item;
            var p = await Player.Instance.Wallpaper.ChangeWallpaperAsync(item.WallpaperId);
            StringCfg cfg = StrCfgs.Cont;
            switch (p.Result)
            {
                case NetMsg.ChangeWallpaperResult.Success:
                    // The previous row's slider, if any, is closed and the selection moves to the
                    // new row.
                    if (_useItem != null)
                    {
                        _useItem.SliderState = SliderState.Off;
                    }
                    _useItem = _changeItem;
                    _changeItem = null;
                    // The new background sprite is loaded from the same bundle, by the path in the
                    // new row's config entry.
                    string path = WallpaperCfg.Cont[_useItem.WallpaperId].Background;
                    Sprite spr = _asset.LoadAsset<Sprite>(path);
                    WindowManager.HomePage.ChangeWallpaper(spr);
                    break;
                // The other handled results show a message from the string config and leave
                // _useItem unchanged.
                case NetMsg.ChangeWallpaperResult.NoChange:
                    await MessageBox.ShowCommon(cfg.NoChange);

                    break;
                case NetMsg.ChangeWallpaperResult.Locked:
                    await MessageBox.ShowCommon(cfg.Locked);
                    break;
            }
        }
    }
}
