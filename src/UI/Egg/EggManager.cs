/*
 * Runs the egg window: it lists the player's eggs as pooled EggItem cards and handles their
 * identify, analyse, hatch and sell actions. Creator instantiates the window from the egg bundle
 * and stores that bundle, which the item factory and the tip box later load prefabs from. Awake
 * sets the static Instance that every EggItem uses to reach configs and sprites. OnRefresh fetches
 * eggs, records the app level used for egg and dragon limits, and gives each egg a pooled item;
 * OnDisable returns the items to the pool. Click handlers check costs or limits locally, show a
 * short tip beside the button on failure, and otherwise send the request and update or free the
 * item.
 */
using System;
using Auxiliary.Algorithm;
using Config.Manager;
using Config.Script;
using Config.Untils;
using Extensions;
using Logics.Players;
using UI.Common;
using UI.Install;
using UI.Widgets;
using System.Threading.Tasks;
using Auxiliary.Utils;
using Logics.Auxiliary.TimeUtils;
using NetMsg;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Egg
{
    public class EggManager : Window
    {

        /// <summary>
        /// Size of each sell-dialog button; the background size below also supplies the dialog's
        /// text width.
        /// </summary>
        private readonly Vector2 _messageButton = new Vector2(160,80);
        private Vector2 _messageBackground = new Vector2(1080,450);

        /// <summary>
        /// 出现鉴定消息的显示时间
        /// </summary>
        const float _identifyMsgShowTime = 1f;
        private LazyAssetBundle _commonAssetBundle;
        private LazyAssetBundle _dragonShareAsset;
        private LazyScriptCfg<DragonShareCfg> _dragonShareCfg;

        private LazyScriptCfg<EggCfgs> _eggCfg;
        private LazyScriptCfg<HatchCfg> _hatchCfg;
        private LazyAssetBundle _eggIconAsset;
        /// <summary>
        /// Pool of EggItem cards, created on demand by CreatEggItem.
        /// </summary>
        private FreeUsedList<EggItem> _freeList;
        private LazyAssetBundle _hatchAsset;
        private LazyAssetBundle _appIconAsset;


        private IdentifyMessageBox _identifyMessageBox;
        private LazyAssetBundle _uiAsset;

        public AnalysisAnimation AnalysisAnimation;
        public Text EggCountText;
        public Transform EggScrollGrid;
        public Button RetureButton;

        public LazyScriptCfg<MoneyCfg> MoneyCfg { get; private set; }
        public static EggManager Instance { get; private set; }
        public LazyScriptCfg<StringCfg> StrCfgs { get; private set; }

        [SerializeField] private Transform _noItemDisplay;
        private Text _noItemText;

        /// <summary>
        /// 获得或创建IdentifyMessageBox
        /// </summary>
        private IdentifyMessageBox IdentifyMessageBox
        {
            get
            {
                if (_identifyMessageBox == null)
                {
                    // The tip box is created once on first use and then reused; ShowMessage
                    // reparents it to whichever button it points at.
                    var prefab= _uiAsset.LoadAsset<GameObject>("IdentifyMessageBox");
                    _identifyMessageBox = Instantiate(prefab).GetComponent<IdentifyMessageBox>();
                }

                return _identifyMessageBox;
            }
        }

        public static Window Creator()
        {
            var egg = new LazyAssetBundle("ui", "egg");
            var go = Instantiate(egg.LoadAsset<GameObject>("EggManager"));
            (go.GetComponent<RectTransform>()).SetParent(UICanvasHelper.WindowsLayer, false);
            var windows= go.GetComponent<EggManager>();
            // Creator创建的数据和Awake中有耦合要保证在Creator设值之后立刻调用Awake
            windows._uiAsset = egg;
            return windows;
        }

        private EggItem CreatEggItem()
        {
            var eggItem = Instantiate(_uiAsset.LoadAsset<GameObject>("EggItem").transform).GetComponent<EggItem>();
            // Initialize runs before the pool hands the item out, because Display depends on the
            // widgets it wires.
            eggItem.Initialize();
            return eggItem;
        }

        /// <summary>
        /// 请求鉴定蛋
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private async Task IdentifyEgg(EggItem item, int needGold)
        {
            var hatch = Player.Instance.Hatch;
            // The request is awaited first; local hatch data is updated and the animation played
            // only on success, and an Other result leaves the item unchanged with no tip.
            var identifyResult = await hatch.IdentifyEggAsync(item.EggInfo.EggId);
            switch (identifyResult.Result)
            {
                    case IdentifyResult.Succ:
                    hatch.IdentifyEgg(item.EggInfo.EggId,identifyResult, needGold);
                    item.PlayIdentifyFrameAnimation();
                    break;
                    case IdentifyResult.NeedMoreGold:
                    ShowIdentifyMessage(item.IdentifyBt.transform, StrCfgs.Cont.BTMoneyLess);
                    break;
                    case IdentifyResult.Other:

                    break;
            }


        }

        /// <summary>
        /// 请求分析蛋
        /// </summary>
        /// <param name="item"></param>
        /// <param name="needDiamond"></param>
        /// <returns></returns>
        private async Task AnalyzeEgg(EggItem item, int needDiamond)
        {
            var hatch = Player.Instance.Hatch;
            var analyzeResult = await hatch.AnalyzeEggAsync(item.EggInfo.EggId);
            switch (analyzeResult.Result)
            {
                case AnalyzeResult.Succ:
                    // Only a successful reply plays the analysis animation and records the egg as
                    // analysed with its diamond cost; a shortfall shows a tip, and any other
                    // result does nothing.
                    AnalysisAnimation.DisPlay(item);
                    hatch.Analyzed(item.EggInfo.EggId, needDiamond);
                    break;
                case AnalyzeResult.NeedMoreDiamon:
                    ShowIdentifyMessage(item.IdentifyBt.transform, StrCfgs.Cont.DiamondInsufficient);
                    break;
            }
        }

        /// <summary>
        /// 显示鉴定消息
        /// </summary>
        /// <param name="parent">父物体</param>
        /// <param name="des">显示的内容</param>
        private void ShowIdentifyMessage(Transform parent, string des)
        {
            IdentifyMessageBox.ShowMessage(parent, des, _identifyMsgShowTime);
        }

        private async Task RefreshEggCount()
        {
            var hatch = Player.Instance.Hatch;
            var eggDict = await hatch.GetEggsAsync();
            // Relies on _appLevel, which OnRefresh sets before awaiting this call. Example: 3 eggs
            // with a level limit of 10 fill the EggCount format with 3 and 10.
            var maxEggValue = _eggCfg.Cont.GetSystemLevelLimit(_appLevel);
            EggCountText.text = string.Format(StrCfgs.Cont.EggCount, eggDict.Count, maxEggValue);
        }

        protected override void Awake()
        {
            base.Awake();
            // Instance must be set before any EggItem is created, because each item reads
            // EggManager.Instance in Initialize.
            Instance = this;
            _freeList = new FreeUsedList<EggItem>(CreatEggItem);
            _dragonShareCfg=new LazyScriptCfg<DragonShareCfg>();
            StrCfgs = new LazyScriptCfg<StringCfg>();
            _eggCfg = new LazyScriptCfg<EggCfgs>();
            _hatchCfg = new LazyScriptCfg<HatchCfg>();
            _dragonShareAsset = new LazyAssetBundle("ui", "dragonshare");
            MoneyCfg = new LazyScriptCfg<MoneyCfg>();
            _eggIconAsset = new LazyAssetBundle("ui", "eggicon");
            _hatchAsset=new LazyAssetBundle("ui", "hatching");
            _commonAssetBundle = new LazyAssetBundle("ui", "common");
            _appIconAsset = new LazyAssetBundle("ui", "appicon");
            _noItemText = _noItemDisplay.GetChild(0).GetComponent<Text>();
            _noItemText.text = StrCfgs.Cont.NoEggTips;
            RetureButton.onClick.AddListener(FrameStack.Backtrack);
        }

        protected override async void OnRefresh(App app)
        {
            var hatch = Player.Instance.Hatch;
            var eggDict = await hatch.GetEggsAsync();
            // The level is stored before RefreshEggCount, and click handlers read it later for the
            // dragon limit.
            _appLevel = app.Level;
            await RefreshEggCount();
            // The empty-list hint is toggled here, and with no eggs the method stops before
            // allocating any items.
            _noItemDisplay.gameObject.SetActive(eggDict.Count == 0);
            if (eggDict.Count <= 0) return;
            foreach (var eggInfo in eggDict.Values)
            {
                // Each egg takes an item from the pool, fills it, and attaches it to the scroll
                // grid before it is shown.
                var item = _freeList.Alloc();
                item.Display(eggInfo);
                item.transform.SetParent(EggScrollGrid, false);
                item.gameObject.SetActive(true);
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // The items go back to the pool when the window closes, so the next OnRefresh rebuilds
            // the list from fresh data.
            _freeList.Recycle();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _dragonShareCfg.Dispose();
            _dragonShareAsset.Dispose();
            StrCfgs.Dispose();
            _eggCfg.Dispose();
            _hatchCfg.Dispose();
            _uiAsset.Dispose();
            MoneyCfg.Dispose();
            _eggIconAsset.Dispose();
            _appIconAsset.Dispose();
            _hatchAsset.Dispose();
            _commonAssetBundle.Dispose();
            _freeList.Dispose();
            // The tip box exists only if a tip was ever shown.
            if (_identifyMessageBox != null)
            {
                Destroy(_identifyMessageBox);
            }
            Instance = null;
        }

        /// <summary>
        /// 点击孵化按钮
        /// </summary>
        /// <param name="item"></param>
        public async void OnHatchClick(EggItem item)
        {
            var player = Player.Instance;
            var dragonCount = player.AppSets.GetAppNumByType(AppType.Hatch);
            var breedCount = player.AppSets.GetAppNumByType(AppType.Breed);
            // Hatched and bred dragons together are counted against the per-level limit: with a
            // limit of 5, 3 hatched plus 2 bred blocks hatching and shows a tip on the hatch
            // button.
            if (dragonCount + breedCount >= _eggCfg.Cont.DragonNumLimit[_appLevel])
            {
                ShowIdentifyMessage(item.HatchBt.transform,StrCfgs.Cont.InstallCeiling);
                return;
            }
            // The window is left before the install panel opens; the item is then freed and the
            // egg count refreshed.
            FrameStack.Backtrack();
            var egg = item.EggInfo;
            var eggCfg = GetEggConfig((int)egg.CfgId);
            InstallPanel.Instance.ShowAsync(_appIconAsset.LoadAsset<Sprite>(eggCfg.AppIcon), StrCfgs.Cont.Installing, 14, new ulong[]{egg.EggId, egg.CfgId });

            player.Hatch.HatchEggReq(egg.EggId, _hatchCfg.Cont.SlotOpenTime);
            _freeList.Free(item);
            await RefreshEggCount();
        }


        /// <summary>
        /// 点击出售按钮
        /// </summary>
        /// <param name="item"></param>
        public async void OnSellClick(EggItem item)
        {
            var msgbox = MessageBox.Instance;
            var cfg = _eggCfg.Cont[(int)item.EggInfo.CfgId];
            var text = string.Format(StrCfgs.Cont.GetGold, cfg.SellGold);
            msgbox.SetText(text, _messageBackground.x);
            // The message box is shared, so its style, picture, background and buttons are set up
            // only when the last user was not this sell dialog; the text is reset every time
            // because the price differs per egg.
            if (msgbox.Tag != "SellEgg")
            {
                msgbox.SetStyle(MessageBoxStyle.Picture | MessageBoxStyle.Text | MessageBoxStyle.Ok | MessageBoxStyle.Cancel);
                var back = _commonAssetBundle.LoadAsset<Sprite>("notifiction");
                var bar = _commonAssetBundle.LoadAsset<Sprite>("b_bttn_con");
                var picture = MoneyCfg.Cont.Gold;
                msgbox.SetPicture(picture ,picture.rect.size);
                msgbox.SetBackground(back, _messageBackground);
                msgbox.SetButton(bar, _messageButton, Color.white, StrCfgs.Cont.Ok,StrCfgs.Cont.Cancel);
                msgbox.Tag = "SellEgg";
            }

            var result = await msgbox.Show(0);
            // Only an explicit Cancel aborts; any other result sends the sell request, frees the
            // card and refreshes the count.
            if (MessageBoxButton.Cancel == result)
            {
                return;
            }
            Player.Instance.Hatch.SellEggReq(item.EggInfo.EggId, cfg.SellGold);
            _freeList.Free(item);
            await RefreshEggCount();
        }
        /// <summary>
        /// 点击鉴定按钮
        /// </summary>
        /// <param name="item"></param>
        public async void OnIdentifyClick(EggItem item)
        {
            var player = Player.Instance;
            var dragon = player.Hatch;

            var eggCfg = GetEggConfig((int)item.EggInfo.CfgId);
            // One button serves two actions chosen by the item's state; in the None state that
            // button is hidden and nothing happens here. Costs are checked against the local
            // balance before any request, and the server can still reply with a shortfall.
            switch (item.Type)
            {
                case EggStateType.Identify:
                    if (player.Gold < eggCfg.IdentifyGold)
                    {
                        ShowIdentifyMessage(item.IdentifyBt.transform, StrCfgs.Cont.BTMoneyLess);
                    }
                    else
                    {
                        await IdentifyEgg(item, eggCfg.IdentifyGold);
                    }
                    break;
                case EggStateType.Analysis:
                    if (player.Diamond < eggCfg.AnalyzeDiamond)
                    {
                        ShowIdentifyMessage(item.IdentifyBt.transform, StrCfgs.Cont.DiamondInsufficient);
                    }
                    else
                    {
                        await AnalyzeEgg(item, eggCfg.AnalyzeDiamond);
                    }
                    break;
            }
        }

        public Sprite GetEggSprite(string iconName)
        {
            return _eggIconAsset.LoadAsset<Sprite>(iconName);
        }

        public Sprite GetHatchSprite(string iconName)
        {
            return _hatchAsset.LoadAsset<Sprite>(iconName);
        }

        public Sprite GetPropertySprite(EggType eggType)
        {
            // The egg type enum value indexes the shared config's property sprite-name list.
            string sName = _dragonShareCfg.Cont.Propertys[(int)eggType];
            return _dragonShareAsset.LoadAsset<Sprite>(sName);
        }

        public Sprite SearchDnaIcon(EggType eggType)
        {
            // Uses the text-property list, so DNA slots get different sprites from the property
            // icon for the same type; EggItem passes Undefined for slots that are not yet
            // revealed.
            string sName = _dragonShareCfg.Cont.TextPropertys[(int) eggType];
            return _dragonShareAsset.LoadAsset<Sprite>(sName);
        }

        public EggCfg GetEggConfig(int cfgId)
        {
            return _eggCfg.Cont[cfgId];
        }


        /// <summary>
        /// Level of the app passed to the last OnRefresh; it stays zero until then.
        /// </summary>
        private int _appLevel;
    }
}
