/*
 * Builds the duel window from the "ui"/"duel" asset bundle. It owns the lazily loaded configs and
 * the bundle that the duel panels read, and publishes itself as the static Instance. Creator
 * instantiates the prefab and calls Initialize. Initialize creates the separate scan canvas, hands
 * its DuelScan to the scan tab, wires the tab bar fades and sets Instance last. Panels in this
 * namespace reach the configs, the bundle and each other through Instance. OnDestroy destroys the
 * scan canvas and disposes the bundle and configs.
 */
using System.Threading.Tasks;
using Auxiliary.Attribute;
using Config.Manager;
using Config.Script;
using Config.Untils;
using DG.Tweening;
using Logics.Players;
using UI.Common;
using UI.Widgets;
using UI.Widgets.Radio.Tab;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Duel
{
    public class DuelManager : Window
    {
        [SerializeField, FieldName("菜单栏")]
        private TabBar _duelTabBar;

        [SerializeField, FieldName("扫码")]
        private TabItem _scanTab;

        [SerializeField, FieldName("比赛")]
        private TabItem _matchTab;

        [SerializeField, FieldName("解锁动画")]
        private UnlockingAnimation _unlock;
        
        [SerializeField, FieldName("返回按钮")]
        private Button _backBtn;

        [SerializeField, FieldName("界面名称")]
        private Text _titleText;

        #region 弹出框

        [FieldName("比赛入口")]
        public DuelMatch DuelMatchPanel;
        
        [FieldName("匹配界面")]
        public MatchingPanel MatchingPanel;

        [FieldName("卡组编辑界面")]
        public DeckEditPanel DeckEditPanel;
        
        [FieldName("引导界面")]
        public TutorialPanel TutorialPanel;

        [FieldName("奖励卡牌预览界面")]
        public ViewCardPanel ViewCardPanel;

        #endregion


        /// <summary>
        /// Scan canvas instantiated with no parent, so it is not part of this window's hierarchy;
        /// OnDestroy has to destroy it explicitly.
        /// </summary>
        private GameObject _scanGo;

        public LazyAssetBundle DuelAsset;
        public LazyScriptCfg<DuelCfg> DuelCfg;
        public LazyScriptCfg<StringCfg> StrCfg;
        public LazyScriptCfg<CardCfgs> CardCfgs;

        /// <summary>
        /// Set at the end of Initialize; the other duel panels read configs, the asset bundle and
        /// sibling panels through it.
        /// </summary>
        public static DuelManager Instance;
        /// <summary>
        /// Window factory. The bundle created here is handed to Initialize and from then on belongs
        /// to the window, which disposes it in OnDestroy.
        /// </summary>
        public static Window Creator()
        {
            var duelAsset = new LazyAssetBundle("ui", "duel");
            var go = Object.Instantiate(duelAsset.LoadAsset<GameObject>("DuelManager"), UICanvasHelper.WindowsLayer, false);
            return go.GetComponent<DuelManager>().Initialize(duelAsset);
        }

        private DuelManager Initialize(LazyAssetBundle asset)
        {
            DuelAsset = asset;
            GameObject scanGo = DuelAsset.LoadAsset<GameObject>("ScanCanvas");
            _scanGo = Instantiate(scanGo);
            // The DuelScan component sits on the first child of the scan canvas root. The scan tab
            // then shows that widget, and Init gives it the manager it calls after a matching
            // scan.
            DuelScan duelScan = _scanGo.transform.GetChild(0).GetComponent<DuelScan>();
            _scanTab.Widget = duelScan;
            duelScan.Init(this);

            DuelCfg = new LazyScriptCfg<DuelCfg>();
            StrCfg = new LazyScriptCfg<StringCfg>();
            CardCfgs = new LazyScriptCfg<CardCfgs>();

            _backBtn.onClick.AddListener(FrameStack.Backtrack);
            // Fades use zero duration, so they set alpha at once. A selected tab goes to full
            // alpha, except the scan tab, which stays at 0.5 while the match tab is forced to full
            // alpha. Unselected tabs drop to 0.5.
            _duelTabBar.OnSelected = item =>
            {
                Image activeImage = item.GetComponent<Image>();
                activeImage.DOFade(1f, 0f);
                if (item.name != _scanTab.name)
                    return;
                //当是点击扫码选项卡时
                activeImage.DOFade(0.5f, 0f);
                _matchTab.GetComponent<Image>().DOFade(1f, 0f);
            };
            _duelTabBar.OnUnSelected = item =>
            {
                item.GetComponent<Image>().DOFade(0.5f, 0f);
            };
         
            Instance = this;
            return this;
        }

        /// <summary>
        /// Waits for the player's card data to sync before refreshing the match panel, whose button
        /// states depend on tutorial progress.
        /// </summary>
        protected override async Task CheckSynchronized(Logics.Players.App app)
        {
             await Player.Instance.Card.CheckSynchronized();
           
            DuelMatchPanel.Refresh();
        }
        public override void OnPause()
        {
        }

        public override void OnResume()
        {
            // Restores the main duel title, which TutorialPanel replaces when it opens.
            SetTitleText(StrCfg.Cont.DuelMain);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Object.Destroy(_scanGo);

            // The bundle and all three configs are disposed here, but only DuelAsset is set to
            // null afterwards.
            DuelAsset.Dispose();
            DuelCfg.Dispose();
            StrCfg.Dispose();
            CardCfgs.Dispose();
            DuelAsset = null;
        }

        /// <summary>
        /// Called by DuelScan after a scan matches, to start the unlock animation.
        /// </summary>
        public void PanelShow()
        {
            _unlock.Init();
        }

        public void SetTitleText(string content)
        {
            _titleText.text = content;
        }
    }
}
