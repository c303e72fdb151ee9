/*
 * Runs the egg hatching window. Creator loads the prefab and Initialize sets up lazy configs and
 * asset bundles and wires the buttons. OnRefresh then fetches the egg's info and Refresh draws its
 * icon, background, growth, slots and countdown. When the hatch time has passed, the egg takes a
 * configured number of smash clicks, each one playing animations. The next click plays a boom
 * effect and, after _eggBoomTime, sends the smash request. The server's NewDragonP message then
 * closes the window and opens the install panel for the new dragon. The static Instance is how
 * slot items reach this window.
 */
using System.Collections;
using DG.Tweening;
using Logics;
using Logics.Players;
using NetMsg;
using UI.Common;
using UI.Install;
using UI.Widgets;
using UnityEngine;
using UnityEngine.UI;
using Auxiliary.Attribute;
using Config.Manager;
using Config.Script;
using Config.Untils;
using Logics.Auxiliary;
using Logics.Auxiliary.TimeUtils;
using Logics.Gates;
using NetWorkMsg;
using UI.HomePages;


namespace UI.Hatch
{
    public class HatchManager : Window, IMessageListener
    {
        /// <summary>
        /// Set in Initialize and cleared in OnDestroy; slot items reach the window and its config
        /// helpers through it, so it is null whenever no hatch window exists.
        /// </summary>
        public static HatchManager Instance { get; private set; }

        public NetMsg.HatchEggInfo EggInfo { get; private set; }

        public DOTweenAnimation ArrowsAnim;

        public ClickAnimation ClickAnimation;

        public Image EggBackgroundImg;

        public Button EggButton;

        public HatchEggPanel EggPanel;

        public Image GrowthProgressBarImg;

        public Text GrowthValueText;

        private Image _eggIcon;

        public Image PathImg;

        public Transform PropertyValueParent;

        public Button RetureBt;

        public Image ShadeImg;

        public HatchSlotItem[] SlotItems;

        public Button SpeedBt;

        public Text TimerText;

        /// <summary>
        /// Smash clicks left before a click opens the egg; OpenSmashState fills it from the growth
        /// value.
        /// </summary>
        private int _canSmashTimes;

        [SerializeField] private FrameAnimation _pitchAnim;

        [SerializeField] private Image _growupImage;

        [SerializeField] private float _pretime;

        [SerializeField] private float _staytime;

        [SerializeField] private float _nexttime;

        /// <summary>
        /// Seconds the boom effect plays before the smash request is sent and the effect is hidden.
        /// </summary>
        [SerializeField, FieldName("砸蛋特效时长")] 
        private float _eggBoomTime;

        private RectTransform _bgRectTransform;

        private LazyAssetBundle _hatchAsset;

        private Auxiliary.Algorithm.FreeUsedList<PropertyValueItem> _freeList;

        private LazyAssetBundle _dragonShareAsset;

        private LazyScriptCfg<DragonShareCfg> _dragonShareCfg;

        private Tweener _heartTween;

        /// <summary>
        /// Loads the window prefab from its bundle and places it under the windows layer. It then
        /// hands the bundle to Initialize, which keeps it and releases it in OnDestroy.
        /// </summary>
        public static Window Creator()
        {
            LazyAssetBundle rootAsset = new LazyAssetBundle("ui","hatching");

            var gameObject = Instantiate(rootAsset.LoadAsset<GameObject>("HatchManager"));
            gameObject.GetComponent<RectTransform>().SetParent(UICanvasHelper.WindowsLayer, false);
            HatchManager createWindow = gameObject.GetComponent<HatchManager>();

            createWindow.Initialize(rootAsset);

            return createWindow;
        }

        private LazyAssetBundle _eggIconAsset;
        private LazyAssetBundle _appIconAsset;

        private LazyScriptCfg<EggCfgs> _eggCfg;

        public LazyScriptCfg<StringCfg> StrCfgs { get; private set; }

        public LazyScriptCfg<HatchCfg> HatchCfg { get; private set; }

        private LazyScriptCfg<DragonCfgs> _dragonCfg;

        private LazyScriptCfg<HatchCfg> _hatchCfg;

        private int _appId;

