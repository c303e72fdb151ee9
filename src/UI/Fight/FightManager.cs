/*
 * Runs one fight screen. Initialize prepares configs, asset bundles, the AR or joystick controls
 * and the timer, and it must run before StartFight. StartFight builds the monster and then the
 * player dragon, because the player needs the monster and the click event chosen by the AR check.
 * StartFight then enters Wait, where a coroutine counts down the configured Countdown into
 * Running; Running flies both actors and counts down _fightTime into End. A death reaches GameEnd
 * through Dead, and running out of time reaches it through ChangeState(End) as a loss; once the
 * state is End, later GameEnd calls return early. Leaving goes through OnExitScene, which stops
 * the countdowns and frees the per-fight models.
 */
using System;
using Config.Untils;
using Logics.Players;
using UnityEngine;
using UI.Common;
using UnityEngine.UI;
using Config.Script;
using System.Collections.Generic;
using System.Collections;
using Logics;
using Logics.Fight;
using Auxiliary.Attribute;
using Auxiliary.Utils;
using AudioType = Logics.Auxiliary.Audios.AudioChannelType;
using DataBases;
using Logics.Auxiliary;
using NetMsg;
using Config;
using Config.Manager;
using UI.Widgets;
using DG.Tweening;

namespace UI.Fight
{
    /// <summary>
    /// Rewards for winning the current fight, built by InitializeMonster from the monster config
    /// and handed to the map in GameEnd when the player wins.
    /// </summary>
    public class FightReward
    {
        public int Gold;

        public int Exp;

        public MonsterExtraReward Extra;

        /// <summary>
        /// Adds i to the count of the chosen extra reward; InitializeMonster falls back to
        /// MonsterCfgs.NoneExtra rather than leaving Extra null.
        /// </summary>
        public void AddExtraRewardNumber(int i)
        {
            Extra.Number += i;
        }
    }

    /// <summary>
    /// cool down to start
    /// fight
    /// cool down to end
    /// </summary>
    public class FightManager : Frame
    {
        /// <summary>
        /// Length in seconds of the running phase, read from FightCfg in Initialize; ModifyCoolDown
        /// adds to it, but the Running countdown reads it only once, when that phase starts.
        /// </summary>
        private float _fightTime;

        /// <summary>
        /// Size of the exit dialog background; its x value also serves as the dialog's text width.
        /// </summary>
        private Vector2 _fightmessage = new Vector2(1056, 396);

        public PlayerActor PlayerFightActor { get; private set; }

        // attributes
        [SerializeField]
        [FieldLabel("UI面板")]
        private GameObject _panel;

        [SerializeField]
        [FieldName("时间文本")]
        private Text _fightTimer;

        [SerializeField]
        [FieldName("准星框")]
        private RectTransform _indicatorRange;

        /// <summary>
        /// Current phase; ChangeState sets it after starting each phase's action, and Dead sets it
        /// as well; GameEnd and OnBacktrack read it.
        /// </summary>
        private FightState _state;

        [SerializeField]
        [FieldName("新手引导面板")]
        private GameObject _tutorialPanel;

        // ui components
        [SerializeField]
        [FieldName("返回按钮")]
        private Button _returnButton;

        [SerializeField]
        [FieldName("准星")]
        private FightSnipe _snipe;

        [SerializeField]
        [FieldName("怪物血条")]
        private Image _monsterHpImg;

        [SerializeField]
        [FieldName("怪物血量")]
        private Text _monsterHpText;

        [SerializeField]
        [FieldName("怪物属性图标")]
        private Image _monsterAttrImg;

        [SerializeField]
        [FieldName("怪物名称")]
        private Text _monsterNameText;

        [SerializeField]
        [FieldName("怪物等级")]
        private Text _monsterLvlText;

        [SerializeField]
        [FieldName("怪物奖励图标")]
        private Image _monsterRwdImg;

        [SerializeField]
        [FieldName("血条")]
        private Image _hpImg;

        [SerializeField]
        [FieldName("血量文本")]
        private Text _hpText;

        [SerializeField]
        [FieldName("龙属性图标")]
        private Image _dragonAttrImg;

        [SerializeField]
        [FieldName("龙名称")]
        private Text _dragonNameText;

        [SerializeField]
        [FieldName("龙等级")]
        private Text _dragonLvlText;

        [SerializeField]
        [FieldName("屏幕点击按钮")]
        private Button _screenClick;

        [SerializeField]
        [FieldName("魔法栏容器")]
        private Transform _spGrid;

        [SerializeField]
        [FieldName("警告闪烁图片")]
        private Image _flashImage;

