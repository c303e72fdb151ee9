/*
 * Runs the app store window, which other store views reach through the static Instance. Creator
 * loads the prefab from the "store" bundle, and Initialize wires the return button, creates the
 * caches and configs, and sets up the list and tabs. Selecting an element records LastSelected,
 * and per-app store info is fetched from the player's app sets and cached with a time stamp.
 * Installing reads LastSelected, checks gold, leaves the window and passes the app to the install
 * panel.
 */
using Config.Manager;
using Config.Script;
using Config.Untils;
using Logics.Gates;
using Logics.Players;
using NetMsg;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UI.Common;
using UI.Install;
using UI.Widgets;
using UI.Widgets.Radio.Tab;
using UnityEngine;
using UnityEngine.UI;

namespace UI.AppStore
{
    public class AppStoreManager : Window
    {
        public AppStoreElement LastSelected { get; private set; }
        public GameObject DetailFrontGo;
        public GameObject CommentsFrontGo;
        public AppStoreList AppStoreList;
        public AppStoreDetails Detail;
        public AppComments Comments;
        public Button RetureButton;
        public TabBar TabBar;

        /// <summary>
        /// Maps each config id to the Time.time of its last fetch and the fetched info. A time of 0
        /// marks an entry that has not been fetched yet.
        /// </summary>
        private Dictionary<int, (float Refreshtime, AppStoreInfo)> _appEvaluates;
        private AppStoreInfo _defaultEvaluate;

        public LazyAssetBundle UiAsset;
        private LazyScriptCfg<HeadCfgs> _headConfig;
        public LazyScriptCfg<StringCfg> StrCfgs;
        public LazyScriptCfg<AppStoreCfgs> AppStoreCfg { get; private set; }
        private LazyScriptCfg<AppCfgs> _appCfg;
        private LazyAssetBundle _appIconAsset;

        public static AppStoreManager Instance;

        protected override async Task CheckSynchronized(App app)
        {
            await Player.Instance.AppSets.CheckSynchronized(app);
        }
        protected override void OnRefresh(App app)
        {
            UICanvasHelper.SetFixedLayerColor(AppStoreCfg.Cont.FixedLayerColor);
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();

            UiAsset.Dispose();
            AppStoreCfg.Dispose();
            _headConfig.Dispose();
            StrCfgs.Dispose();
            _appIconAsset.Dispose();
            _appCfg.Dispose();

            Instance = null;
        }

        public static Window Creator()
        {
            var asset = new LazyAssetBundle("ui", "store");

            var storeManager = UnityEngine.Object.Instantiate(asset.LoadAsset<GameObject>("AppStoreManager"), UICanvasHelper.WindowsLayer, false).GetComponent<AppStoreManager>();

            return storeManager.Initialize(asset);
        }

        private AppStoreManager Initialize(LazyAssetBundle asset)
        {
            // Assigned before AppStoreList.Initialize and TabBar.RefreshDefault run, so anything
            // they reach through Instance sees this window.
            Instance = this;
            UiAsset = asset;

            AppStoreCfg = new LazyScriptCfg<AppStoreCfgs>();
            _headConfig = new LazyScriptCfg<HeadCfgs>();
            StrCfgs = new LazyScriptCfg<StringCfg>();
            _appCfg = new LazyScriptCfg<AppCfgs>();

            UiAsset = new LazyAssetBundle("ui", "store");

            _appIconAsset = new LazyAssetBundle("ui", "appicon");

            RetureButton.onClick.AddListener(FrameStack.Backtrack);
            _appEvaluates = new Dictionary<int, (float Refreshtime, AppStoreInfo)>();
            // Shared placeholder with an empty evaluation list. It is cached for a config id until
            // that id's first fetch completes.
            _defaultEvaluate = new AppStoreInfo
            {
                Evaluates = new List<EvaluateInfo>()
            };

            AppStoreList.Initialize();
            TabBar.RefreshDefault();
            return this;
        }

        /// <summary>
        /// Only the panes that are visible refresh; hidden panes are left as they are.
        /// </summary>
        public void OnAppSelected(AppStoreElement app)
        {
            LastSelected = app;

            if (Detail.IsVisible)
                Detail.Refresh();

            if (Comments.IsVisible)
                Comments.Refresh();
        }

        /// <summary>
        /// Refetches when the entry has never been fetched or is older than RefreshInterval
        /// seconds. For example, with an interval of 60, an entry fetched at time 100 is returned
        /// as is at 130 and refetched at 170.
        /// </summary>
        public async Task<AppStoreInfo> GetStoreAppInfoAsync(int cfgId)
        {
            if (!_appEvaluates.TryGetValue(cfgId, out var val))
                _appEvaluates[cfgId] = (0, _defaultEvaluate);

            // Re-read because the branch above only inserts into the dictionary and leaves val at
            // its default.
            val = _appEvaluates[cfgId];
            if (val.Refreshtime <= 0 || Time.time - val.Refreshtime > AppStoreCfg.Cont.RefreshInterval)
            {
                var evaluate = await Player.Instance.AppSets.GetStoreAppInfoAsync(cfgId);
                val.Item2 = evaluate;
                val.Refreshtime = Time.time;
                // The value tuple is a copy, so the updated pair must be written back to be kept.
                _appEvaluates[cfgId] = val;
            }

            return val.Item2;
        }

        /// <summary>
        /// Needs LastSelected to be set beforehand. Its CfgId indexes the store config, whose
        /// AppCfgId then selects the app's name and icon.
        /// </summary>
        public void InstallApp()
        {
            var player = Player.Instance;
            var appStore = AppStoreCfg.Cont[LastSelected.CfgId];
            if (!player.CheckDeductGold(appStore.Gold))
            {
                MessageBox.ShowCommon(StrCfgs.Cont.InstallNeedMoreGold, 1f);
                return;
            }

            var app = GetAppCfg(appStore.AppCfgId);
            var sprite = GetAppSprite(app.Icon);
            FrameStack.Backtrack();

            InstallPanel.Instance.ShowAsync(sprite, app.Name, (uint)appStore.AppCfgId, new ulong[] { });
        }

        public Sprite GetHeadSprite(int headId)
        {
            return _headConfig.Cont[headId].HeadIcon;
        }

        public AppCfg GetAppCfg(int cfgId)
        {
            return _appCfg.Cont[cfgId];
        }

        public Sprite GetAppSprite(string icon)
        {
            return _appIconAsset.LoadAsset<Sprite>(icon);
        }
    }
}