        private void Initialize(LazyAssetBundle asset)
        {
            Instance = this;
            _hatchAsset = asset;
            // Property value items come from a pool whose factory is CreatPropertyValueItem.
            _freeList = new Auxiliary.Algorithm.FreeUsedList<PropertyValueItem>(CreatPropertyValueItem);
            _dragonShareCfg = new LazyScriptCfg<DragonShareCfg>();
            _eggCfg = new LazyScriptCfg<EggCfgs>();
            StrCfgs = new LazyScriptCfg<StringCfg>();
            HatchCfg = new LazyScriptCfg<Config.Script.HatchCfg>();
            _dragonCfg = new LazyScriptCfg<DragonCfgs>();
            _hatchCfg = new LazyScriptCfg<Config.Script.HatchCfg>();

            _dragonShareAsset = new LazyAssetBundle("ui", "dragonshare");
            _eggIconAsset = new LazyAssetBundle("ui", "eggicon");
            _appIconAsset = new LazyAssetBundle("ui", "appicon");

            // An endless linear fill loop on the path image. SetAutoKill(false) keeps the tween
            // alive so OnRefresh can Play it and OnDisable can Pause it any number of times.
            _heartTween = PathImg.DOFillAmount(1.0f, _pathAnimTime).SetAutoKill(false).SetLoops(-1).SetEase(Ease.Linear);

            _eggIcon = EggButton.GetComponent<Image>();
            EggButton.onClick.AddListener(OnSmashEgg);

            SpeedBt.onClick.AddListener(OnSpeedClick);
            RetureBt.onClick.AddListener(FrameStack.Backtrack);
        }

        /// <summary>
        /// The egg stays unclickable until its info arrives and its hatch time has passed; the
        /// first app parameter selects which egg is requested.
        /// </summary>
        protected override async void OnRefresh(Logics.Players.App app)
        {
            _appId = app.AppId;
            _heartTween.Play();
            _eggIcon.raycastTarget = false;
            EggInfo = await Player.Instance.Hatch.GetHatchingEggAsync((uint)app.Params[0]);

            Refresh();
        }

