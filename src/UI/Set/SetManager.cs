/*
 * Builds and drives the settings window. Creator instantiates the prefab from the "set" bundle
 * under the windows layer and hands it the bundle, and Awake registers Instance, wires the avatar,
 * return and quit buttons, and creates the configs. Every enable refreshes the shown profile from
 * the player. The head config serves both a small icon and a portrait per head id, for the head
 * items and the picker page.
 */
using UnityEngine.UI;
using Config.Manager;
using Config.Script;
using Config.Untils;
using Extensions;
using Logics.Gates;
using Logics.Players;
using UI.Common;
using UI.Widgets;
using UnityEngine;
using LoadScene = UI.LoadScene;
namespace UI.Set
{
    /// <summary>
    /// Settings window showing name, ID and avatar; it is reached through the static Instance.
    /// </summary>
    public class SetManager : Window
    {
        public SetHeadPage HeadPage;
        public Button RetureBt;
        public Button QuitBt;
        public InputField NameInput;
        public Text IDText;
        public Image SetHead;

        public static SetManager Instance;

        public LazyAssetBundle UiAsset { get; private set; }

        private const int _siblingIndex = 2;

        private LazyScriptCfg<HeadCfgs> _headConfig;
        public LazyScriptCfg<StringCfg> StrCfgs;

        public static Window Creator()
        {
            var asset = new LazyAssetBundle("ui", "set");
            // If the prefab is active, Awake runs inside Instantiate, so Instance and the
            // listeners exist before UiAsset is assigned below.
            var go = UnityEngine.Object.Instantiate(asset.LoadAsset<GameObject>("SetManager"));
            go.GetComponent<RectTransform>().SetParent(UICanvasHelper.WindowsLayer, false);

            var setManager = go.GetComponent<SetManager>();
            setManager.UiAsset = asset;

            return setManager;
        }

        protected override void Awake()
        {
            base.Awake();
            Instance = this;
            SetHead.GetComponent<Button>().AddListener(HeadPage.Display);
            RetureBt.onClick.AddListener(FrameStack.Backtrack);
            QuitBt.onClick.AddListener(OnQuitClick);
            StrCfgs = new LazyScriptCfg<StringCfg>();
            _headConfig = new LazyScriptCfg<HeadCfgs>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Refresh();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            UiAsset.Dispose();
            _headConfig.Dispose();
            StrCfgs.Dispose();

            Instance = null;
        }

        private void OnQuitClick()
        {
            Gate.DoUnLogin();
            LoadScene.Load(LoadScene.Login);
        }

        public void Refresh()
        {
            var player = Player.Instance;
            // Uses the portrait, not the small head icon, for the avatar on this window.
            SetHead.sprite = GetPortraitSprite(Player.Instance.Head);
            NameInput.text = player.Name;
            IDText.text = player.PlayerId.ToString();
        }

        public Sprite GetHeadSprite(int headId)
        {
            return _headConfig.Cont[headId].HeadIcon;
        }

        public Sprite GetPortraitSprite(int headId)
        {
            return _headConfig.Cont[headId].Portrait;
        }
    }
}