        [SerializeField]
        [FieldName("闪烁渐变时间")]
        private float _flashTime;

        [SerializeField]
        [FieldName("AR切换按钮")]
        private Toggle _arToogle;

        [SerializeField]
        [FieldName("AR切换按钮")]
        private Image _arSwitchImg;

        [SerializeField]
        [FieldName("AR状态")]
        private Image _arStateImg;

        [SerializeField]
        [FieldName("陀螺仪控制器")]
        private GyroController _gyroController;

        [SerializeField]
        [FieldName("虚拟摇杆")]
        private VirtualJoystick _virtualJoystick;

        private MonsterActor _monsterActor;

        [SerializeField]
        [FieldName("指示箭头")]
        private Indicator _indicator;

        /// <summary>
        /// Event that fires the player's attack: the screen button when AR is allowed, otherwise
        /// the joystick's click; chosen in CheckArSupport and handed to PlayerActor in
        /// InitializePlayer.
        /// </summary>
        private Button.ButtonClickedEvent _playerClickedEvent;

        /// <summary>
        /// Replaced for each fight by InitializeMonster and read by GameEnd on a win.
        /// </summary>
        [HideInInspector]
        public FightReward Reward;

        /// <summary>
        /// One cached one-second wait, reused by every StartCoolDown tick instead of allocating a
        /// new one each second.
        /// </summary>
        private WaitForSeconds _waitTime;

        public LazyScriptCfg<DragonCfgs> DragonCfgs;

        /// <summary>
        /// Bundle of fight models for shots and hit effects; it stays loaded from Initialize until
        /// OnDestroy.
        /// </summary>
        private AssetBundle _fightModAsset;

        private LazyScriptCfg<MonsterCfgs> _monsterCfgs;

        private LazyScriptCfg<DragonShareCfg> _dragonShareCfg;

        private LazyScriptCfg<EggCfgs> _eggCfg;

        private LazyAssetBundle _dragonShareAsset;

        private LazyAssetBundle _playerModelAsset;

        private LazyAssetBundle _monsterModelAsset;

        public LazyScriptCfg<FightCfg> FightCfg { get; private set; }

        public LazyScriptCfg<SkillCfgs> SkillCfgs { get; private set; }

        public LazyAssetBundle UiAsset { get; private set; }

        /// <summary>
        /// Lowest plugin OS version at which AR is offered; compared in CheckArSupport.
        /// </summary>
        private const int _minArOsVersion = 18;

        /// <summary>
        /// One-time setup; FightCfg.Cont is read here, so the timer shows the configured fight time
        /// before StartFight runs.
        /// </summary>
        public void Initialize()
        {
            _state = FightState.Init;
            UiAsset = new LazyAssetBundle("ui", "fight");
            _dragonShareAsset = new LazyAssetBundle("ui", "dragonshare");
            FightCfg = new LazyScriptCfg<FightCfg>();
            DragonCfgs = new LazyScriptCfg<DragonCfgs>();
            _monsterCfgs = new LazyScriptCfg<MonsterCfgs>();
            SkillCfgs = new LazyScriptCfg<SkillCfgs>();
            _dragonShareCfg = new LazyScriptCfg<DragonShareCfg>();
            _eggCfg = new LazyScriptCfg<EggCfgs>();
            // Loaded synchronously from a file path, unlike the lazily created bundles above.
            _fightModAsset = AssetBundle.LoadFromFile(Config.Json.Helper.GetAssetBundle("mod", "fight"));

            _waitTime = new WaitForSeconds(1);
            if (Player.Instance.GuideProcess == PlayerGuideFlag.FirstFight)
            {
                _tutorialPanel.SetActive(true);
            }

            // time
            _fightTime = FightCfg.Cont.FightTime;
            _fightTimer.text = string.Format("{0}", _fightTime);

            // ar switch
            CheckArSupport();

            _returnButton.onClick.AddListener(FrameStack.Backtrack);
            _arToogle.onValueChanged.AddListener(OnArSwitchChange);
        }

        /// <summary>
        /// The monster is built before the player because PlayerActor.Initialize takes
        /// _monsterActor, and the indicator needs both transforms; entering Wait starts the
        /// countdown coroutine.
        /// </summary>
        public void StartFight()
        {
            _panel.SetActive(true);
            InitializeMonster();
            InitializePlayer();
            _indicator.Refresh(_indicatorRange, PlayerFightActor.transform.position, _monsterActor.transform, _snipe, Camera.main);
            Player player = Player.Instance;
            player.Map.ClearFightCache();
            ChangeState(FightState.Wait);
        }