        public override void OnPause()
        {
           
            
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            _heartTween.Pause();
            ShadeImg.gameObject.SetActive(false);
            ArrowsAnim.gameObject.SetActive(false);
            // EggInfo is null if the window is disabled before the first request returns, so the
            // check guards the loop.
            for (int i = 0; EggInfo != null && i < EggInfo.Slot.Count; i++)
            {
                SlotItems[i].StopSlotFlash();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _hatchAsset.Dispose();
            _dragonShareCfg.Dispose();
            _dragonShareAsset.Dispose();
            _eggIconAsset.Dispose();
            _appIconAsset.Dispose();
            _hatchCfg.Dispose();

            _eggCfg.Dispose();
            StrCfgs.Dispose();
            HatchCfg.Dispose();
            _dragonCfg.Dispose();

            Instance = null;
        }

        /// <summary>
        /// Slots present in the data fill the first SlotItems and the rest are hidden. For example,
        /// 3 data slots and 5 items refresh items 0 to 2 and hide 3 and 4, so Slot.Count must not
        /// exceed SlotItems.Length.
        /// </summary>
        private void Refresh()
        {
            var id = EggInfo.CfgId;
            var Config = GetEggCfg(id);
            _eggIcon.sprite = GetEggSprite(Config.Icon);
            EggBackgroundImg.sprite = GetEggBackground(Config.EggType);
            RefreshGrowthExp();
            int i = 0;
            for (; i < EggInfo.Slot.Count; i++)
            {
                SlotItems[i].Refresh(i, EggInfo);
            }

            for (; i < SlotItems.Length; i++)
            {
                SlotItems[i].RefreshOpenState(false);
            }

            RefreshTime();
        }

        private void RefreshGrowthExp()
        {
            // GrowthExp is shown as a percent and the bar tweens to it over one second, e.g. 45
            // gives "45%" and a fill of 0.45.
            GrowthValueText.text = string.Format("{0}%", EggInfo.GrowthExp);
            GrowthProgressBarImg.DOFillAmount(EggInfo.GrowthExp / 100.0F, 1.0F);
        }

        /// <summary>
        /// An egg already past its hatch time goes straight to the smash state; otherwise a
        /// coroutine updates the countdown every second until it is.
        /// </summary>
        private void RefreshTime()
        {
            TimerText.text = "000:00";
            // The same WaitForSeconds is reused by every pass of the coroutine's loop.
            WaitForSeconds wait = new WaitForSeconds(1);
            if (EggInfo.HatchTime <= Gate.ServerTime)
            {
                OpenSmashState();
            }
            else
            {
                StartCoroutine(TimeWork());
            }

            IEnumerator TimeWork()
            {
                while (true)
                {
                    // 计算剩余时间
                    long timeDifference = EggInfo.HatchTime - Gate.ServerTime;
                    if (timeDifference > 0)
                    {
                        // 将差值转换为分钟和秒
                        int minutes = (int)(timeDifference / 60);
                        int seconds = (int)(timeDifference % 60);
                        TimerText.text =
                            string.Format("{0:D3}:{1:D2}", minutes, seconds);
                    }
                    else
                    {
                        // 孵化时间已到，处理孵化成功的操作
                        TimerText.text = "000:00";
                        OpenSmashState();
                        yield break;
                    }

                    // 等待一秒钟再进行下一次计算
                    yield return wait;
                }
            }
        }


        /// <summary>
        /// Called after a sacrifice lands in a slot: redraws only that slot and the growth, then
        /// plays the grow-up banner, whose sprite depends on isneed.
        /// </summary>
        public void OnSacrificeRefresh(int slotIndex, bool isneed)
        {
            SlotItems[slotIndex].RefreshSlot(slotIndex, EggInfo);
            RefreshGrowthExp();
            StartGrowUpAnim(isneed);
        }

        private void OnSpeedClick()
        {
        }

        private void OnSmashEgg()
        {
            // Each smash left plays the click and pitch animations and hides the arrows for two
            // seconds. It also shows two property value items from the pool. E.g. with a smash
            // count of 3, the fourth click opens the egg.
            if (_canSmashTimes > 0)//砸蛋
            {
                ArrowsAnim.gameObject.SetActive(false);
                ArrowsAnim.DOPause();
                ClickAnimation.gameObject.SetActive(true);
                ClickAnimation.Play();
                StartPitchAnim();
                //几秒点击后箭头显示
                TimerWheel.AddUiTimer(2F, ArrowShow);
                var value = _freeList.Alloc();
                var value2 = _freeList.Alloc();
                value.Display(PropertyType.Attack, 1, 1);
                value2.Display(PropertyType.HP, 1, 2);
                _canSmashTimes--;
            }
            else//打开蛋
            {
                // Blocking clicks here means the boom effect and the smash request run only once.
                _eggIcon.raycastTarget = false;
                var effectObj = WindowManager.HomePage.GetEffect(HomePage.EffectType.EggBoom);
                effectObj.SetActive(true);
                TimerWheel.AddUiTimer(_eggBoomTime, () =>
                {
                    EffectStop(effectObj);
                });
            }
        }

        private void OpenSmashState()
        {
            // The config maps the growth value to how many smash clicks come before the opening
            // click.
            _canSmashTimes = HatchCfg.Cont.GetSmashCount((int)EggInfo.GrowthExp);
            _eggIcon.raycastTarget = true;
            ArrowsAnim.gameObject.SetActive(true);
            ArrowsAnim.DOPlay();
        }

        private void EffectStop(GameObject eff)
        {
            // Sent only after the boom effect has played for _eggBoomTime.
            Player.Instance.Hatch.SmashEggReq(EggInfo.EggId);
            eff.SetActive(false);
        }

        public NetMsg.MsgSetEnum MsgSetEnum => MsgSetEnum.Dragon;

        /// <summary>
        /// Only NewDragonP within the Dragon message set is handled; every other tag is ignored.
        /// </summary>
        public void Dispatch(NetMsg.MsgSetEnum a, uint messageTag, IUnPackable iUnPackable)
        {
            var tag = (DragonEnum)messageTag;
            switch (tag)
            {
                case DragonEnum.NewDragonP:
                    OnNewDragon((NewDragonP)iUnPackable);
                    break;
            }
        }

        /// <summary>
        /// The icon is found through the egg config's dragon id. The hatching app is removed from
        /// the home page before this window is left, and the install panel then shows the new
        /// dragon.
        /// </summary>
        private void OnNewDragon(NewDragonP msg)
        {
            var eggCfg = GetEggCfg(EggInfo.CfgId);
            var dragonCfg = GetDragonCfg(eggCfg.DragonId);

            var icon = _appIconAsset.LoadAsset<Sprite>(dragonCfg.AppIcon);

            WindowManager.HomePage.RemoveApp(_appId);
            FrameStack.Backtrack();
            InstallPanel.Instance.ShowAsync(icon, dragonCfg.Name, (uint)AppType.Breed, msg.Info.DragonId, msg.Info.CfgId);
        }

        private void ArrowShow()
        {
            ArrowsAnim.gameObject.SetActive(true);
            ArrowsAnim.DOPlay();
        }
        #region  PROPERTYPOS


        private PropertyValueItem CreatPropertyValueItem()
        {
            var obj = Instantiate(GetHatchAsset<GameObject>("PropertyValueItem"));
            obj.transform.SetParent(PropertyValueParent, false);
            var value = obj.transform.GetComponent<PropertyValueItem>();
            value.Initialize(_freeList, _dragonShareAsset, _dragonShareCfg);
            return value;
        }

        private void StartGrowUpAnim(bool isneed)
        {
            // isneed chooses between the two banner sprites.
            var sprite = GetHatchAsset<Sprite>(isneed ? "e_add10" : "e_add5");
            _growupImage.sprite = sprite;
            // The banner starts one sprite width to the left of its anchor.
            _growupImage.rectTransform.anchoredPosition = new Vector3(-_growupImage.sprite.rect.width, 0);
            _growupImage.gameObject.SetActive(true);

            // Slides to x = widthA / 2 - widthB / 2 over _pretime, e.g. a width of 1080 and a
            // sprite of 300 give 390; StayGrowUpAnim continues from there.
            float widthA = (GetComponent<RectTransform>()).rect.width;
            float widthB = sprite.rect.width;
            _growupImage.rectTransform.
                DOAnchorPosX(widthA / 2- widthB / 2, _pretime).
                OnComplete(StayGrowUpAnim);
        }

        private void StayGrowUpAnim()
        {
            // After _staytime the banner moves on to x equal to the window width over _nexttime,
            // and CompleteGrowUpAnim then resets it.
            float widthA = (GetComponent<RectTransform>()).rect.width;
            _growupImage.rectTransform.
               DOAnchorPosX(widthA, _nexttime).
               SetDelay(_staytime).
               OnComplete(CompleteGrowUpAnim);
        }

        private void CompleteGrowUpAnim()
        {
            // Returns the banner to its start position and hides it, ready for the next sacrifice.
            _growupImage.rectTransform.anchoredPosition = new Vector3(-_growupImage.sprite.rect.width, 0);
            _growupImage.gameObject.SetActive(false);
        }


        private void StartPitchAnim()
        {
            _pitchAnim.gameObject.SetActive(true);
            // The end callback hides the animation object after each play.
            _pitchAnim.onPlayEnd = OnEndPitchAnim;
            _pitchAnim.Play();
        }

        private void OnEndPitchAnim()
        {

            _pitchAnim.gameObject.SetActive(false);
        }
        #endregion
        public EggCfg GetEggCfg(uint id)
        {
            // The unsigned id indexes the egg config table directly as an int.
            return _eggCfg.Cont[(int)id];
        }

        public Sprite GetEggSprite(string icoName)
        {
            return _eggIconAsset.LoadAsset<Sprite>(icoName);
        }

        private Sprite GetEggBackground(EggType type)
        {
            // EggType's numeric value indexes the configured background names.
            var name = _hatchCfg.Cont.Backgrounds[(int)type];
            return GetHatchAsset<Sprite>(name);
        }

        private DragonCfg GetDragonCfg(int cfgId)
        {
            return _dragonCfg.Cont[cfgId];
        }

        public Sprite GetPropertySprite(EggType eggType)
        {
            // The shared dragon config lists one property sprite name per EggType value;
            // GetPropertyTextSprite does the same with the text variants.
            var name = _dragonShareCfg.Cont.Propertys[(int)eggType];
            return _dragonShareAsset.LoadAsset<Sprite>(name);
        }

        public Sprite GetPropertyTextSprite(EggType eggType)
        {
            var name = _dragonShareCfg.Cont.TextPropertys[(int)eggType];
            return _dragonShareAsset.LoadAsset<Sprite>(name);
        }

        public T GetHatchAsset<T>(string assetName) where T :UnityEngine.Object
        {
            return _hatchAsset.LoadAsset<T>(assetName);
        }
        /// <summary>
        /// Seconds for one fill of the looping path image.
        /// </summary>
        private const float _pathAnimTime = 4.5f;
        private const int _propertyInc = 1;
    }
}
