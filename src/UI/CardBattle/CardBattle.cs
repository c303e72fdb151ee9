/*
 * Drives the card-battle screen. Dispatch queues each card action as its tag plus message. Update
 * hands them one at a time to PlayAction, which routes each to a Fighter, a board slot or a
 * crystal and waits for any awaited animation before the next one starts. For a real match, Start
 * queues the stored EnterBattleMsg as the opening action. When TutorialQuestId is nonzero, the
 * queue is bypassed: a scripted list of step delegates, advanced by ExecuteTutorial, drives the
 * same fighters and cards locally. The component also owns the lazily loaded configs and asset
 * bundles used by cards and panels, a per-name pool of effect objects and the turn timer bar, and
 * it resets its statics in OnDestroy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Auxiliary;
using Auxiliary.Algorithm;
using Auxiliary.Attribute;
using Config.Manager;
using Config.Script;
using Config.Untils;
using DG.Tweening;
using Extensions;
using Logics;
using Logics.Gates;
using Logics.Players;
using NatCamU.Core;
using NetMsg;
using UI.Widgets;
using UnityEngine;
using UnityEngine.UI;
using NatCamU.Core.Utilities;
using Object = UnityEngine.Object;

namespace UI.CardBattle
{
    /// <summary>
    /// Implements IMessageListener so received card-action messages reach Dispatch. Instance is set
    /// in Awake, so cards and panels can reach configs, assets and fighters without holding
    /// references.
    /// </summary>
    public class CardBattle : Window, IMessageListener
    {
        [SerializeField]
        [FieldName("返回按钮")]
        private Button _returnButton;
        [SerializeField]
        [FieldName("结束回合按钮")]
        private Button _endTurnButton;
        [SerializeField]
        [FieldName("回合时间进度条")]
        private Image _turnTimerImage;
        [SerializeField]
        [FieldName("对战动画")]
        private ComeOnAnim _comeOnAnim;
        [SerializeField]
        [FieldName("投币动画")]
        private CoinAnimation _coinAnim;
        [SerializeField]
        [FieldName("回合切换动画")]
        private RoundSwitchAnim _roundSwitchAnim;
        [SerializeField]
        [FieldName("消息提示界面")]
        private MessagePanel _messagePanel;
        [SerializeField]
        [FieldName("战斗结束界面")]
        private BattleOverPanel _battleOverPanel;
        [SerializeField]
        [FieldName("技能选择取消按钮")]
        private Button _castingCancelBtn;
        [SerializeField]
        [FieldName("提示文本")]
        private Text _hintText;
        [SerializeField]
        [FieldName("认输图片")]
        private Image _surrenderHint;
        [SerializeField]
        [FieldName("技能选择目标界面")]
        public SkillSelectTargetPanel SelectTargetPanel;
        [FieldName("卡牌替换界面")]
        public SelectCardPanel SelectCardPanel;
        [FieldName("敌方放卡展示界面")]
        public PlayCardPanelEnemy PlayCardPanelEnemy;
        [FieldName("玩家放牌界面")]
        public PlayCardPanelPlayer PlayCardPanelPlayer;
        [FieldName("SpecialPanel")]
        public RectTransform _specialPanel;
        /// <summary>
        /// The layer a moving card is parented to, above the board slots.
        /// </summary>
        public RectTransform BattleField => _specialPanel;
        [FieldName("检视卡牌界面")]
        public ViewCardPanel ViewCardPanel;
        /// <summary>
        /// GetFighter(FighterType) indexes this array by (int)type, so the scene order must match
        /// the enum values; GetFighter(bool) and IsOffensiver also map sides onto indexes 0 and 1.
        /// </summary>
        [FieldName("对战玩家(不要改fighter次序)")]
        public Fighter[] Fighters;

        /// <summary>
        /// Stored before this window starts; Start queues it as the first action of a non-tutorial
        /// match, and OnDestroy clears it.
        /// </summary>
        public static NetWorkMsg.IUnPackable EnterBattleMsg;
        /// <summary>
        /// Selects TutorialCfgs[TutorialQuestId - 1] in InitTutoData; OnDestroy resets it to 0.
        /// </summary>
        public static int TutorialQuestId; //0-不是新手任务 1-一阶新手任务 2-二阶新手任务
        /// <summary>
        /// Assigned in Awake and cleared in OnDestroy, so it is null outside a battle window's
        /// lifetime.
        /// </summary>
        public static CardBattle Instance { get; private set; }
        public FreeUsedList<HandCard> CardHandsList;//在手卡牌
        /// <summary>
        /// Pool of board card views; its factory instantiates the BoardCard prefab from the battle
        /// bundle.
        /// </summary>
        public FreeUsedList<BoardCard> CardBoadList;
        /// <summary>
        /// True when the local player's id equals the message's Offensive id; GetFighter(bool) and
        /// IsOffensiver derive array indexes from it.
        /// </summary>
        private bool _isOffensive;
        /// <summary>
        /// Kept so a new turn or an auto fight can stop the previous countdown before another
        /// starts.
        /// </summary>
        private Coroutine _timer;
        private Tweener _timerFlashTwer;
        /// <summary>
        /// Pending (tag, message) pairs filled by Dispatch and Start and drained one per PlayAction
        /// call in arrival order.
        /// </summary>
        private Queue<(CardActionEnum, NetWorkMsg.IUnPackable)> _actionQueue;
        /// <summary>
        /// Set while PlayAction is handling an action, so Update does not start the next one until
        /// the current handler's awaited work ends.
        /// </summary>
        private bool _isPlayAction;
        /// <summary>
        /// Side whose turn began last; OnEnterTurnMsg and OnAutoFightMsg read it to pick the acting
        /// fighter.
        /// </summary>
        public bool IsOffensiverTurn { get; private set; }
        public int TurnEndTimeStamp { get; private set; }
        /// <summary>
        /// With fighter rounds 3 and 2, this returns 3.
        /// </summary>
        public int Round { get { return Mathf.Max(Fighters[0].Round, Fighters[1].Round); } }//获取当前回合数
        /// <summary>
        /// Each config loads on first Cont access and is disposed in OnDestroy.
        /// </summary>
        public LazyScriptCfg<StringCfg> StrCfg;
        public LazyScriptCfg<CardBattleCfg> CardBatCfg;
        public LazyScriptCfg<CardCfgs> CardCfgs;
        public LazyScriptCfg<NumberCfg> NumberCfg;
        public LazyScriptCfg<DragonShareCfg> DragonShareCfg;
        public LazyScriptCfg<CardSkillCfgs> CardSkillCfgs;
        /// <summary>
        /// Bundles are opened on demand by the Get*Asset helpers and disposed in OnDestroy.
        /// </summary>
        private LazyAssetBundle _numberAssets;
        private LazyAssetBundle _dragonShareAsset;
        private LazyAssetBundle _uiAsset;
        private LazyAssetBundle _boardIconAsset;
        private LazyAssetBundle _cardbkgAsset;
        private LazyAssetBundle _tutoAsset;
        private LazyScriptCfg<HeadCfgs> _headCfg;

        /// <summary>
        /// Pooled effect objects keyed by prefab name without the (Clone) suffix; RecycleEffect
        /// keeps at most _effectCacheMax per key.
        /// </summary>
        private Dictionary<string, Stack<GameObject>> _effectCaches;
        private const int _effectCacheMax = 5;

        private Tweener _hintTweener;

        /// <summary>
        /// Creates every lazy config, bundle, pool and the action queue before Start or Update can
        /// touch them. It also blocks backtracking until the opening animations finish.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            Instance = this;
            CardHandsList = new FreeUsedList<HandCard>(CreateCardHandsItem);
            CardBoadList = new FreeUsedList<BoardCard>(CreateCardBoardItem);
            StrCfg = new LazyScriptCfg<StringCfg>();
            CardBatCfg = new LazyScriptCfg<CardBattleCfg>();
            CardCfgs = new LazyScriptCfg<CardCfgs>();
            NumberCfg = new LazyScriptCfg<NumberCfg>();
            DragonShareCfg = new LazyScriptCfg<DragonShareCfg>();
            CardSkillCfgs = new LazyScriptCfg<CardSkillCfgs>();
            _numberAssets = new LazyAssetBundle("ui", "number");
            _dragonShareAsset = new LazyAssetBundle("ui", "dragonshare");
            _uiAsset = new LazyAssetBundle("ui", "CardBattle".ToLower());
            _boardIconAsset = new LazyAssetBundle("ui", "dragonboardicon");
            _cardbkgAsset = new LazyAssetBundle("ui", "cardbackground");
            _tutoAsset = new LazyAssetBundle("ui", "tutorial");
            _headCfg = new LazyScriptCfg<HeadCfgs>();
            _effectCaches = new Dictionary<string, Stack<GameObject>>();
            _actionQueue = new Queue<(CardActionEnum, NetWorkMsg.IUnPackable)>();
            _isPlayAction = false;
            // Captured once so the tween callbacks can toggle the hint's parent panel.
            var hintObj =_hintText.transform.parent.gameObject;
            // Reusable hint tween: it moves the parent 100 units up relative to its start over 1,
            // shows the panel on play and hides it on completion. SetAutoKill(false) keeps the
            // tween alive so ShowHint can Restart it for every hint.
            _hintTweener = _hintText.transform.parent.DOLocalMoveY(100, 1, false)
                .SetRelative(true)
                .SetAutoKill(false)
                .SetEase(Ease.OutQuad)
                .OnPlay(()=> 
                { hintObj.SetActive(true); })
                .OnComplete(()=> 
                { hintObj.SetActive(false); });
            
            // Built paused and looping forever (-1). Ease.Flash with overshoot 2 makes the bar
            // blink toward yellow. OnEnterTurnMsg restarts it near the deadline, and Rewind
            // restores the original colour.
            _timerFlashTwer = _turnTimerImage.DOColor(Color.yellow, 0.7f)
                .Pause()
                .SetAutoKill(false)
                .SetEase(Ease.Flash, 2).SetLoops(-1);
            _returnButton.AddListener(FrameStack.Backtrack);
            _endTurnButton.AddListener(OnEndBtnClick);
            _castingCancelBtn.AddListener(OnCastingCancel);

            // Only the coin-animation callback in OnEnterBattleFieldMsg sets this back to false,
            // so tutorials keep it blocked here.
            FrameStack.BlockBacktrack = true;
        }
        /// <summary>
        /// Tutorials build their own battle state in InitTutoData and never queue EnterBattleMsg. A
        /// real match queues it so Update plays it like any server action.
        /// </summary>
        protected override void Start()
        {
            if (TutorialQuestId != 0)
            {
                InitTutoData();
                return;
            }
            _actionQueue.Enqueue((CardActionEnum.ActionEnterBattlefieldP, EnterBattleMsg));
        }

        /// <summary>
        /// Polls once per frame. Only one action is in flight, because PlayAction keeps
        /// _isPlayAction set until its handler returns.
        /// </summary>
        protected void Update()
        {
            if (!_isPlayAction && _actionQueue.Count != 0)
            {
                PlayAction();
            }
        }

        /// <summary>
        /// Outside tutorials, a back request shows the message panel instead of leaving; during a
        /// tutorial it does nothing here.
        /// </summary>
        public override void OnBacktrack()
        {
            if (TutorialQuestId==0)
            {
                _messagePanel.Display();
            }
        }
        /// <summary>
        /// Releases every lazy config and bundle, destroys pooled effects and resets the three
        /// statics, so the next battle window starts with no instance, no enter message and
        /// TutorialQuestId 0.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            CardHandsList.Dispose();
            CardBoadList.Dispose();
            StrCfg.Dispose();
            CardBatCfg.Dispose();
            CardCfgs.Dispose();
            NumberCfg.Dispose();
            DragonShareCfg.Dispose();
            CardSkillCfgs.Dispose();
            _numberAssets.Dispose();
            _dragonShareAsset.Dispose();
            _cardbkgAsset.Dispose();
            _tutoAsset.Dispose();
            _uiAsset.Dispose();
            _boardIconAsset.Dispose();
            _headCfg.Dispose();
            ClearEffctCaches();
            Instance = null;
            EnterBattleMsg = null;
            TutorialQuestId = 0;
        }

        /// <summary>
        /// Asks the player's card logic to end the turn and disables the button so it cannot be
        /// pressed twice; OnEnterTurnMsg re-enables it on the player's next turn.
        /// </summary>
        private void OnEndBtnClick()
        {
            Player.Instance.Card.EndFightTurn();
            _endTurnButton.interactable = false;
        }

        /// <summary>
        /// Backs out of manual skill targeting. It clears selection on both boards, drops the
        /// player's manual-casting flag, and restores the has-skill state of a SelfRound skill on
        /// the card held by PlayCardPanelPlayer. The target panel is hidden only if it is open.
        /// </summary>
        private void OnCastingCancel()
        {
            SetCastingCancelBtn(false);
            //恢复选择状态
            var fighters = Fighters;
            fighters.ForEach(x => x.Board.HideSelected());
            (GetFighter(FighterType.Player) as FighterPlayer).IsManulCasting = false;
            BoardCard card = PlayCardPanelPlayer.Card;
            if (card.Skill.UseTime== SkillUseTime.SelfRound)
            {
                card.SetHasSkill(true);
            }
            if (SelectTargetPanel.isActiveAndEnabled)
            {
                SelectTargetPanel.Hide();
            }
        }

        public void SetCastingCancelBtn(bool isShow)
        {
            _castingCancelBtn.gameObject.SetActive(isShow);
        }

        private void SetEndTurnButton(bool interactable, string content)
        {
            _endTurnButton.interactable = interactable;
            _endTurnButton.SetText(content);
        }

        /// <summary>
        /// Sets the text, then replays the shared tween from its start, so a new hint interrupts
        /// one still moving.
        /// </summary>
        public void ShowHint(string content)
        {
            _hintText.text = content;
            _hintTweener.Restart();
        }

        //展示认输提示图片
        public void ShowSurrenderHint(FighterType type,bool isShow = true)
        {
            // SurrenderImgs is indexed by (int)type, so it needs one image name per FighterType
            // value. Hiding only deactivates the parent and leaves the sprite in place.
            if (isShow)
            {
                string imgName = CardBatCfg.Cont.SurrenderImgs[(int)type];
                _surrenderHint.sprite = GetBattleAsset<Sprite>(imgName);
                _surrenderHint.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                _surrenderHint.transform.parent.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// With _isOffensive true, the offensive fighter is Fighters[1] and the other is
        /// Fighters[0]; with it false, the indexes swap. For example, _isOffensive false and
        /// GetFighter(true) gives index 0, so Fighters[0].
        /// </summary>
        public Fighter GetFighter(bool isOffensive)
        {
            var index = _isOffensive ? 1 : 0;
            return isOffensive ? Fighters[index] : Fighters[1 - index];
        }

        public Fighter GetFighter(FighterType type)
        {
            return Fighters[(int)type];
        }

        /// <summary>
        /// True exactly when this type's fighter is the one GetFighter(true) returns.
        /// </summary>
        public bool IsOffensiver(FighterType type)
        {
            var index = _isOffensive ? 1 : 0;
            return type == Fighters[index].Type;
        }

        /// <summary>
        /// Decides the local side, initializes both fighters, then chains the intro animation and
        /// the coin toss. The coin callback re-enables back navigation and calls ClientOpEnd.
        /// Nothing here is awaited, so the queue moves on while the animations play.
        /// </summary>
        private void OnEnterBattleFieldMsg(ActionEnterBattlefieldP msg)
        {
            _isOffensive = (long)msg.Offensive == Player.Instance.PlayerId;
            var fighters = Fighters;
            fighters.ForEach(x => x.Initialize(msg));
            _comeOnAnim.Play(msg.Enemy.Name, (int)msg.Enemy.HeadIndex,()=> 
            {
                _coinAnim.Display(_isOffensive,()=> 
                {
                    _returnButton.interactable = true;
                    FrameStack.BlockBacktrack = false;
                    Player.Instance.Card.ClientOpEnd();
                });
            });
        }

        /// <summary>
        /// IsOffensiverTurn is set before the round-switch animation is awaited, so it is already
        /// current during the animation. Each fighter is then told whether the new turn is its own.
        /// </summary>
        private async Task OnTurnBeginMsg(ActionTurnBeginP msg)
        {
            IsOffensiverTurn = msg.IsOffensive;
            await _roundSwitchAnim.Play();
            var fighter = GetFighter(msg.IsOffensive);
            var enemy = GetFighter(!msg.IsOffensive);
            fighter.OnBeginTurn(true);
            enemy.OnBeginTurn(false);
        }

        /// <summary>
        /// Stores the deadline and lets the acting fighter enter its turn. The end-turn button
        /// becomes clickable with the player label on the player's turn, and disabled with the
        /// enemy label otherwise. Then the countdown restarts.
        /// </summary>
        private void OnEnterTurnMsg(ActionEnterTurnP msg)
        {
            TurnEndTimeStamp = (int)msg.TimeStamp;
            var fighter = GetFighter(IsOffensiverTurn);
            fighter.OnEnterTurn();
            if (fighter.Type == FighterType.Player)
            {
                SetEndTurnButton(true, StrCfg.Cont.TurnBtnPlayer);
            }
            else
            {
                SetEndTurnButton(false, StrCfg.Cont.TurnBtnEmemy);
            }
            // Remaining time at the start; the bar fill is current remaining time divided by this,
            // so it runs from full down to empty at the deadline.
            var total = msg.TimeStamp - Gate.PrecisionServerTime;
            // Stops an earlier turn's countdown so two coroutines never drive the bar at once.
            if (_timer != null)
            {
                StopCoroutine(_timer);
            }
            _timer = StartCoroutine(Timer());
            // Works in two phases. While more than 10 units remain, only the fill updates. After
            // that, the flash starts if the player fighter's Offensive flag is set, and the fill
            // keeps updating until the deadline passes.
            IEnumerator Timer()
            {
                var time = msg.TimeStamp - Gate.PrecisionServerTime;
                while (time > 10)
                {
                    yield return null;
                    time = msg.TimeStamp - Gate.PrecisionServerTime;
                    _turnTimerImage.fillAmount = (float)(time / total);
                }
                if (GetFighter(FighterType.Player).Offensive)
                {
                    _timerFlashTwer.Restart();
                }
                while (time > 0)
                {
                    yield return null;
                    time = msg.TimeStamp - Gate.PrecisionServerTime;
                    _turnTimerImage.fillAmount = (float)(time / total);
                }
                // Runs whether or not the flash started, leaving the bar in its original colour.
                _timerFlashTwer.Rewind();
            }
        }

        /// <summary>
        /// Ends manual play for the acting side. It stops the flash and countdown, empties the bar
        /// and switches the fighter to auto mode. If the skill-cancel button is showing, the open
        /// targeting session is cancelled too.
        /// </summary>
        private void OnAutoFightMsg()
        {
            _timerFlashTwer.Rewind();
            StopCoroutine(_timer);
            _turnTimerImage.fillAmount = 0;
            var fighter = GetFighter(IsOffensiverTurn);
            fighter.OnAutoFightBegin();
            if (_castingCancelBtn.gameObject.activeInHierarchy)
            {
                OnCastingCancel();
            }
        }

        /// <summary>
        /// The result is Win when WinnerId matches the local player, Tie when WinnerId is 0, and
        /// Lose otherwise. The enemy surrender image shows only for a win by the opponent's
        /// surrender. PlayAction does not await this method, so the queue continues during the wait
        /// before the result panel.
        /// </summary>
        private async void OnMatchOver(ActionMatchOverP msg)
        {
            var result = (long)msg.WinnerId == Player.Instance.PlayerId ?
                BattleResult.Win : msg.WinnerId == 0 ? BattleResult.Tie : BattleResult.Lose;
            if (msg.Type == ActionMatchOverType.TargetSurrender&&result== BattleResult.Win)
            {
                ShowSurrenderHint(FighterType.Enemy);
            }
            await 1f;
            _battleOverPanel.Display(result, new List<int> { 25 });
        }

        /// <summary>
        /// The fighter places the card with this id into the slot, and the queue waits for its
        /// placement animation.
        /// </summary>
        private async Task OnPutOnMsg(ActionPutOnP msg)
        {
            await GetFighter(msg.IsOffensive).PutOnCard((int)msg.CardId, (int)msg.Position);
        }

        /// <summary>
        /// The attacker is taken from the acting side's board at msg.Position; the card itself
        /// resolves msg.Target.
        /// </summary>
        private async Task OnAttackMsg(ActionAttackP msg)
        {
            var card = GetFighter(msg.IsOffensive).Board.Boxs[(int)msg.Position].Card;
            await card.DoAttack(msg.Target);
        }

        /// <summary>
        /// Card targets animate the change through ModifyProperty. Crystal targets add msg.Value,
        /// so -2 on a crystal with 5 health leaves 3. Other target types are ignored.
        /// </summary>
        private async Task OnPropertyChangeMsg(ActionPropertyChangeP msg)
        {
            var target = msg.Target;
            var fighter = GetFighter(target.IsOffensive);
            switch (target.Type)
            {
                case ActionTargetType.Card:
                    var card = fighter.Board.Boxs[(int)target.Position].Card;
                    await card.ModifyProperty(msg.Type, msg.Value);
                    break;
                case ActionTargetType.Crystal:
                    fighter.Crystal.Items[(int)target.Position].Health += msg.Value;
                    break;
            }
        }

        /// <summary>
        /// Unlike OnPropertyChangeMsg, this writes absolute values without waiting: a crystal's
        /// health becomes msg.Value instead of changing by it.
        /// </summary>
        private void OnSetPropertyMsg(ActionSetPropertyP msg)
        {
            var target = msg.Target;
            var fighter = GetFighter(target.IsOffensive);
            switch (target.Type)
            {
                case ActionTargetType.Card:
                    var card = fighter.Board.Boxs[(int)target.Position].Card;
                    card.SetProperty(msg.Type, msg.Value);
                    break;
                case ActionTargetType.Crystal:
                    fighter.Crystal.Items[(int)target.Position].Health = msg.Value;
                    break;
            }
        }

        private async Task OnDeadMsg(ActionDeadP msg)
        {
            var card = GetFighter(msg.IsOffensive).Board.Boxs[(int)msg.Position].Card;
            await card.DoDie();
        }

        /// <summary>
        /// The fighter moves the card in that slot back off the board through ReturnCard.
        /// </summary>
        private void OnBackMsg(ActionBackP msg)
        {
            var fighter = GetFighter(msg.IsOffensive);
            fighter.ReturnCard((int)msg.Position);
        }

        private void OnMoveMsg(ActionMoveP msg)
        {
            var fighter = GetFighter(msg.IsOffensive);
            fighter.Board.MoveCard((int)msg.CurrentPos, (int)msg.NewPos);
        }

        /// <summary>
        /// The stamina message changes usable points through ModifyCanUseAp; the stamina-limit
        /// message below goes to ModifyNowAp.
        /// </summary>
        private void OnModifyStaminaMsg(ActionModifyStaminaP msg)
        {
            var fighter = GetFighter(msg.IsOffensive);
            fighter.AttackPower.ModifyCanUseAp(msg.Value);
        }

        private void OnModifyStaminaLimitMsg(ActionModifyStaminaLimitP msg)
        {
            var fighter = GetFighter(msg.IsOffensive);
            fighter.AttackPower.ModifyNowAp((int)msg.Value);
        }

        /// <summary>
        /// Only card buffs are applied. Position buffs are accepted and ignored, here and in the
        /// trigger and remove handlers.
        /// </summary>
        private void OnAddBuffMsg(ActionAddBuffP msg)
        {
            var buff = msg.Buff;
            var fighter = GetFighter(buff.IsOffensive);
            switch (buff.Type)
            {
                case ActionBuffType.Card:
                    fighter.Board.Boxs[(int)buff.Position].Card.AddBuff((int)buff.SkillId);
                    break;
                case ActionBuffType.Position:
                    break;
            }
        }

        /// <summary>
        /// TriggerBuff is awaited only inside this method. PlayAction calls it without waiting, so
        /// the next action can start while the buff animates.
        /// </summary>
        private async void OnTriggerBuffMsg(ActionTriggerBuffP msg)
        {
            var buff = msg.Buff;
            var fighter = GetFighter(buff.IsOffensive);
            switch (buff.Type)
            {
                case ActionBuffType.Card:
                    var card = fighter.Board.Boxs[(int)buff.Position].Card;
                    await card.TriggerBuff((int)buff.SkillId);
                    break;
                case ActionBuffType.Position:
                    break;
            }
        }

        private void OnRmvBuffMsg(ActionRmvBuffP msg)
        {
            var buff = msg.Buff;
            var fighter = GetFighter(buff.IsOffensive);
            switch (buff.Type)
            {
                case ActionBuffType.Card:
                    fighter.Board.Boxs[(int)buff.Position].Card.RemoveBuff((int)buff.SkillId);
                    break;
                case ActionBuffType.Position:
                    break;
            }
        }

        /// <summary>
        /// The skill id comes from the acting card's current skill, not from the message. Every
        /// card target except the last is applied without waiting, so those animations overlap, and
        /// only the last is awaited. With three card targets, two start together and the queue
        /// resumes after the third. Position targets are skipped; if the last target is a position,
        /// nothing is awaited.
        /// </summary>
        private async Task OnUseSkillMsg(ActionUseSkillP msg)
        {
            var fighter = GetFighter(msg.IsOffensive);
            var card = fighter.Board.Boxs[(int)msg.Position].Card;
            var skillId = card.Skill.Id;
            card.UseSkill(skillId);
            for (var i = 0; i < msg.Targets.Count; i++)
            {
                var target = msg.Targets[i];
                switch (target.Type)
                {
                    case ActionSkillType.Card:
                        var targetfighter = GetFighter(target.IsOffensive);
                        if (i!=msg.Targets.Count-1)
                        {
                            targetfighter.Board.Boxs[(int)target.Position].Card.ApplySkillNoWait(skillId);
                        }
                        else
                        {
                            await targetfighter.Board.Boxs[(int)target.Position].Card.ApplySkill(skillId);
                        }
                        break;
                    case ActionSkillType.Position:
                        break;
                }
            }
        }

        public MsgSetEnum MsgSetEnum
        {
            get
            {
                return MsgSetEnum.CardAction;
            }
        }

        /// <summary>
        /// Only queues the action, casting messageTag to CardActionEnum, so handling happens in
        /// arrival order from Update.
        /// </summary>
        public void Dispatch(MsgSetEnum setTag, uint messageTag, NetWorkMsg.IUnPackable iUnPackable)
        {
            print(string.Format("收到消息:{0}", iUnPackable.GetType()));
            _actionQueue.Enqueue(((CardActionEnum)messageTag, iUnPackable));
        }

        /// <summary>
        /// Handles one queued action. The flag is cleared only after the switch, so awaited
        /// handlers hold the queue until they finish, while handlers called without await release
        /// it at once. If a handler throws first, the flag stays set and Update starts nothing
        /// further. A tag with no matching case is dropped.
        /// </summary>
        private async void PlayAction()
        {
            _isPlayAction = true;
            var (t, msg) = _actionQueue.Dequeue();
            switch (t)
            {
                case CardActionEnum.ActionPutOnP:
                    await OnPutOnMsg((ActionPutOnP)msg);
                    break;
                case CardActionEnum.ActionAttackP:
                    await OnAttackMsg((ActionAttackP)msg);
                    break;
                case CardActionEnum.ActionPropertyChangeP:
                    await OnPropertyChangeMsg((ActionPropertyChangeP)msg);
                    break;
                case CardActionEnum.ActionSetPropertyP:
                    OnSetPropertyMsg((ActionSetPropertyP)msg);
                    break;
                case CardActionEnum.ActionDeadP:
                    await OnDeadMsg((ActionDeadP)msg);
                    break;
                case CardActionEnum.ActionBackP:
                    OnBackMsg((ActionBackP)msg);
                    break;
                case CardActionEnum.ActionMoveP:
                    OnMoveMsg((ActionMoveP)msg);
                    break;
                case CardActionEnum.ActionModifyStaminaP:
                    OnModifyStaminaMsg((ActionModifyStaminaP)msg);
                    break;
                case CardActionEnum.ActionModifyStaminaLimitP:
                    OnModifyStaminaLimitMsg((ActionModifyStaminaLimitP)msg);
                    break;
                case CardActionEnum.ActionPickUpSP:
                    await (GetFighter(FighterType.Player) as FighterPlayer).OnPickUpSpMsg((ActionPickUpSP)msg);
                    break;
                case CardActionEnum.ActionPickUpEP:
                    await (GetFighter(FighterType.Enemy) as FighterEnemy).OnPickUpEpMsg((ActionPickUpEP)msg);
                    break;
                case CardActionEnum.ActionReviveSP:
                    await (GetFighter(FighterType.Player) as FighterPlayer).OnReviveSpMsg((ActionReviveSP)msg);
                    break;
                case CardActionEnum.ActionReviveEP:
                    await (GetFighter(FighterType.Enemy) as FighterEnemy).OnReviveEpMsg((ActionReviveEP)msg);
                    break;
                case CardActionEnum.ActionAddBuffP:
                    OnAddBuffMsg((ActionAddBuffP)msg);
                    break;
                case CardActionEnum.ActionTriggerBuffP:
                    OnTriggerBuffMsg((ActionTriggerBuffP)msg);
                    break;
                case CardActionEnum.ActionRmvBuffP:
                    OnRmvBuffMsg((ActionRmvBuffP)msg);
                    break;
                case CardActionEnum.ActionUseSkillP:
                    await OnUseSkillMsg((ActionUseSkillP)msg);
                    break;
                case CardActionEnum.ActionEnterBattlefieldP:
                    OnEnterBattleFieldMsg((ActionEnterBattlefieldP)msg);
                    break;
                case CardActionEnum.ActionBeginPickP:
                    // Pick phase: the deadline goes to the card selection panel, and both fighters
                    // start picking.
                    SelectCardPanel.PickEndTime = (int)((ActionBeginPickP)msg).TimeStamp;
                    Fighters.ForEach(x => x.PickCard());
                    break;
                case CardActionEnum.ActionPickUpEndP:
                    (GetFighter(FighterType.Player) as FighterPlayer).OnPickUpEndMsg((ActionPickUpEndP)msg);
                    break;
                case CardActionEnum.ActionTurnBeginP:
                    await OnTurnBeginMsg((ActionTurnBeginP)msg);
                    break;
                // Turn-begin-end and auto-fight-end make no local change; both only call
                // ClientOpEnd.
                case CardActionEnum.ActionTurnBeginEndP:
                    Player.Instance.Card.ClientOpEnd();
                    break;
                case CardActionEnum.ActionEnterTurnP:
                    OnEnterTurnMsg((ActionEnterTurnP)msg);
                    break;
                case CardActionEnum.ActionAutoFightP:
                    OnAutoFightMsg();
                    break;
                case CardActionEnum.ActionAutoFightEndP:
                    Player.Instance.Card.ClientOpEnd();
                    break;
                case CardActionEnum.ActionMatchOverP:
                    OnMatchOver((ActionMatchOverP)msg);
                    break;
            }
            _isPlayAction = false;
        }

        /// <summary>
        /// Both head lookups read the same HeadCfgs entry, the icon here and the portrait below.
        /// </summary>
        public Sprite GetHeadSprite(int headId)
        {
            return _headCfg.Cont[headId].HeadIcon;
        }

        public Sprite GetPortraitSprite(int headId)
        {
            return _headCfg.Cont[headId].Portrait;
        }

        /// <summary>
        /// Loads from the CardBattle bundle, which supplies the card prefabs and the surrender
        /// images.
        /// </summary>
        public T GetBattleAsset<T>(string assetname) where T : Object
        {
            return _uiAsset.LoadAsset<T>(assetname);
        }

        public T GetCardBkgAsset<T>(string assetName) where T : Object
        {
            return _cardbkgAsset.LoadAsset<T>(assetName);
        }

        public T GetBoardIconAsset<T>(string assetName) where T : Object
        {
            return _boardIconAsset.LoadAsset<T>(assetName);
        }

        public T GetDragonShareAsset<T>(string assetName) where T : Object
        {
            return _dragonShareAsset.LoadAsset<T>(assetName);
        }

        public T GetNumberAsset<T>(string assetName) where T : Object
        {
            return _numberAssets.LoadAsset<T>(assetName);
        }

        /// <summary>
        /// Medium and Small pick their own arrays; Large and any other size keep the large set
        /// chosen first. The name at index num is then loaded from the number bundle, so Small with
        /// num 7 loads the name stored in SmallSizedNumbers[7].
        /// </summary>
        public T GetNumberAsset<T>(NumSize size, int num) where T : Object
        {
            var numbers = NumberCfg.Cont.LargeSizeNumbers;
            switch (size)
            {
                case NumSize.Medium:
                    numbers = NumberCfg.Cont.MediumSizedNumbers;
                    break;
                case NumSize.Small:
                    numbers = NumberCfg.Cont.SmallSizedNumbers;
                    break;
                case NumSize.Large:
                    numbers = NumberCfg.Cont.LargeSizeNumbers;
                    break;
            }
            return GetNumberAsset<T>(numbers[num]);
        }

        public T GetTutoAsset<T>(string assetName) where T : Object
        {
            return _tutoAsset.LoadAsset<T>(assetName);
        }

        /// <summary>
        /// Factory given to CardHandsList: it instantiates the HandCard prefab and returns the
        /// component after its Initialize.
        /// </summary>
        private HandCard CreateCardHandsItem()
        {
            GameObject obj = Object.Instantiate(GetBattleAsset<GameObject>("HandCard"));
            var cell = obj.GetComponent<HandCard>().Initialize();
            return cell;
        }

        private BoardCard CreateCardBoardItem()
        {
            GameObject obj = Object.Instantiate(GetBattleAsset<GameObject>("BoardCard"));
            var cell = obj.GetComponent<BoardCard>().Initialize();
            return cell;
        }

        /// <summary>
        /// Returns a pooled object for this name as RecycleEffect left it, inactive and unparented.
        /// It returns null when none is stored, leaving creation to the caller.
        /// </summary>
        public GameObject GetCacheEffect(string particleName)
        {
            Stack<GameObject> stack;
            if (_effectCaches.TryGetValue(particleName, out stack) && stack.Count != 0)
            {
                return stack.Pop();
            }
            return null;
        }

        /// <summary>
        /// Unity appends (Clone) to instantiated names, so stripping it lets every clone share its
        /// prefab's key. Up to 5 objects per key are deactivated, detached and kept; recycling a
        /// sixth Hit(Clone) while the Hit stack holds 5 destroys it.
        /// </summary>
        public void RecycleEffect(GameObject effect)
        {
            var effectName = effect.name.Replace("(Clone)", "");
            if (!_effectCaches.ContainsKey(effectName))
            {
                _effectCaches.Add(effectName, new Stack<GameObject>());
            }
            Stack<GameObject> stack = _effectCaches[effectName];
            if (stack.Count < _effectCacheMax)
            {
                effect.SetActive(false);
                effect.transform.SetParent(null, false);
                stack.Push(effect);
            }
            else
            {
                Object.Destroy(effect);
            }
        }

        /// <summary>
        /// Destroys every pooled object and empties the map; OnDestroy runs it because the pooled
        /// objects are detached from this window.
        /// </summary>
        private void ClearEffctCaches()
        {
            foreach (Stack<GameObject> stack in _effectCaches.Values)
            {
                while (stack.Count != 0)
                {
                    Object.Destroy(stack.Pop());
                }
            }
            _effectCaches.Clear();
        }

        #region
        //新手任务

        private GameObject _handObj;
        private GameObject _arrowObj;
        /// <summary>
        /// Config for the running quest, chosen by TutorialQuestId in InitTutoData.
        /// </summary>
        private CardBattleCfg.TutorialCfg _tutorialCfg;
        /// <summary>
        /// Index of the next step delegate; ExecuteTutorial runs that step, then advances.
        /// </summary>
        private int _nextStepIndex;
        private List<Action> _stepActions;
        private FighterPlayer _player;
        /// <summary>
        /// Counts of tutorial placements per side. The first put reads entry 0 without
        /// incrementing, and later puts increment first.
        /// </summary>
        private int _enemyPutTimes;
        private int _playerPutTimes;
        /// <summary>
        /// Next message panel entry; each message box uses it and advances it.
        /// </summary>
        private int _tutoMsgBoxIndex;

        public int NeedPutCardId { get; private set; }//需要放置的卡牌Id
        public int NeedPutPos { get; private set; }//需要放置的位置

        /// <summary>
        /// Created from the tutorial bundle on first access. Every access also resets rotation and
        /// moves the object to (0, -10, 0) locally, so callers set the position after reading it.
        /// </summary>
        public GameObject HandObj
        {
            get
            {
                if (_handObj == null)
                {
                    var prefab = GetTutoAsset<GameObject>("TutoHand");
                    _handObj = Object.Instantiate(prefab);
                }
                _handObj.transform.localEulerAngles = Vector3.zero;
                _handObj.transform.localPosition = Vector3.down * 10;
                return _handObj;
            }
        }

        /// <summary>
        /// Same lazy creation and reset as HandObj, using the arrow prefab.
        /// </summary>
        public GameObject ArrowObj
        {
            get
            {
                if (_arrowObj == null)
                {
                    var prefab = GetTutoAsset<GameObject>("TutoArrow");
                    _arrowObj = Object.Instantiate(prefab);
                }
                _arrowObj.transform.localEulerAngles = Vector3.zero;
                _arrowObj.transform.localPosition = Vector3.down * 10;
                return _arrowObj;
            }
        }

        /// <summary>
        /// Picks the quest's config and step list: 11 steps for quest 1, with message boxes from 0,
        /// and 23 for quest 2, with boxes from 5. It then builds a local enemy summary and enter
        /// message and starts the scripted battle through OnQuestBegin instead of the queue.
        /// </summary>
        private void InitTutoData()
        {
            _tutorialCfg = CardBatCfg.Cont.TutorialCfgs[TutorialQuestId - 1];
            _stepActions = new List<Action>();
            if (TutorialQuestId == 1)
            {
                _tutoMsgBoxIndex = 0;
                _stepActions.Add(FirstQuestStepOne);
                _stepActions.Add(FirstQuestStepTwo);
                _stepActions.Add(FirstQuestStepThree);
                _stepActions.Add(FirstQuestStepFour);
                _stepActions.Add(FirstQuestStepFive);
                _stepActions.Add(FirstQuestStepSix);
                _stepActions.Add(FirstQuestStepSeven);
                _stepActions.Add(FirstQuestStepEight);
                _stepActions.Add(FirstQuestStepNine);
                _stepActions.Add(FirstQuestStepTen);
                _stepActions.Add(FirstQuestStepEleven);
            }
            else if (TutorialQuestId == 2)
            {
                _tutoMsgBoxIndex = 5;
                _stepActions.Add(SecondQuestStepOne);
                _stepActions.Add(SecondQuestStepTwo);
                _stepActions.Add(SecondQuestStepThree);
                _stepActions.Add(SecondQuestStepFour);
                _stepActions.Add(SecondQuestStepFive);
                _stepActions.Add(SecondQuestStepSix);
                _stepActions.Add(SecondQuestStepSeven);
                _stepActions.Add(SecondQuestStepSevenOne);
                _stepActions.Add(SecondQuestStepSevenTwo);
                _stepActions.Add(SecondQuestStepEight);
                _stepActions.Add(SecondQuestStepNine);
                _stepActions.Add(SecondQuestStepTen);
                _stepActions.Add(SecondQuestStepTenOne);
                _stepActions.Add(SecondQuestStepTenTwo);
                _stepActions.Add(SecondQuestStepEleven);
                _stepActions.Add(SecondQuestStepTwelve);
                _stepActions.Add(SecondQuestStepThirteen);
                _stepActions.Add(SecondQuestStepThirteenOne);
                _stepActions.Add(SecondQuestStepFourteen);
                _stepActions.Add(SecondQuestStepFifteen);
                _stepActions.Add(SecondQuestStepSixteen);
                _stepActions.Add(SecondQuestStepSeventeen);
                _stepActions.Add(SecondQuestStepEighteen);
            }

            _player = GetFighter(FighterType.Player) as FighterPlayer;
            var enemy = new PlayerSummary()
            {
                HeadIndex = (uint)_tutorialCfg.HeadId,
                Name = _tutorialCfg.NameEnemy,
                PlayerId = 0
            };
            // Quest 2 passes the player's own id as Offensive, so the player takes the offensive
            // side; quest 1 passes 0.
            var enterBattleP = new ActionEnterBattlefieldP()
            {
                Enemy = enemy,
                Offensive = (ulong)(TutorialQuestId == 1 ? 0L : Player.Instance.PlayerId)
            };
            OnQuestBegin(enterBattleP);
        }

        #region 流程控制函数
        /// <summary>
        /// Clears the hand and arrow, runs the current step, then advances the index. Because the
        /// increment follows the step's return, a step must reach an await or hand off to a
        /// callback before anything calls this again; otherwise the same step would run twice.
        /// Calling it after the last step indexes past the list.
        /// </summary>
        public void ExecuteTutorial()  //执行教程
        {
            RecycleTutoItems();
            _stepActions[_nextStepIndex]();
            ++_nextStepIndex;
        }
        /// <summary>
        /// Mirrors OnEnterBattleFieldMsg, but patches crystals and the deck first. After the coin
        /// animation, the enemy picks, the player's scripted pick is awaited, and step 0 runs.
        /// </summary>
        private void OnQuestBegin(ActionEnterBattlefieldP msg)
        {
            _isOffensive = (long)msg.Offensive == Player.Instance.PlayerId;
            var fighters = Fighters;
            fighters.ForEach(x => x.Initialize(msg));
            ModifyBattleField();    // 编辑已经抽到的卡牌数据，并放上手牌
            _comeOnAnim.Play(msg.Enemy.Name, (int)msg.Enemy.HeadIndex,   //开始对局信息动画
                () =>
                {
                    _coinAnim.Display(_isOffensive,  //投币动画
                       async () =>
                       {
                           GetFighter(FighterType.Enemy).PickCard();   //敌方抽卡
                           await _player.PickCardTuto();  //我方抽卡
                           ExecuteTutorial();
                       });
                });
        }

        /// <summary>
        /// Enemy crystal health comes from CrystalEnemy by index, so it needs at least Items.Length
        /// entries. The tutorial deck is appended to the player's deck, which later steps draw from
        /// with GetRange.
        /// </summary>
        private void ModifyBattleField()
        {
            var enemy = GetFighter(FighterType.Enemy);
            for (var i = 0; i < enemy.Crystal.Items.Length; i++)   //修改教程敌方水晶数据
            {
                enemy.Crystal.Items[i].Health = _tutorialCfg.CrystalEnemy[i];
            }
            _player.Deck.AddRange(_tutorialCfg.Deck);
            _returnButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Reading HandObj and ArrowObj creates them if needed, so the fields are non-null below.
        /// DOKill stops the looping pointer tween from TutoEndTurn, and the scale is reset before
        /// both objects are detached.
        /// </summary>
        private void RecycleTutoItems()
        {
            HandObj.SetActive(false);
            _handObj.transform.DOKill();
            _handObj.transform.localScale = Vector3.one;    //回收手势动画的物体
            _handObj.transform.SetParent(null, false);

            ArrowObj.SetActive(false);
            _arrowObj.transform.SetParent(null, false);
        }
        #endregion

        #region 第一个任务
        // 敌方放置卡牌
        private async void FirstQuestStepOne()
        {
            // The offensive side begins, which in quest 1 is the enemy. With the end button
            // disabled, enemy cards from BoardEnemy entries 0 and 1 are placed with waits between,
            // then the next step runs on its own.
            var msg = new ActionTurnBeginP()
            {
                IsOffensive = true
            };
            await OnTurnBeginMsg(msg);
            SetEndTurnButton(false, StrCfg.Cont.TurnBtnEmemy);
            await 1f;
            await TutoEnemyPutCard(true);      //敌方放置第一张卡牌
            await 1f;
            await TutoEnemyPutCard();
            ExecuteTutorial();
        }

        private async void FirstQuestStepTwo()
        {
            // Now the other side, the player, begins; the player enters its turn with the end
            // button still disabled, and placement of BoardPlayer[0] is guided.
            var msg = new ActionTurnBeginP()
            {
                IsOffensive = false
            };
            await OnTurnBeginMsg(msg);
            SetEndTurnButton(false, StrCfg.Cont.TurnBtnPlayer);
            _player.OnEnterTurn();
            await 0.5f;
            TutoPlayerPutCard(true);
        }

        private void FirstQuestStepThree()
        {
            TutoShowMsgBox();
        }

        private void FirstQuestStepFour()
        {
            TutoPlayerPutCard();
        }

        /// <summary>
        /// Highlights Fighters[0]'s cards for targeting and points at the last enemy card placed;
        /// after the two puts in step one, _enemyPutTimes is 1, so this is BoardEnemy[1].Pos.
        /// </summary>
        private void FirstQuestStepFive()
        {
            int firstPos = _tutorialCfg.BoardEnemy[_enemyPutTimes].Pos;
            Fighters[0].Board.ShowSelected(SelectedType.Card,null);
            Fighters[0].Board.ShowTutoArrow(firstPos);  //显示箭头
        }

        private async void FirstQuestStepSix()
        {
            // Scripted skill: the card at NeedPutPos uses the guided card's configured skill on
            // Fighters[0] box 2, which loses 1 health and dies, and the message panel then
            // continues the tutorial.
            var cardCfg = CardCfgs.Cont[NeedPutCardId];
            var card = _player.Board.Boxs[NeedPutPos].Card;

            card.UseSkill(cardCfg.SkillId);    //确立技能
            await Fighters[0].Board.Boxs[2].Card.ApplySkill(cardCfg.SkillId); //敌方作为技能对象
            await Fighters[0].Board.Boxs[2].Card.ModifyProperty(ActionPropertyType.Health, -1);  //扣血
            await Fighters[0].Board.Boxs[2].Card.DoDie();//死亡
            _messagePanel.Display(_tutoMsgBoxIndex++, ExecuteTutorial);
        }

        private void FirstQuestStepSeven()
        {
            TutoPlayerPutCard();
        }

        /// <summary>
        /// Moves the hand pointer to the end-turn button, whose click runs the next step.
        /// </summary>
        private void FirstQuestStepEight()
        {
            TutoEndTurn();
        }

        private void FirstQuestStepNine()
        {
            TutoShowMsgBox();
        }

        private void FirstQuestStepTen()
        {
            TutoShowMsgBox();
        }

        private async void FirstQuestStepEleven()  //以下是第一关战斗胜利动画
        {
            // Scripted finish. Player boxes 1, 2 and 5 attack Fighters[0]'s card at 0 and its
            // crystals 1 and 2, and each target loses 1 health after its attack before the win
            // panel shows. IsOffensive true selects the offensive side, which is the enemy in
            // quest 1.
            ActionTarget crystal1 = new ActionTarget()
            {
                IsOffensive = true,
                Position = 1,
                Type = ActionTargetType.Crystal
            };
            ActionTarget crystal2 = new ActionTarget()
            {
                IsOffensive = true,
                Position = 2,
                Type = ActionTargetType.Crystal
            };
            ActionTarget card = new ActionTarget
            {
                IsOffensive = true,
                Position = 0,
                Type = ActionTargetType.Card
            };
            await _player.Board.Boxs[1].Card.DoAttack(card);
            await Fighters[0].Board.Boxs[(int)card.Position].Card.ModifyProperty(ActionPropertyType.Health, -1);
            await _player.Board.Boxs[2].Card.DoAttack(crystal1);
            Fighters[0].Crystal.Items[(int)crystal1.Position].Health -= 1;
            await _player.Board.Boxs[5].Card.DoAttack(crystal2);
            Fighters[0].Crystal.Items[(int)crystal2.Position].Health -= 1;
            _battleOverPanel.DisplayTutoWin();
        }
        #endregion

        #region 第二个任务
        private async void SecondQuestStepOne()
        {
            // Quest 2 opens on the player's turn. The first two deck ids are fed to OnPickUpSpMsg
            // as a pick message, then placement of BoardPlayer[0] is guided; GetRange(0, 2) needs
            // at least two deck entries.
            var msg = new ActionTurnBeginP()
            {
                IsOffensive = true
            };
            await OnTurnBeginMsg(msg);
            var pickIds = _player.Deck.GetRange(0, 2);
            var entermsg = new ActionPickUpSP()
            {
                Picks = pickIds.ConvertAll(x => (uint)x)
            };
            await _player.OnPickUpSpMsg(entermsg);
            SetEndTurnButton(false, StrCfg.Cont.TurnBtnPlayer);
            _player.OnEnterTurn();      //玩家进入回合
            await 0.5f;
            TutoPlayerPutCard(true);
        }
        private void SecondQuestStepTwo()  //放置第一张卡牌
        {
            TutoShowMsgBox();
        }

        private void SecondQuestStepThree()
        {
            TutoPlayerPutCard();
        }

        private void SecondQuestStepFour()
        {
            TutoPlayerPutCard();
        }

        private void SecondQuestStepFive()
        {
            TutoEndTurn();
        }

        private async void SecondQuestStepSix()     //敌方回合开始，放置卡牌 
        {
            // Enemy turn script. The first enemy card's skill takes 2 health from player box 2.
            // The second card's skill hits player boxes 0, 2 and 4 together, waiting only on box
            // 4. Then box 0 dies; box 2 loses 1, uses its own skill, Fighters[0] crystal 1 loses 1
            // and box 2 dies; box 4 loses 1 and dies; finally a message box shows.
            var msg = new ActionTurnBeginP()
            {
                IsOffensive = false
            };
            await OnTurnBeginMsg(msg);
            SetEndTurnButton(false, StrCfg.Cont.TurnBtnEmemy);
            await TutoEnemyPutCard(true);
            // _enemyPutTimes still points at the card just placed, so this reads that card's
            // config entry.
            var boardInfo = _tutorialCfg.BoardEnemy[_enemyPutTimes];
            var cardCfg = CardCfgs.Cont[boardInfo.CardId];
            Fighters[0].Board.Boxs[boardInfo.Pos].Card.UseSkill(cardCfg.SkillId);
            await _player.Board.Boxs[2].Card.ApplySkill(cardCfg.SkillId);
            await _player.Board.Boxs[2].Card.ModifyProperty(ActionPropertyType.Health, -2);
            await TutoEnemyPutCard();
            var boardInfo1 = _tutorialCfg.BoardEnemy[_enemyPutTimes];//修罗恶鬼技能
            var cardCfg1 = CardCfgs.Cont[boardInfo1.CardId];
            Fighters[0].Board.Boxs[boardInfo1.Pos].Card.UseSkill(cardCfg1.SkillId);
            _player.Board.Boxs[0].Card.ApplySkillNoWait(cardCfg1.SkillId);
            _player.Board.Boxs[2].Card.ApplySkillNoWait(cardCfg1.SkillId);
            await _player.Board.Boxs[4].Card.ApplySkill(cardCfg1.SkillId);
            await _player.Board.Boxs[0].Card.ModifyProperty(ActionPropertyType.Health, -1);
            await _player.Board.Boxs[0].Card.DoDie();
            var deathskill = _player.Board.Boxs[2].Card.Skill;   //获取背水的技能(对自己用)
            await _player.Board.Boxs[2].Card.ModifyProperty(ActionPropertyType.Health, -1);
            _player.Board.Boxs[2].Card.UseSkill(deathskill.Id);//使用死亡技能
            Fighters[0].Crystal.Items[1].Health -= 1;
            await _player.Board.Boxs[2].Card.DoDie();
            await _player.Board.Boxs[4].Card.ModifyProperty(ActionPropertyType.Health, -1);
            await _player.Board.Boxs[4].Card.DoDie();  //玄武水鬼技能
            TutoShowMsgBox();
        }

        private async void SecondQuestStepSeven() //我方回合开始，攻击 
        {
            // Fighters[0] box 0 attacks the player's crystal 0, which loses 1. The player's turn
            // then starts with ModifyNowAp(1) and ModifyCanUseAp(4), one deck card is drawn, and
            // the next step runs without waiting for input.
            var attack = new ActionTarget()
            {
                IsOffensive = true,
                Position = 0,
                Type = ActionTargetType.Crystal
            };
            await Fighters[0].Board.Boxs[0].Card.DoAttack(attack);
            _player.Crystal.Items[0].Health -= 1;
            var msg = new ActionTurnBeginP()
            {
                IsOffensive = true
            };
            await OnTurnBeginMsg(msg);
            _player.OnEnterTurn();
            _player.AttackPower.ModifyNowAp(1);
            _player.AttackPower.ModifyCanUseAp(4);
            SetEndTurnButton(false, StrCfg.Cont.TurnBtnPlayer);
            var pickIds = _player.Deck.GetRange(0, 1);
            var entermsg = new ActionPickUpSP()
            {
                Picks = pickIds.ConvertAll(x => (uint)x)
            };
            await _player.OnPickUpSpMsg(entermsg);
            ExecuteTutorial();

        }
        private void SecondQuestStepSevenOne()  //放置第一张卡牌
        {
            TutoShowMsgBox();
        }

        private void SecondQuestStepSevenTwo()
        {
            TutoPlayerPutCard();
        }

        private void SecondQuestStepEight()
        {
            TutoPlayerPutCard();
        }

        private void SecondQuestStepNine()
        {
            // Same as FirstQuestStepFive, but the arrow always points at slot 3 of Fighters[0].
            int firstPos = 3;
            Fighters[0].Board.ShowSelected(SelectedType.Card, null);
            Fighters[0].Board.ShowTutoArrow(firstPos);  //显示箭头
        }

        private async void SecondQuestStepTen()
        {
            // Player box 3 uses the guided card's skill (NeedPutCardId) on Fighters[0] box 3,
            // which loses 1 health, then a message box shows.
            ActionTarget target = new ActionTarget();
            target.IsOffensive = false;
            target.Position = 3;
            target.Type = ActionTargetType.Card;
            var skillId = CardCfgs.Cont[NeedPutCardId].SkillId;
            _player.Board.Boxs[3].Card.UseSkill(skillId);
            await Fighters[0].Board.Boxs[3].Card.ApplySkill(skillId);
            await Fighters[0].Board.Boxs[3].Card.ModifyProperty(ActionPropertyType.Health, -1);
            TutoShowMsgBox();
        }

        private void SecondQuestStepTenOne()
        {
            TutoShowMsgBox();
        }

        private void SecondQuestStepTenTwo()  //放置第二张卡牌  可爱的小绿
        {
            TutoPlayerPutCard();
        }

        private async void SecondQuestStepEleven()  //可爱的小绿给自己上buff
        {
            // The card at NeedPutPos uses its skill and player box 2 gains 2 attack, then the next
            // placement is guided. Step Fourteen reuses this, so each run consumes another
            // BoardPlayer entry.
            int targetPos = 2; //treasure card position  
            var card = _player.Board.Boxs[NeedPutPos].Card;
            card.UseSkill(card.Skill.Id);
            await _player.Board.Boxs[targetPos].Card.ModifyProperty(ActionPropertyType.Attack, 2);
            TutoPlayerPutCard();
        }

        private void SecondQuestStepTwelve()
        {
            int firstPos = 3;
            Fighters[0].Board.ShowSelected(SelectedType.Card, null);
            Fighters[0].Board.ShowTutoArrow(firstPos);  //显示箭头
        }

        private async void SecondQuestStepThirteen()  //迷雾75技能对灵猫使用
        {
            // Same skill sequence as SecondQuestStepTen, but the next step runs directly instead
            // of a message box.
            ActionTarget target = new ActionTarget();
            target.IsOffensive = false;
            target.Position = 3;
            target.Type = ActionTargetType.Card;
            var skillId = CardCfgs.Cont[NeedPutCardId].SkillId;
            _player.Board.Boxs[3].Card.UseSkill(skillId);
            
            await Fighters[0].Board.Boxs[3].Card.ApplySkill(skillId);
            await Fighters[0].Board.Boxs[3].Card.ModifyProperty(ActionPropertyType.Health, -1);
            ExecuteTutorial();
        }

        private void SecondQuestStepThirteenOne()
        {
            TutoPlayerPutCard();
        }

        private void SecondQuestStepFourteen()
        {
            SecondQuestStepEleven();
        }

        private void SecondQuestStepFifteen() //驭灵者75技能对目标投放
        {
            SecondQuestStepTwelve();
        }

        private async void SecondQuestStepSixteen() 
        {
            // The third hit on Fighters[0] box 3 removes 1 health and kills the card, then the
            // end-turn pointer appears.
            ActionTarget target = new ActionTarget();
            target.IsOffensive = false;
            target.Position = 3;
            target.Type = ActionTargetType.Card;
            var skillId = CardCfgs.Cont[NeedPutCardId].SkillId;
            _player.Board.Boxs[3].Card.UseSkill(skillId);
            await Fighters[0].Board.Boxs[3].Card.ApplySkill(skillId);
            await Fighters[0].Board.Boxs[3].Card.ModifyProperty(ActionPropertyType.Health, -1);
            await Fighters[0].Board.Boxs[3].Card.DoDie();
            TutoEndTurn();
        }

        private void SecondQuestStepSeventeen()
        {
            TutoShowMsgBox();
        }

        private async void SecondQuestStepEighteen()
        {
            // Final scripted attack: player box 2 attacks Fighters[0] crystal 1, then Fighters[0]
            // crystals 0 and 2 each lose 1 health and the tutorial win panel shows.
            var target = new ActionTarget
            {
                IsOffensive = false,
                Position = 1,
                Type = ActionTargetType.Crystal
            };
            int pos = 2;
            await _player.Board.Boxs[pos].Card.DoAttack(target);
            Fighters[0].Crystal.Items[0].Health -= 1;
            Fighters[0].Crystal.Items[2].Health -= 1;
            _battleOverPanel.DisplayTutoWin();
        }

        #endregion

        #region 辅助函数
        private async Task TutoEnemyPutCard(bool isFirstPut = false)
        {
            // The first call places BoardEnemy[0]; later calls increment first, so quest 1 step
            // one reads entries 0 then 1. The card's Power is taken from Fighters[0]'s usable
            // points before the placement animation is awaited.
            if (!isFirstPut)
            {
                ++_enemyPutTimes;
            }
            var boardInfo = _tutorialCfg.BoardEnemy[_enemyPutTimes];
            Fighters[0].AttackPower.ModifyCanUseAp(-CardCfgs.Cont[boardInfo.CardId].Power);
            await Fighters[0].PutOnCard(boardInfo.CardId, boardInfo.Pos);
        }

        private void TutoPlayerPutCard(bool isFirstPut = false)
        {
            // Follows the same counter rule on BoardPlayer and stores the id and slot that later
            // steps read. Traced through the steps, quest 1 reads entries 0 to 2 and quest 2
            // entries 0 to 8.
            if (!isFirstPut)
            {
                ++_playerPutTimes;
            }
            var cardPosInfo = _tutorialCfg.BoardPlayer[_playerPutTimes];
            NeedPutCardId = cardPosInfo.CardId;
            NeedPutPos = cardPosInfo.Pos;
            _player.HowToPutHand(NeedPutCardId, NeedPutPos);
        }

        private void TutoShowMsgBox()            //弹出对话框
        {
            // Passes ExecuteTutorial to the panel as its callback; traced through the steps, quest
            // 1 uses boxes 0 to 3 and quest 2 boxes 5 to 10.
            _messagePanel.Display(_tutoMsgBoxIndex++, ExecuteTutorial);
        }

        private void TutoEndTurn()          //玩家结束回合
        {
            // Stops manual placement and parks the hand pointer on the end-turn button, rotated
            // -45 and bouncing between (110, 50) and (90, 30) until RecycleTutoItems kills the
            // tween.
            _player.OnAutoFightBegin();     // 停止放置
            // Clearing every listener first means the click only advances the tutorial, and
            // repeated calls leave a single ExecuteTutorial listener.
            _endTurnButton.onClick.RemoveAllListeners();
            HandObj.SetActive(true);
            _handObj.transform.SetParent(_endTurnButton.transform, false);
            var rectTransform = (RectTransform)_handObj.transform;
            rectTransform.anchoredPosition = new Vector3(110, 50, 0);
            rectTransform.DOAnchorPos(new Vector2(90, 30), 0.6f).
                SetLoops(-1, LoopType.Yoyo);
            _handObj.transform.localEulerAngles = new Vector3(0, 0, -45);
            _endTurnButton.AddListener(ExecuteTutorial);
            _endTurnButton.interactable = true;
        }
        #endregion

        #endregion
    }
}
