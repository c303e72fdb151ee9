/*
 * Builds and owns the phone app window. Creator loads the phone bundle and instantiates the window
 * under the windows layer. Initialize then publishes it as the static Instance, shows the player's
 * own name and id, and creates the lazy configs. Other phone panels reach these configs and the
 * bundle through Instance, so they work only while this window exists. OnDestroy disposes all of
 * them and clears Instance, and pausing and resuming hide and show MainPanel.
 */
using UnityEngine;
using UnityEngine.UI;
using NetMsg;
using DG.Tweening;
using Config.Untils;
using Config.Manager;
using Logics;
using Logics.Players;
using Config.Script;
using UI.Widgets;
using UI.Widgets.Radio.Tab;
using UI.Common;

namespace UI.Phones
{
    public class PhoneManager : Window
    {
        public static PhoneManager Instance;

        public DialPanel DialPanel;
        public CallingWithPlayerPanel CallingWithPlayerPanel;
        public OnThePhonePanel OnThePhonePanel;
        public GameObject MainPanel;
        public Text PlayerName;
        public Text Phone;
        public Button RetureBt;
        public TabBar PhoneTabBar;
        public LazyAssetBundle Asset { get; private set; }
        public LazyScriptCfg<StringCfg> StrCfgs { get;  private set; }
        public LazyScriptCfg<PhoneCfg> PhoneCfg { get;  private set; }
        public LazyScriptCfg<NpcCfgs> NpcCfgs { get;  private set; }
        private Config.Untils.LazyScriptCfg<Config.Script.HeadCfgs> _headConfig;
        public LazyJsonCfg<ChatContentCfg> ChatContentCfg;

        public static Window Creator()
        {
            var asset = new LazyAssetBundle("ui", "phone");
            var gameObj = Instantiate(asset.LoadAsset<GameObject>("PhoneManager"));
            gameObj.GetComponent<RectTransform>().SetParent(UICanvasHelper.WindowsLayer, false);

            return gameObj.GetComponent<PhoneManager>().Initialize(asset);
        }

        private PhoneManager Initialize(LazyAssetBundle asset)
        {
            // Set first so that panels created afterwards can read the configs and bundle through
            // Instance.
            Instance = this;
            Asset = asset;

            var player = Player.Instance;

            PlayerName.text = player.Name;
            Phone.text = player.PlayerId.ToString();

            RetureBt.onClick.AddListener(FrameStack.Backtrack);

            // The selected tab's image goes to full alpha and unselected tabs to half alpha;
            // duration 0 makes the change instant.
            PhoneTabBar.OnSelected = (item) =>
            {
                item.GetComponent<Image>().DOFade(1, 0);
            };
            PhoneTabBar.OnUnSelected = (item) =>
            {
                item.GetComponent<Image>().DOFade(0.5f, 0);
            };

            _headConfig = new LazyScriptCfg<HeadCfgs>();

            StrCfgs = new LazyScriptCfg<StringCfg>();
            PhoneCfg = new LazyScriptCfg<PhoneCfg>();
            NpcCfgs = new LazyScriptCfg<NpcCfgs>();
            ChatContentCfg = new LazyJsonCfg<ChatContentCfg>();
            return this;
        }

        protected override void OnRefresh(App app)
        {
            // Applies the phone config's fixed layer colour before the base refresh runs.
            UICanvasHelper.SetFixedLayerColor(PhoneCfg.Cont.FixedLayerColor);

            base.OnRefresh(app);

            // Each refresh returns the tab bar to its default selection.
            PhoneTabBar.RefreshDefault();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            Asset.Dispose();
            StrCfgs.Dispose();
            PhoneCfg.Dispose();
            NpcCfgs.Dispose();
            ChatContentCfg.Dispose();
            _headConfig.Dispose();

            Instance = null;
        }

        public override void OnPause()
        {
            MainPanel.SetActive(false);
        }

        public override void OnResume()
        {
            MainPanel.SetActive(true);
        }

        public Sprite GetHeadSprite(int headId)
        {
            // The head id indexes the head config directly; OnThePhonePanel passes 0 for callers
            // that are not contacts.
            return _headConfig.Cont[headId].HeadIcon;
        }

        public void ShowPhoneNumber(string playerId)
        {
            // Passes the id through to DialPanel unchanged.
            DialPanel.ShowPhoneNumber(playerId);
        }
    }
}
