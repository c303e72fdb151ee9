/*
 * Shows a modal panel for installing an app and drives it from the server's install result. The
 * Instance accessor builds the panel lazily from its own asset bundle on top of the UI canvas.
 * OnDestroy disposes that bundle and clears the singleton. While enabled, the panel blocks back
 * navigation. Every handled result ends either at an OK button or directly in InstallEnd, which
 * lifts the block and backtracks.
 */
using Config;
using Config.Manager;
using Config.Script;
using Config.Untils;
using Logics.Auxiliary.Audios;
using Logics.Players;
using NetMsg;
using UI.Common;
using UI.Widgets;
using UI.Widgets.Radio;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Install
{
    public class InstallPanel : Frame
    {
        public GameObject DesGo;
        public GameObject RollGo;
        public GameObject InstallOverGo;
        public GameObject OverButtonGo;
        public Image AppIcon;
        public Text Name;

        private LazyAssetBundle _asset;
        private LazyScriptCfg<StringCfg> _strCfg;

        private static InstallPanel _instance;
        public static InstallPanel Instance
        {
            get
            {
                if (_instance != null)
                    return _instance;

                // The bundle name is the lowercased member name of the prefab path.
                LazyAssetBundle asset = new LazyAssetBundle(C.AssetBundleDirectory.UI,
                    nameof(UIPrefabPath.InstallPanel).ToLower());
                GameObject install = Instantiate(asset.LoadAsset<GameObject>(UIPrefabPath.InstallPanel),
                    UICanvasHelper.Canvas.transform, false);
                // Moving it to the last sibling draws the panel above every other canvas child.
                install.transform.SetAsLastSibling();
                _instance = install.GetComponent<InstallPanel>();
                _instance.Initialize(asset);
                return _instance;
            }
        }

        private void Initialize(LazyAssetBundle asset)
        {

            _asset = asset;
            _strCfg = new LazyScriptCfg<StringCfg>();

            OverButtonGo.GetComponent<Button>().onClick.AddListener(InstallEnd);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Back navigation stays blocked until InstallEnd, and each enable resets the panel to
            // the in-progress view.
            FrameStack.BlockBacktrack = true;

            DesGo.SetActive(true);
            InstallOverGo.SetActive(false);
            OverButtonGo.SetActive(false);
            RollGo.SetActive(true);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _asset.Dispose();
            _instance = null;
        }

        public async void ShowAsync(Sprite icon, string appName, uint cfgId, params ulong[] exts)
        {
            AppIcon.sprite = icon;
            Name.text = appName;           

            // The panel is filled in first but only shown once the server replies.
            InstallP result = await Player.Instance.AppSets.InstallAsync(cfgId, exts);
            
            Show();

            switch (result.Result)
            {
                case InstallResult.Success:
                {
                    // Adds the new app to the home page before waiting on _animationWaitTime and
                    // switching to the finished view with its OK button.
                    await WindowManager.HomePage.InstallNewApp((int) result.AppId, true);
                    await _animationWaitTime;

                    DesGo.SetActive(false);
                    InstallOverGo.SetActive(true);
                    RollGo.SetActive(false);
                    OverButtonGo.SetActive(true);

                    break;
                }

                case InstallResult.Again:
                {
                    await MessageBox.ShowCommon(_strCfg.Cont.InstallAgain, 1);
                    InstallEnd();
                    break;
                }

                case InstallResult.NeedMoreGold:
                {
                    await MessageBox.ShowCommon(_strCfg.Cont.InstallNeedMoreGold, 1);
                    InstallEnd();
                    break;
                }
            }
        }

        private const float _animationWaitTime = 2f;

        private void InstallEnd()
        {
            // Clears the flag set in OnEnable before backtracking out of the panel.
            FrameStack.BlockBacktrack = false;
            FrameStack.Backtrack();
        }
    }
}