        /// <summary>
        /// Turns the attacked map target into the monster actor. The target id is also the key into
        /// MonsterCfgs, and the target is removed from the map when the fight starts.
        /// </summary>
        private void InitializeMonster()
        {
            Map map = Player.Instance.Map;
            int targetId = (int)map.AttackedId;
            TargetInfo target = map.Info.Targets.Find(e => { return e.Id == targetId; });
            map.RemoveTarget(target);
            MonsterCfg cfg = _monsterCfgs.Cont[targetId];

            // bgm
            Logic.Instance.AudioManager.Play(AudioType.Background, cfg.BackgroundMusic, true);

            MonsterExtraReward extra;
            
            // A roamed map gives no extra reward. Otherwise the extra whose type number equals the
            // target's reward number is used: a target reward of 2 selects the config entry whose
            // Type is 2, and no match falls back to NoneExtra.
            if (map.IsRoamed)
            {
                extra = MonsterCfgs.NoneExtra;
            }
            else
            {
                extra = Array.Find(cfg.Reward.Extra, e => (int)e.Type == (int)target.Reward);
                if (extra == null)
                {
                    extra = MonsterCfgs.NoneExtra;
                }
            }
            Reward = new FightReward()
            {
                Exp = cfg.Reward.Exp,
                Gold = cfg.Reward.Gold,
                Extra = extra,
            };

            // The bundle and the asset inside it share the config's Model name; the bundle is kept
            // so OnExitScene can dispose it.
            _monsterModelAsset = new LazyAssetBundle("mod", cfg.Model);
            GameObject monsterGo = Instantiate(_monsterModelAsset.LoadAsset<GameObject>(cfg.Model));
            _monsterActor = monsterGo.AddComponent<MonsterActor>();
            _monsterActor.Initialize(cfg, _monsterHpImg, _monsterHpText, _monsterAttrImg, _monsterNameText,
                _monsterLvlText, _monsterRwdImg, target);
        }

        /// <summary>
        /// Builds the dragon in the centre fighter slot of the map; _monsterActor and
        /// _playerClickedEvent must already be set.
        /// </summary>
        private void InitializePlayer()
        {
            Player player = Player.Instance;
            uint dragonId = player.Map.Info.Fighters[(int) FighterPos.Centre];
            Dragon dragon = player.Dragons.GetDragon(dragonId);
            DragonCfg cfg = DragonCfgs.Cont[dragon.CfgId];
            _playerModelAsset = new LazyAssetBundle("mod", cfg.Model);
            var go = Instantiate(_playerModelAsset.LoadAsset<GameObject>(cfg.Model));
            PlayerFightActor = go.AddComponent<PlayerActor>();
            PlayerFightActor.Initialize(dragon, cfg, _hpImg, _hpText, _dragonAttrImg, _dragonNameText, _dragonLvlText, 
                _playerClickedEvent, _spGrid, _monsterActor, _indicatorRange, _snipe);
        }

        /// <summary>
        /// Releases what Initialize created; the per-fight model bundles are released in
        /// OnExitScene instead. Unload(true) also unloads the objects already loaded from the fight
        /// model bundle.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            UiAsset.Dispose();
            SkillCfgs.Dispose();
            DragonCfgs.Dispose();
            _monsterCfgs.Dispose();
            FightCfg.Dispose();
            DragonCfgs.Dispose();
            _fightModAsset.Unload(true);
            _dragonShareCfg.Dispose();
            _eggCfg.Dispose();
            _dragonShareAsset.Dispose();
        }

        /// <summary>
        /// After the end, back goes straight to the map; in any other phase the player must first
        /// confirm in the exit dialog.
        /// </summary>
        public override void OnBacktrack()
        {
            switch (_state)
            {
                case FightState.End:
                    ReturnToMapPlugin();
                    break;
                default:
                    ShowExitMessageBox();
                    break;
            }
        }

        /// <summary>
        /// The argument passes straight to GameEnd as isPlayerWin, so PlayerActor's Dead(false) is
        /// a loss. End is set after GameEnd so that the running countdown's later ChangeState(End)
        /// returns early instead of ending the fight twice.
        /// </summary>
        public void Dead(bool isDragon)
        {
            GameEnd(isDragon);
            _state = FightState.End;
        }

        /// <summary>
        /// Adds inc seconds, shortening the fight when inc is negative. It only takes effect if
        /// called before Running starts, since the end time is fixed at that point.
        /// </summary>
        public void ModifyCoolDown(int inc)
        {
            _fightTime += inc;
        }

