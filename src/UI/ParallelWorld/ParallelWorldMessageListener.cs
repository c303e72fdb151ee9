/*
 * Window for the parallel world app, driving two timed features: a sign-in cube and drift bottle
 * matching. OnRefresh fetches the player's parallel world state, then derives each feature's state
 * from config cooldowns, stored timestamps and one server time sample. Cooldowns run as one-second
 * coroutines that change the state when they reach zero. SignState's setter redraws the cube and
 * the home page star effect, while the drift bottle state goes straight into the matching button.
 * The window publishes itself as the static Instance that DriftBottlePanel uses, owns its configs
 * and bundle, and reruns OnRefresh when Dispatch receives a refresh notice.
 */
using System.Collections;
using System.Threading.Tasks;
using Config.Manager;
using Config.Script;
using Config.Untils;
using UI.Common;
using UI.Widgets;
using Extensions;
using UI.HomePages;
using Logics.Players;
using Logics.Gates;
using UnityEngine;
using UnityEngine.UI;
using NetMsg;
using Logics;
using Logics.Auxiliary.Audios;

namespace UI.ParallelWorld
{
    public class ParallelWorldMessageListener : Window, IMessageListener
    {
        /// <summary>
        /// NoTimes when no sign-ins remain, InCoolDown while the countdown runs, and CanSign once
        /// it has elapsed.
        /// </summary>
        private enum SignStateType
        {
            NoTimes,
            InCoolDown,
            CanSign,
        }

        private enum DriftBottleState
        {
            NoTimes,
            InCoolDonw,
            HasTimes,
        }
        
        public DriftBottlePanel DriftBottlePanel;
        public Button CubeButton;
        public Button MatchingButton;
        public Button RetureButton;
        public GameObject HintObj;
        public GameObject SignTimerObj;
        private Text _matchingTimerText;
        private GameObject _mathchTimerBg;
        private Text _signTimerText;
        /// <summary>
        /// Lazily loaded configs, exposed so DriftBottlePanel can read themes and strings; both are
        /// disposed in OnDestroy.
        /// </summary>
        public LazyScriptCfg<ParallelWorldCfg> ParallelWorldCfg { get; private set;}
        public LazyScriptCfg<StringCfg> StrCfgs {get;private set;}
        private LazyAssetBundle _uiAsset;
        /// <summary>
        /// Assigned in Initialize and cleared in OnDestroy, so it is null while no window exists.
        /// </summary>
        public static ParallelWorldMessageListener Instance;
        private SignStateType _signState;
        private SignStateType SignState
        {
            get { return _signState; }
            set
            {
                _signState = value;
                RefreshSignUiState();
            }
        }
        private Logics.Players.App _appInfo;
        /// <summary>
        /// One cached one-second wait, shared by both countdown coroutines.
        /// </summary>
        private WaitForSeconds _waitOneSecond;

        public static Window Creator()
        {
            var asset = new LazyAssetBundle("ui","parallelworld");
            var go = Object.Instantiate(asset.LoadAsset<GameObject>("ParallelWorldMessageListener"), UICanvasHelper.WindowsLayer, false);
            go.GetComponent<RectTransform>().SetAsLastSibling();
            var window = go.GetComponent<ParallelWorldMessageListener>();
            window.Initialize(asset);
            return window;
        }
        
        private void Initialize(LazyAssetBundle asset)
        {
            Instance = this;
            _uiAsset = asset;
            _waitOneSecond = new WaitForSeconds(1);
            ParallelWorldCfg = new LazyScriptCfg<ParallelWorldCfg>();
            StrCfgs = new LazyScriptCfg<StringCfg>();
            // The matching button's first child is the timer background, and its first child holds
            // the countdown text; the sign timer text is likewise the first child of SignTimerObj.
            _mathchTimerBg = MatchingButton.transform.GetChild(0).gameObject;
            _matchingTimerText = _mathchTimerBg.GetChildComponent<Text>(0);
            _signTimerText = SignTimerObj.GetChildComponent<Text>(0);
            MatchingButton.onClick.AddListener(OnGetDriftBottleAsync);
            CubeButton.onClick.AddListener(OnSignClick);
            RetureButton.onClick.AddListener(FrameStack.Backtrack);
        }

