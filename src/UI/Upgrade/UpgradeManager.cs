/*
 * Window for the upgrade screen. Creator loads the "UpgradeManager" prefab from the "ui",
 * "upgrade" bundle, parents it under the windows layer and gives it that bundle. Awake sets the
 * static Instance, creates the lazy string and task configs, binds the return button to
 * FrameStack.Backtrack and initializes the UpgradeAnimation on child 1. OnDestroy releases the
 * configs and the bundle and clears Instance.
 */
using UnityEngine;
using UI.Widgets;
using UnityEngine.UI;
using UI.Common;
using Config.Manager;
using Logics.Players;
using NetMsg;
using DG.Tweening;
using Config.Script;
using Config.Untils;
namespace UI.Upgrade
{
    public class UpgradeManager : Window
    {
        /// <summary>
        /// 返回按钮
        /// </summary>
        public Button RetureButton;

        public LazyScriptCfg<StringCfg> StrCfg;

        /// <summary>
        /// Set in Awake and nulled in OnDestroy; UpgradeInfoPanel reads StrCfg through it.
        /// </summary>
        public static UpgradeManager Instance;

        private const int _siblingIndex = 2;

        private LazyAssetBundle _uiAsset;

        private LazyScriptCfg<TaskCfgs> _taskCfgs;
        #region NativeFuction
        protected override void Awake()
        {
            base.Awake();
            Instance = this;
            StrCfg = new LazyScriptCfg<StringCfg>();
            RetureButton.onClick.AddListener(FrameStack.Backtrack);
            _taskCfgs = new LazyScriptCfg<TaskCfgs>();
            // The second child must carry an UpgradeAnimation; it receives this manager so it can
            // look up task configs.
            transform.GetChild(1).GetComponent<UpgradeAnimation>().Initialize(this);
        }
        public static Window Creator()
        {
            LazyAssetBundle uiAsset = new LazyAssetBundle("ui", "upgrade");
            GameObject go = Instantiate(uiAsset.LoadAsset<GameObject>("UpgradeManager"));
            go.GetComponent<RectTransform>().SetParent(UICanvasHelper.WindowsLayer, false);
            UpgradeManager instance = go.GetComponent<UpgradeManager>();
            // For an active prefab, Awake has already run inside Instantiate, so _uiAsset is not
            // yet set during Awake.
            instance._uiAsset = uiAsset;
            return instance;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _taskCfgs.Dispose();
            _uiAsset.Dispose();
            Instance = null;
            StrCfg.Dispose();
        }

        public TaskCfg GetTaskCfg(int taskId)
        {
            // Looks the task up by id in the lazily loaded task config table.
            return _taskCfgs.Cont[taskId];
        }
        #endregion
    }
}
