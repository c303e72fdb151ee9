/*
 * Runs the phone-style home screen: it builds app pages from a saved layout or from config
 * defaults, and lets the user scroll between them. Logical page 0 is the home page and UI page n
 * is logical page n+1, with one flip mark per UI page. A long press enters OnDrag, which shows the
 * anchors. Drags forwarded from outside enter Slide, and the scroll then snaps to the nearest
 * page. A 30-second timer updates the clock and saves the layout only when it has been marked
 * dirty. It also starts guides, tutorials, contact checks and background music, and handles phone
 * call-in messages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataBases;
using DataBases.Defines;
using NetMsg;
using NetWorkMsg;
using Config.Manager;
using Config.Script;
using Config.Untils;
using DG.Tweening;
using Logics;
using Logics.Auxiliary;
using Logics.Auxiliary.Audios;
using Logics.Auxiliary.TimeUtils;
using Logics.Players;
using Newtonsoft.Json;
using Auxiliary.Attribute;
using Auxiliary.Utils;
using UI.Chats;
using UI.Common;
using UI.Duel;
using UI.NoviceTurial;
using UI.Phones;
using UI.Widgets;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace UI.HomePages
{
    public class HomePage : Window, IMessageListener
    {
        #region 初始化

        private LazyScriptCfg<AppCfgs> _appCfg;
        private LazyAssetBundle _appIconAsset;
        /// <summary>
        /// Zero-based UI page index; the matching logical page is _pages[_currPage + 1].
        /// </summary>
        private int _currPage;
        private LazyScriptCfg<DragonCfgs> _dragonCfgs;
        private LazyScriptCfg<EggCfgs> _eggCfgs;
        [SerializeField, FieldName("背景")] private Image _homePageBg;
        /// <summary>
        /// Realtime timestamp of the last allowed page turn, used to throttle page turns to one per
        /// 0.5 seconds.
        /// </summary>
        private float _lastDragPageTime;
        /// <summary>
        /// Logical pages: index 0 is the home page, the scene pages from InitAppPages follow, then
        /// any undocked pages created at runtime.
        /// </summary>
        private List<AppPage> _pages;
        /// <summary>
        /// Long-press coroutine; non-null while a press is being timed, so a second pointer-down
        /// cannot start another.
        /// </summary>
        private Coroutine _pressTimer;
        public LazyAssetBundle UIAsset { get; private set; }
        public CameraPlaneController CameraPlane;
        /// <summary>
        /// Indexed by the EffectType ordinal, so the array order must match the enum: Star at 0,
        /// EggBoom at 1.
        /// </summary>
        public GameObject[] Effects;
        public GameObject FlipMarks;
        public Transform Grid;
        public MenuState State { get; private set; }

        public LazyScriptCfg<HomePageCfg> HomePageCfg;
        public LazyScriptCfg<StringCfg> StrCfgs { get; private set; }

        public AppPage[] InitAppPages;
        /// <summary>
        /// Set when the layout changes; WriteSaveInfo persists only while it is set and then clears
        /// it.
        /// </summary>
        private bool _isDirty;
        public Canvas ParentCanvas;
        public ScrollRect Scroll;
        public Text TimeText;



        /// <summary>
        /// Picks the guide action for the player's current guide step; any step not listed here
        /// does nothing.
        /// </summary>
        private void CheckGuide()
        {
            switch (Player.Instance.GuideProcess)
            {
                case PlayerGuideFlag.FirstCall:
                    NoviceTurialCallIn.Create()
                        .Display();
                    break;

                case PlayerGuideFlag.SecondCall:
                    NoviceTurialCallIn.Create()
                        .Display();
                    SetGuideEffect(PlayerGuideFlag.FirstFight, false);
                    break;
                case PlayerGuideFlag.FirstFight:
                    Notifier.SetNotice(AppType.Map, 0);
                    SetGuideEffect(PlayerGuideFlag.FirstFight, true);
                    break;

                case PlayerGuideFlag.ReqAddNpc:
                    SetGuideEffect(PlayerGuideFlag.ReqAddNpc, true);
                    break;
            }
        }

        /// <summary>
        ///     卡牌教学
        /// </summary>
        private async void CheckCardTutorialAsync()
        {
            // 0 means no tutorial is pending; 1 opens only the tutorial panel; a higher stage also
            // opens the card view at stage - 1, so stage 3 displays view 2.
            var stage = Player.Instance.Card.CompletedTutorial;
            if (stage == 0)
                return;

            await 0.5f;
            var duelManager = (DuelManager) WindowManager.Show(AppType.Duel);
            duelManager.TutorialPanel.Show();
            if (stage != 1)
                duelManager.ViewCardPanel.Display(stage - 1);
        }

        /// <summary>
        ///     检查联系人请求
        /// </summary>
        private async void CheckNotice()
        {
            // Awaits 0 before checking, so the check runs after that await rather than inline in
            // Awake.
            await 0;
            Player.Instance.Phone.CheckHasContactReq();
        }

        /// <summary>
        ///     开始播放曲目
        /// </summary>
        private async void CheckPlayMusic()
        {
            await 0;

            var str = DataBases.DataBase.GetLastPlayMusic();
            // An empty name is what PlayMusic(false) stores, so it means no music was playing last
            // time.
            if (str == string.Empty)
                return;

            PlayMusic(true, str);
        }

        #endregion

        #region 状态变更

        /// <summary>
        /// Transition rules: going to Normal from OnDrag hides the anchors; OnDrag is refused
        /// during Slide; Slide is refused during OnDrag. A refused change returns early and leaves
        /// State unchanged. Anchor changes apply to the home page and to the current page.
        /// </summary>
        public void ChangeState(MenuState state)
        {
            switch (state)
            {
                case MenuState.Normal:
                    if (State == MenuState.OnDrag)
                        DoLogicPageOp(_currPage, page => page.HideAnchor());
                    break;
                case MenuState.OnDrag:
                    if (State == MenuState.Slide)
                        return;

                    DoLogicPageOp(_currPage, page => page.ShowAnchor());
                    break;
                case MenuState.Slide:
                    if (State == MenuState.OnDrag)
                        return;

                    break;
            }
            State = state;
        }

        private void ClearPressTimer()
        {
            if (_pressTimer == null)
                return;

            StopCoroutine(_pressTimer);
            _pressTimer = null;
        }

        /// <summary>
        /// Re-registers itself on every run, so after the first call in Awake it repeats every 30
        /// seconds. Each run refreshes the clock text and flushes a dirty layout.
        /// </summary>
        private void Crond()
        {
            TimerWheel.AddUiTimer(30f, Crond, false);

            var now = DateTime.Now.ToString("HH:mm");
            TimeText.text = now;

            WriteSaveInfo();
        }


        /// <summary>
        ///     主界面背景
        /// </summary>
        /// <param name="sprite"></param>
        public void ChangeWallpaper(Sprite sprite)
        {
            _homePageBg.sprite = sprite;
        }

        /// <summary>
        ///     开始/停止播放背景音乐
        /// </summary>
        /// <param name="play"></param>
        /// <param name="musicName"></param>
        public void PlayMusic(bool play, string musicName = "")
        {
            // The track name is persisted in both branches, so CheckPlayMusic can resume the last
            // track on the next Awake.
            var mgr = Logic.Instance.AudioManager;
            if(play)
            {
                mgr.Play(AudioChannelType.Background, musicName, true);
                DataBase.UpdateLastPlayMusic(musicName);
            }
            else
            {
                mgr.Stop(AudioChannelType.Background);
                DataBase.UpdateLastPlayMusic(string.Empty);
            }
        }

        /// <summary>
        ///     设置背景音乐音量
        /// </summary>
        /// <param name="volume"></param>
        public void SetMusicVolume(float volume)
        {
            Logic.Instance.AudioManager.SetVolume(AudioChannelType.Background, volume);
        }

        /// <summary>
        ///     获取某个特效
        /// </summary>
        /// <param name="type">特效类型</param>
        /// <returns></returns>
        public GameObject GetEffect(EffectType type)
        {
            return Effects[(int) type];
        }

        /// <summary>
        /// The order matters. Configs must exist before any code reads HomePageCfg.Cont. _pages
        /// must be built, from the save or from defaults, before the flip marks are created and
        /// pages are switched. A layout with only the home page and one UI page gets an extra
        /// undocked page, so scrolling always has at least two UI pages.
        /// </summary>
        protected override async void Awake()
        {
            base.Awake();
            UIAsset = new LazyAssetBundle("ui", "HomePage");
            _appIconAsset = new LazyAssetBundle("ui", "appicon");
            _eggCfgs = new LazyScriptCfg<EggCfgs>();
            _dragonCfgs = new LazyScriptCfg<DragonCfgs>();
            State = MenuState.Normal;
            _isDirty = false;
            HomePageCfg = new LazyScriptCfg<Config.Script.HomePageCfg>();
            StrCfgs = new LazyScriptCfg<StringCfg>();
            _appCfg = new LazyScriptCfg<AppCfgs>();


            var saveInfo = DataBase.GetPageSaveInfo();
            if (saveInfo == null)
            {
                await GenerateFixedPage();
            }
            else
            {
                await ReadSaveInfo(saveInfo);
            }

            Crond();
            GenerateFlipMark();
            if (_pages.Count == 2)
            {
                await AddUndockedPageAsync();
            }

            // The page index is set after a yield, so the ScrollRect already contains every page
            // created above.
            InitSwitchPageAsync(0);
            CheckGuide();
            CheckCardTutorialAsync();
            CheckNotice();
            CheckPlayMusic();

            UICanvasHelper.SetFixedLayerColor(HomePageCfg.Cont.FixedLayerColor);
        }

        protected override void OnDestroy()
        {
            // Saves before the configs and asset bundles are disposed, because the page save data
            // is read from the page components.
            WriteSaveInfo();
            UIAsset.Dispose();
            HomePageCfg.Dispose();
            _appCfg.Dispose();
            _appIconAsset.Dispose();
            _dragonCfgs.Dispose();
            _eggCfgs.Dispose();
            StrCfgs.Dispose();
            base.OnDestroy();
        }

        #endregion

        #region 外部接口

        public override void OnBacktrack()
        {
        }

        public override void OnResume()
        {
            base.OnResume();
            UICanvasHelper.SetFixedLayerColor(HomePageCfg.Cont.FixedLayerColor);
        }

        /// <summary>
        ///     部分拖动事件从MainMenu里传进来了
        /// </summary>
        /// <returns></returns>
        public bool OnBeginSp(PointerEventData eventData)
        {
            // Forwarded drags only start from Normal. A long-press OnDrag or a running slide
            // rejects them, and false tells the caller the event was not consumed.
            if (State != MenuState.Normal)
                return false;
            Scroll.OnBeginDrag(eventData);
            State = MenuState.Slide;
            return true;
        }

        public bool OnDragSp(PointerEventData eventData)
        {
            if (State != MenuState.Slide)
                return false;
            Scroll.OnDrag(eventData);
            return true;
        }

        public bool OnEndDragSp(PointerEventData eventData)
        {
            if (State != MenuState.Slide)
                return false;
            Scroll.OnEndDrag(eventData);
            // Snaps to the page nearest the released scroll position, then returns to Normal.
            var next = GetSuitablePage(Scroll.horizontalNormalizedPosition);
            SwitchPage(next);
            State = MenuState.Normal;
            return true;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            //长按切换到拖拽状态
            //按住后开始计时，到达长按时间仍处于普通状态就切换成拖拽状态
            if (_pressTimer != null)
                return;
            _pressTimer = StartCoroutine(LongPressProc());
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            ClearPressTimer();
        }

        /// <summary>
        ///     长按计时
        /// </summary>
        private IEnumerator LongPressProc()
        {
            // When the wait ends, the press becomes OnDrag only if nothing else, such as a slide,
            // changed the state meanwhile. OnPointerUp stops this coroutine first if the press is
            // released early.
            var wait = new WaitForSeconds(HomePageCfg.Cont.LongPressTime);
            yield return wait;
            if (State == MenuState.Normal)
                ChangeState(MenuState.OnDrag);
            ClearPressTimer();
        }


        /// <summary>
        ///     生成固定页面
        /// </summary>
        private async Task GenerateFixedPage()
        {
            // Each scene page i takes its anchor count and app ids from AppPosInit[i] and is told
            // which apps the player owns. Every page except index 0 gets true as the last
            // argument.
            var set = Player.Instance.AppSets.GetApplicationIds();
            _pages = new List<AppPage>();
            var cfg = HomePageCfg.Cont;
            for (var i = 0; i < InitAppPages.Length; ++i)
            {
                var page = InitAppPages[i];
                var pos = cfg.AppPosInit[i];
                page.Initialize(pos.AnchorNumber, pos.AppIds, set, i != 0);
                _pages.Add(page);
            }

            // Places every owned app; any app that no page accepts gets a new undocked page. The
            // layout is marked dirty so the defaults are saved.
            await AnchoredNotShowApp(set);
            _isDirty = true;
        }

        private AppPage CreateUndockedPage()
        {
            // Instantiates the AppPage prefab under Grid with local coordinates kept, so the
            // layout group positions it.
            var obj = Object.Instantiate(UIAsset.LoadAsset<GameObject>("AppPage"), Grid, false);
            obj.SetActive(true);
            return obj.GetComponent<AppPage>();
        }

        private async Task<AppPage> AddUndockedPageAsync()
        {
            var page = CreateUndockedPage();

            // New pages start with UndockedPageNum anchors, and each one also gets its own flip
            // mark.
            page.Initialize(HomePageCfg.Cont.UndockedPageNum);
            _pages.Add(page);
            AddFlipMark();

            await 0;

            // Scrolls to the far end after a yield, once the new page exists in the ScrollRect
            // content.
            Scroll.horizontalNormalizedPosition = 1;
            return page;
        }

        private void WriteSaveInfo()
        {
            if (!_isDirty)
                return;
            // The layout is stored per player as a JSON jagged array, with one int array per
            // logical page taken from GetSaveInfo.
            var info = new PageSaveInfo {Id = Player.Instance.PlayerId};
            var pageInfo = new int[_pages.Count][];
            for (var i = 0; i < _pages.Count; ++i)
            {
                pageInfo[i] = _pages[i].GetSaveInfo();
            }

            info.Pages = JsonConvert.SerializeObject(pageInfo);
            DataBase.UpdatePageSaveInfo(info);
            _isDirty = false;
        }

        private async Task ReadSaveInfo(PageSaveInfo saveInfo)
        {
            var set = Player.Instance.AppSets.GetApplicationIds();
            // Each saved array sets both the anchor count, through its length, and the contents of
            // its page. The first entries fill the scene pages; entries from index 2 on become new
            // undocked pages.
            var pagesInfo = JsonConvert.DeserializeObject<int[][]>(saveInfo.Pages);
            _pages = new List<AppPage>(pagesInfo.Length);
            for (var i = 0; i < InitAppPages.Length; ++i)
            {
                var page = InitAppPages[i];
                var pos = pagesInfo[i];
                page.Initialize(pos.Length, pos, set, i != 0);
                _pages.Add(page);
            }

            for (var i = 2; i < pagesInfo.Length; ++i)
            {
                var page = CreateUndockedPage();
                var pos = pagesInfo[i];
                page.Initialize(pos.Length, pos, set, true);
                _pages.Add(page);
            }

            // Owned apps are placed again, so apps missing from the saved layout still get an
            // anchor.
            await AnchoredNotShowApp(set);
        }

        private async Task AnchoredNotShowApp(HashSet<int> apps)
        {
            foreach (var i in apps)
                await InstallNewApp(i, false);
        }

        /// <summary>
        /// Lets other components request a save; it happens on the next Crond tick or on destroy.
        /// </summary>
        public void MarkDirty()
        {
            _isDirty = true;
        }

        #endregion

        #region 翻页

        private void GenerateFlipMark()
        {
            var asset = UIAsset.LoadAsset<GameObject>("AppPageFlip");
            // Creates _pages.Count - 1 marks, one per UI page. For example, 3 logical pages give 2
            // marks; the home page gets none.
            for (var i = _pages.Count - 1; 0 < i; --i)
            {
                Object.Instantiate(asset, FlipMarks.transform, false);
            }
        }

        private void AddFlipMark()
        {
            Object.Instantiate(UIAsset.LoadAsset<GameObject>("AppPageFlip")).transform.SetParent(FlipMarks.transform,
                false);
        }

        /// <summary>
        ///     获取最合适的页
        /// </summary>
        private int GetSuitablePage(float value)
        {
            // With only the home page and one UI page there is nothing to scroll to, so the result
            // is always 0.
            if (_pages.Count == 2)
            {
                return 0;
            }

            // maxIndex is the number of UI pages and p is the normalized position of the current
            // page. The scroll must move at least a quarter of a page gap to turn the page. With 4
            // logical pages the gap is 0.5 and off is 0.125. From page 0, a value of 0.125 or more
            // gives page 1, and smaller values stay on page 0.
            var maxIndex = _pages.Count - 1;
            var off = 1f / (maxIndex - 1) / 4;
            var p = _currPage / (float) (maxIndex - 1);

            if (value >= p + off)
            {
                return Mathf.Min(maxIndex - 1, _currPage + 1);
            }

            if (value <= p - off)
            {
                return Mathf.Max(0, _currPage - 1);
            }

            return _currPage;
        }

        /// <summary>
        ///     初始化页
        /// </summary>
        /// <param name="page"></param>
        private async void InitSwitchPageAsync(int page)
        {
            await 0;

            Scroll.horizontalNormalizedPosition = CalcPagePos(page);
            // A zero-duration fade puts the starting page's mark at full alpha straight away.
            FlipMarks.transform.GetChild(page).GetComponent<Image>().DOFade(1, 0);
            _currPage = page;
        }

        /// <summary>
        ///     切换页面
        /// </summary>
        /// <param name="page"></param>
        private void SwitchPage(int page)
        {
            // Always animates, even to the same page, so a partial drag snaps back. The mark and
            // anchor updates below run only on a real change.
            Scroll.DOHorizontalNormalizedPos(CalcPagePos(page), 0.5f);
            if (page == _currPage)
                return;
            // The old mark is dimmed to half alpha and the new one is shown fully. In OnDrag, the
            // anchors move with the page.
            FlipMarks.transform.GetChild(_currPage).GetComponent<Image>().DOFade(0.5f, 0);
            FlipMarks.transform.GetChild(page).GetComponent<Image>().DOFade(1, 0f);

            if (State == MenuState.OnDrag)
            {
                DoLogicPageOp(_currPage, logicPage => logicPage.HideAnchor());
                DoLogicPageOp(page, logicPage => logicPage.ShowAnchor());
            }

            _currPage = page;
        }

        /// <summary>
        /// Maps a UI page index to a normalized scroll position spread over Count - 2 gaps. With 4
        /// logical pages, pages 0, 1 and 2 map to 0, 0.5 and 1.
        /// </summary>
        private float CalcPagePos(int index)
        {
            if (_pages.Count == 2)
                return 0;
            var total = _pages.Count - 2;
            var p = index / (float) total;
            return p;
        }

        /// <summary>
        /// 检查是否可翻页
        /// </summary>
        /// <returns></returns>
        private bool CheckDragPageInterval()
        {
            var now = Time.realtimeSinceStartup;
            // A refused call leaves the timestamp unchanged, so only successful turns restart the
            // 0.5-second window.
            if (now < _lastDragPageTime + 0.5)
                return false;
            _lastDragPageTime = now;
            return true;
        }

        /// <summary>
        ///     前进
        /// </summary>
        /// <returns></returns>
        public async Task<bool> DragToNextPageAsync(bool forceNew = false)
        {
            if (!CheckDragPageInterval())
                return false;
            var maxIndex = _pages.Count - 1;
            // On the last UI page, a new page is created only when forceNew is set and the UI page
            // count is below MaxPageNumber. For example, with a maximum of 5, 6 logical pages give
            // maxIndex 5, so the request is refused.
            if (_currPage >= maxIndex - 1)
            {
                if (!forceNew || maxIndex >= HomePageCfg.Cont.MaxPageNumber)
                    return false;
                await AddUndockedPageAsync();
            }

            SwitchPage(_currPage + 1);
            return true;
        }

        /// <summary>
        ///     后退
        /// </summary>
        /// <returns></returns>
        public bool DragToPrevPage()
        {
            if (!CheckDragPageInterval())
                return false;
            if(_currPage == 0)
                return false;
            SwitchPage(_currPage - 1);
            return true;
        }

        public void LockSlide(bool locked)
        {
            // A true argument disables the ScrollRect, which locks sliding.
            Scroll.enabled = !locked;
        }


        private void DoLogicPageOp(int uiPageNumber, Action<AppPage> op)
        {
            // 第0个逻辑页为主页，第 uiPageNumber+1个逻辑页为指定页
            op(_pages[0]);
            // For example, with _currPage 1 the op runs on _pages[0] and _pages[2].
            op(_pages[uiPageNumber + 1]);
        }

        #endregion

        #region APP操作

        public async Task InstallNewApp(int id, bool backToMain = true)
        {
            // Any stops at the first page that accepts the app. A new undocked page is added only
            // when no page accepts it, and only that path marks the layout dirty.
            if (_pages.Any(t => t.InstallNewApp(id)))
                return;
            var page = await AddUndockedPageAsync();
            page.InstallNewApp(id);
            _isDirty = true;
        }

        public void RemoveApp(int appId)
        {
            // The removal request is sent only when some page actually held the app, and the
            // search stops at the first such page.
            if (_pages.Any(t => t.RemoveApp(appId)))
            {
                Player.Instance.AppSets.RemoveAppReq(appId);
            }
        }

        /// <summary>
        ///     设置右上角提示
        /// </summary>
        /// <param name="cfgId"></param>
        /// <param name="set"></param>
        public void SetNotice(int cfgId, bool set = true)
        {
            for (int i = 0; i < _pages.Count; i++)
            {
                // Stops at the first page that reports it handled the notice.
                if (_pages[i].SetNotice(cfgId, set))
                {
                    return;
                }
            }
        }

        /// <summary>
        /// 设置引导效果
        /// </summary>
        public void SetGuideEffect(PlayerGuideFlag flag, bool isshow)
        {
            // Only FirstFight, which maps to Map, and ReqAddNpc, which maps to Chat, have a guide
            // target. Other flags return without changes.
            var type = AppType.Invalid;
            switch (flag)
            {
                case PlayerGuideFlag.FirstFight:
                    type = AppType.Map;
                    break;

                case PlayerGuideFlag.ReqAddNpc:
                    type = AppType.Chat;
                    break;
            }

            if (type == AppType.Invalid)
                return;

            PageBox box = null;
            // Uses the first page that holds a box for the app. If no page has one, box stays null
            // and nothing is shown.
            foreach(var page in _pages)
            {
                box = page.GetAppPageBox((int)type);
                if (box != null)
                    break;
            }

            box?.ShowGuideNotice(isshow);

        }

        #endregion

        #region 处理系统消息
        public MsgSetEnum MsgSetEnum => MsgSetEnum.Phone;

        /// <summary>
        /// 处理系统消息
        /// </summary>
        /// <param name="messageTag">消息块</param>
        /// <param name="iUnPackable"></param>
        public void Dispatch(MsgSetEnum a, uint messageTag, IUnPackable iUnPackable)
        {
            // The tag is read as a phone message. Only a call notice is handled, and its payload
            // is cast to NoticeCallP for the call-in summary.
            var cTag = (PhoneEnum) messageTag;
            switch (cTag)
            {
                case PhoneEnum.NoticeCallP:
                    PhoneCallInPanel.CallIn(((NoticeCallP)iUnPackable).Summary);
                    break;
            }
        }
        #endregion

        #region 回调用函数

        /// <summary>
        ///     App图标
        /// </summary>
        /// <param name="cfgId"></param>
        /// <returns></returns>
        public AppCfg GetAppCfg(int cfgId)
        {
            // The config getters look up the loaded tables by config id.
            return _appCfg.Cont[cfgId];
        }

        public Sprite GetAppSprite(string icon)
        {
            return _appIconAsset.LoadAsset<Sprite>(icon);
        }

        /// <summary>
        ///     蛋
        /// </summary>
        /// <param name="cfgId"></param>
        /// <returns></returns>
        public EggCfg GetEggCfg(int cfgId)
        {
            return _eggCfgs.Cont[cfgId];
        }

        /// <summary>
        ///     龙
        /// </summary>
        /// <param name="cfgId"></param>
        /// <returns></returns>
        public DragonCfg GetDragonCfg(int cfgId)
        {
            return _dragonCfgs.Cont[cfgId];
        }

        #endregion

        #region 枚举

        /// <summary>
        /// Normal is idle; OnDrag is the long-press mode that shows page anchors; Slide is an
        /// active page scroll.
        /// </summary>
        public enum MenuState
        {
            Normal,
            OnDrag,
            Slide
        }

        public enum EffectType
        {
            /// <summary>
            ///     拖拽闪星
            /// </summary>
            Star,

            /// <summary>
            ///     爆炸
            /// </summary>
            EggBoom
        }

        #endregion
    }
}