        protected override async void OnRefresh(App app)
        {
            base.OnRefresh(app);
            // The app is stored so Dispatch can refresh again and GetChangeThemeTime can read its
            // level.
            _appInfo = app;
            var parallelWorld = await Player.Instance.ParallelWorld.GetParallelWorldAsync();
            var cfg = ParallelWorldCfg.Cont;
            var now = Gate.ServerTime;
            RefreshSignState(parallelWorld,cfg,now);
            RefreshDriftBottleState(parallelWorld,cfg,now);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _uiAsset.Dispose();
            ParallelWorldCfg.Dispose();
            StrCfgs.Dispose();
            Instance = null;
        }

        public override void OnPause()
        {
            // Pausing hides the home page star effect; resuming or enabling shows it again only in
            // the CanSign state.
            ShowEffect(false);
            WindowManager.HomePage.GetEffect(HomePage.EffectType.Star).SetActive(false);
        }

        public override void OnResume()
        {
            ShowEffect(SignState == SignStateType.CanSign);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            ShowEffect(false);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            ShowEffect(SignState == SignStateType.CanSign);
        }

        private async void ShowHintMessageBox()
        {
            HintObj.SetActive(true);
            // The hint stays visible only while await 1 is pending, then hides itself.
            await 1;
            HintObj.SetActive(false);
        }

        private void RefreshSignState(Logics.Players.ParallelWorld parallelWorld,ParallelWorldCfg cfg, int now)
        {
            // Zero or negative remaining sign-ins ends here, without any countdown.
            if(parallelWorld.SignInTimes <=0)
            {
                SignState = SignStateType.NoTimes;
                return;
            }
            // Seconds left are the cooldown length plus the last sign timestamp minus now. For
            // example, 3600 + 1000 − 4000 gives 600, a ten-minute countdown. A result of 0 or less
            // means signing is open now.
            var lastTime = cfg.SignCoolDownTime + parallelWorld.SignInCoolTime - now;
            if (lastTime <= 0)
            {
                SignState = SignStateType.CanSign;
            }
            else
            {
                StartSignTimer(lastTime);
            }
        }

        private void StartSignTimer(int time)
        {
            // InCoolDown shows SignTimerObj, but the text is first written one second later.
            SignState = SignStateType.InCoolDown;

            IEnumerator CoroutineFunc()
            {
                while(true)
                {
                    yield return _waitOneSecond;
                    // The captured parameter counts down in place: 600 becomes 599, shown as "09 :
                    // 59". At zero the state switches to CanSign and the coroutine ends.
                    time--;
                    if (time <= 0)
                    {
                        SignState = SignStateType.CanSign;
                        yield break;
                    }
                    _signTimerText.text =$"{time/60:D2} : {time %60:D2}";
                }
            }
            StartCoroutine(CoroutineFunc());
        }
        
        private void RefreshSignUiState()
        {
            var canSign = SignState == SignStateType.CanSign;
            ShowEffect(canSign);
            SignTimerObj.SetActive(SignState == SignStateType.InCoolDown);
            // The sprite is loaded from the window's own bundle by name on every state change.
            CubeButton.image.sprite = _uiAsset.LoadAsset<Sprite>(canSign ? "p_cube_open": "p_cube_close");
        }
        private void ShowEffect(bool show)
        {
             WindowManager.HomePage.GetEffect(HomePage.EffectType.Star).SetActive(show);
        }

        public void RefreshDriftBottleState(Logics.Players.ParallelWorld parallelWorld)
        {
            RefreshDriftBottleState(parallelWorld, ParallelWorldCfg.Cont, Gate.ServerTime);
        }
        private void RefreshDriftBottleState(Logics.Players.ParallelWorld parallelWorld,ParallelWorldCfg cfg, int now)
        {
             // A cool time stamp of zero is treated as no bottles available, and the matching
             // button is disabled.
             if(parallelWorld.DriftBottleCoolTime == 0)
            {
                RefreshDriftBottleUiState(DriftBottleState.NoTimes);
                return;
            }
            // Same formula as sign-in, using MatchingCoolDownTime. Once it has elapsed, the
            // remaining bottle count chooses between enabled and disabled.
            var lastTime = cfg.MatchingCoolDownTime + parallelWorld.DriftBottleCoolTime - now;
            if (lastTime <= 0)
            {
                RefreshDriftBottleUiState(parallelWorld.DriftBottleLeftTimes <= 0 ? DriftBottleState.NoTimes : DriftBottleState.HasTimes);
            }
            else
            {
               StartMatchTimer(lastTime);
            }
        }