        /// <summary>
        /// Swaps both AR sprites, opens or closes AR through Loader and saves the choice, so every
        /// call overwrites the stored state, including the call from CheckArSupport.
        /// </summary>
        private void OnArSwitchChange(bool isOn)
        {
            Sprite t, c;
            if (isOn)
            {
                t = FightCfg.Cont.ArOpenIcon;
                c = FightCfg.Cont.ArOpenTextImg;
                Loader.Instance.OpenAr();
            }
            else
            {
                t = FightCfg.Cont.ArCloseIcon;
                c = FightCfg.Cont.ArCloseTextImg;
                Loader.Instance.CloseAr();
            }
            _arSwitchImg.sprite = t;
            _arStateImg.sprite = c;
            DataBase.UpdateArSwitchState(isOn);
        }

        /// <summary>
        /// AR needs both a gyroscope and a plugin OS version of at least _minArOsVersion. Without
        /// it, the toggle is locked, the gyro controller is off and the virtual joystick is shown
        /// instead.
        /// </summary>
        private void CheckArSupport()
        {
            bool isAllowed = SystemInfo.supportsGyroscope;
            isAllowed &= Logic.Instance.Plugin.OsVersion >= _minArOsVersion;
            _arToogle.interactable = isAllowed;
            _gyroController.enabled = isAllowed;
            _virtualJoystick.gameObject.SetActive(!isAllowed);
            // A saved "on" is honoured only on supported devices; on other devices AR is switched
            // off and false is stored.
            bool isOn = isAllowed && DataBase.GetArSwitchState();
            OnArSwitchChange(isOn);
            // The attack source follows device support, not the toggle's current value.
            _playerClickedEvent = isAllowed ? _screenClick.onClick : _virtualJoystick.OnClick;
        }

        /// <summary>
        /// Starts the phase's action first and records the new state afterwards; for End, GameEnd
        /// therefore still sees the previous state.
        /// </summary>
        private void ChangeState(FightState state)
        {
            switch (state)
            {
                case FightState.Wait:
                    // Wait lasts FightCfg's Countdown seconds; for example, Countdown 3 at
                    // Time.time 10 gives an end time of 13.
                    StartCoroutine(StartCoolDown(FightState.Running, FightCfg.Cont.Countdown + Time.time));
                    break;
                case FightState.Running:
                    StartCoroutine(StartCoolDown(FightState.End, _fightTime + Time.time));
                    PlayerFightActor.ChangeActorState(ActorState.Fly);
                    _monsterActor.ChangeActorState(ActorState.Fly);
                    break;
                case FightState.End:
                    GameEnd(false);
                    break;
            }
            _state = state;
        }

        /// <summary>
        /// Shows the remaining seconds rounded to whole numbers once a second, and switches to
        /// toState on the first check at or after endTime. Because the checks are a second apart,
        /// the switch can come up to about a second after endTime.
        /// </summary>
        private IEnumerator StartCoolDown(FightState toState, float endTime)
        {
            while (true)
            {
                float t = endTime - Time.time;
                _fightTimer.text = Math.Round(t, 0).ToString();
                if (t <= 0)
                {
                    ChangeState(toState);
                    break;
                }
                else
                {
                    yield return _waitTime;
                }
            }
        }

        /// <summary>
        /// Being async void, this returns to its caller at the first await, so Dead sets End while
        /// the egg query is still pending, and exceptions thrown here reach no caller. The early
        /// return stops a second ending, such as a death after time-out, from replaying the result.
        /// </summary>
        private async void GameEnd(bool isPlayerWin)
        {
            if (_state == FightState.End)
            {
                return;
            }

            // game is over
            PlayerFightActor.ChangeActorState(ActorState.Idle);
            _monsterActor.ChangeActorState(ActorState.Idle);
            // deal with the result
            bool eggLimit = false;
            if (isPlayerWin)
            {
                PlayerFightActor.CheckEnd();

                Player player = Player.Instance;
                // simulate new player first fight, send the flag to server
                if (player.GuideProcess == PlayerGuideFlag.FirstFight)
                {
                    player.UpgragdeGuideReq();
                    Notifier.ClrNotice(AppType.Map);
                }
                Player.Instance.Map.GetReward(Reward);
                // if get an egg, check if at eggs' limit 
                if (Reward.Extra.Type == MonsterExtraRawardType.Egg)
                {
                    // eggLimit becomes true when the egg count already reaches the limit for the
                    // level of the app with config id 2; for example, 5 eggs against a limit of 5
                    // gives true. It is only passed to the result animation.
                    var eggs = await Player.Instance.Hatch.GetEggsAsync();
                    App app = Player.Instance.AppSets.GetAppByCfgId(2);
                    int limit = _eggCfg.Cont.GetSystemLevelLimit(app.Level);
                    eggLimit = eggs.Count >= limit;
                }
            }

            // result animation, timers
            FightResultAnimation.Play(this, isPlayerWin, eggLimit);
        }