        private void StartMatchTimer(int time)
        {
            RefreshDriftBottleUiState(DriftBottleState.InCoolDonw);

            IEnumerator CoroutineFunc()
            {
                while(true)
                {
                    yield return _waitOneSecond;
                    time--;
                    if (time <= 0)
                    {
                        RefreshDriftBottleUiState(DriftBottleState.HasTimes);
                        yield break;
                    }
                    // Same minutes-and-seconds format as the sign timer, e.g. 75 shows "01 : 15".
                    _matchingTimerText.text = $"{time/60:D2} : {time %60:D2}";
                }
            }
            StartCoroutine(CoroutineFunc());
        }

        private void RefreshDriftBottleUiState(DriftBottleState state)
        {
            // Only HasTimes enables the button and turns it white. Other states gray it out, and
            // the timer background shows only during the cooldown.
            var hasTimes = state == DriftBottleState.HasTimes;
            if (hasTimes)
            {
                MatchingButton.enabled = true;
                MatchingButton.image.color = Color.white;
                _mathchTimerBg.SetActive(false);
            }
            else
            {
                MatchingButton.enabled = false;
                MatchingButton.image.color = Color.gray;
                _mathchTimerBg.SetActive(state == DriftBottleState.InCoolDonw);
            }
        }

        private void OnSignClick()
        {
            var state = SignState;
            if (state == SignStateType.CanSign)
            {
                var parallel = Player.Instance.ParallelWorld;
                parallel.SignInReq();
                // The sign state is recomputed from the player's values after the request, then
                // the writing panel opens with a random theme.
                RefreshSignState(parallel, ParallelWorldCfg.Cont, Gate.ServerTime);
                DriftBottlePanel.Show(ParallelWorldCfg.Cont);
            }
            else
            {
                // Any state other than CanSign only flashes the hint.
                ShowHintMessageBox();
            }
        }

        private void LookAdvertisingClick()
        {
        }

        public async void OnGetDriftBottleAsync()
        {
            var parallel = Player.Instance.ParallelWorld;
            var info = await parallel.GetDriftBottleAsync();
            // A PlayerId of 0 means no bottle was received.
            if (info.PlayerId == 0)
            {
                await MessageBox.ShowCommon(StrCfgs.Cont.NoBottle);
            }
            else
            {
                 DriftBottlePanel.Show(info,ParallelWorldCfg.Cont);
            }

            // The matching state is recomputed in both outcomes, from the player's values after
            // the fetch.
            RefreshDriftBottleState(parallel, ParallelWorldCfg.Cont, Gate.ServerTime);   
        }

        public int GetChangeThemeTime()
        {
            // Needs OnRefresh to have run first, because the level comes from the app it stored.
            return ParallelWorldCfg.Cont.GetChangeThemeTime(_appInfo.Level);
        }

        public async Task SendDriftBottle(int theme,string content)
        {
            var parallel = Player.Instance.ParallelWorld;
            // Awaited, so the matching state is recomputed only after the send completes.
            await parallel.SendDriftBottleAsync(theme,content);
            RefreshDriftBottleState(parallel, ParallelWorldCfg.Cont, Gate.ServerTime);   
        }

        #region IMessageListener Support
        /// <summary>
        /// Tells the message system to route parallel world messages to this listener.
        /// </summary>
        public MsgSetEnum MsgSetEnum { get { return MsgSetEnum.ParallelWorld; } }
        public void Dispatch(MsgSetEnum _, uint messageTag, NetWorkMsg.IUnPackable iUnPackable)
        {
            var tableMsg = (ParallelWorldEnum)messageTag;
            // Only the refresh notice is handled: it reruns OnRefresh with the last stored app,
            // and other tags are ignored.
            if(tableMsg ==ParallelWorldEnum.NoticeParallelWorldRefreshP)
            {
                OnRefresh(_appInfo);
            }
        }
        #endregion
    }
}