        /// <summary>
        /// MessageBox is a shared instance, and its Tag marks that it is already dressed for the
        /// fight exit. The style, sprites and texts are set only when its Tag is not "Fight". Only
        /// Ok leaves the fight; any other result keeps it running.
        /// </summary>
        private async void ShowExitMessageBox()
        {
            MessageBox message = MessageBox.Instance;
            if (message.Tag != "Fight")
            {
                message.SetStyle(MessageBoxStyle.Text | MessageBoxStyle.Ok | MessageBoxStyle.Cancel);
                Sprite bkg = UiAsset.LoadAsset<Sprite>("exit_dialog");
                Sprite btn = UiAsset.LoadAsset<Sprite>("confirm_button");
                message.SetBackground(bkg, _fightmessage);
                message.SetText(FightCfg.Cont.ExitConfirm, _fightmessage.x);
                // The string config is loaded just long enough to read the button labels and is
                // disposed at the end of the block.
                using (var stringCfgs = new LazyScriptCfg<StringCfg>())
                {
                    message.SetButton(btn, btn.rect.size, Color.white, stringCfgs.Cont.Ok, stringCfgs.Cont.Cancel);
                }
                message.Tag = "Fight";
            }
            MessageBoxButton ret = await message.Show();
            if (ret == MessageBoxButton.Ok)
            {
                ReturnToMapPlugin();
            }
        }

        /// <summary>
        /// The attribute's enum number indexes DragonShareCfg.Propertys for a sprite name, which is
        /// then loaded from the dragonshare UI bundle.
        /// </summary>
        public Sprite GetDragonAttrIcon(DragonAttribute attribute)
        {
            return _dragonShareAsset.LoadAsset<Sprite>(_dragonShareCfg.Cont.Propertys[(int)attribute]);
        }

        /// <summary>
        /// 获取一个和宝箱相关的额外奖励图标
        /// </summary>
        /// <param name="rwdtype"></param>
        /// <returns></returns>
        public Sprite GetExtraRwdIcon(TargetReward rwdtype)
        {
            // The enum number of rwdtype indexes ExRewardIcon for a sprite name in the fight UI
            // bundle.
            return UiAsset.LoadAsset<Sprite>(FightCfg.Cont.ExRewardIcon[(int)rwdtype]);
        }

        /// <summary>
        /// 获取一个战斗相关的模型
        /// </summary>
        /// <param name="position"></param>
        /// <param name="modName"></param>
        /// <returns></returns>
        public GameObject GetFightModelObject(Vector3 position, string modName)
        {
            // A new instance of a fight-model asset at position with no rotation; the caller owns
            // it, as the projectiles do for their shots and effects.
            var go = Instantiate(_fightModAsset.LoadAsset<GameObject>(modName), position, Quaternion.identity);
            return go;
        }

        public void StartCautionAnim()
        {
            _flashImage.gameObject.SetActive(true);
            // Six yoyo loops fade the image up to full alpha and back down three times, each leg
            // taking _flashTime seconds, before it is hidden again.
            _flashImage.DOFade(1, _flashTime).SetLoops(6, DG.Tweening.LoopType.Yoyo).
                OnComplete(() => 
                {
                    _flashImage.gameObject.SetActive(false);
                });
        }

        /// <summary>
        /// Stops the countdown coroutines first so no phase change runs after leaving, then clears
        /// both actors, stops the music and frees the model bundles made in StartFight. The
        /// references are nulled, so StartFight must run again before the next fight.
        /// </summary>
        public void OnExitScene()
        {
            StopAllCoroutines();
            _panel.SetActive(false);
            _monsterActor.Clear();
            PlayerFightActor.Clear();
            Logic.Instance.AudioManager.Stop(AudioType.Background);
            _playerModelAsset.Dispose();
            _monsterModelAsset.Dispose();
            _monsterActor = null;
            PlayerFightActor = null;
            _playerModelAsset = null;
            _monsterModelAsset = null;
        }

        /// <summary>
        /// Tears down the fight, then opens the map through Loader.
        /// </summary>
        public void ReturnToMapPlugin()
        {
            OnExitScene();
            Loader.Instance.OpenMapPlugin();
        }

        /// <summary>
        /// Tears down the fight, then loads the main scene.
        /// </summary>
        public void ReturnToHomePage()
        {
            OnExitScene();
            LoadScene.Load(LoadScene.MainScene, false);
        }
    }
}
