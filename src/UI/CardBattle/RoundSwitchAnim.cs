/*
 * Shows the round-change banner and counts rounds. Play shows the widget, which blocks
 * backtracking in FrameStack. It then turns the banner background toward the side whose turn it
 * is, increments and prints the round number, and picks the round text. OnSwitchEnd flips the
 * side, hides the widget (releasing the block), and invokes the awaiter that GetAwaiter returns.
 */
using Logics.Players;
using System;
using UI.Widgets;
using UnityEngine;
using UnityEngine.UI;
using Auxiliary.Attribute;
using Auxiliary.Awaiters;

namespace UI.CardBattle
{
    public class RoundSwitchAnim : Widget
    {

        [SerializeField]
        [FieldName("按钮背景缩放")]
        private RectTransform _btnBkgScaleRect;
        [SerializeField]
        [FieldName("按钮背景正常")]
        private RectTransform _btnBkgRect;
        [SerializeField]
        [FieldName("回合文字")]
        private Text _roundText;
        [SerializeField]
        [FieldName("回合数")]
        private Text _roundNum;

        private Animator _animator;
        private Vector3 enemyAngle;
        private Vector3 selfAngle;
        private bool _isFirstRound;
        private bool _isPlayerRound;
        private CardBattle _manager;
        private ActionAwaiter _actionAwaiter;
        private int _roundCount;
        private const int _roundCautionNum      = 25;

        protected override void Awake()
        {
            base.Awake();
            _animator           = GetComponent<Animator>();
            _manager            = CardBattle.Instance;
            _isFirstRound       = true;
            // The type of the fighter from GetFighter(true) decides whose turn the first banner
            // shows. Each OnSwitchEnd then alternates it.
            _isPlayerRound      = _manager.GetFighter(true).Type == FighterType.Player;
            enemyAngle          = new Vector3(0, 0, 45);
            selfAngle           = new Vector3(0, 0, 225);
            _actionAwaiter      = new ActionAwaiter();
        }

        public override void Show()
        {
            base.Show();
            FrameStack.BlockBacktrack     = true;
        }

        public override void Hide()
        {
            base.Hide();
            FrameStack.BlockBacktrack     = false;
        }

        public RoundSwitchAnim Play()
        {
            Show();

            var angle       = _isPlayerRound ? selfAngle : enemyAngle;
            _btnBkgScaleRect.localEulerAngles = angle;
            _btnBkgRect.localEulerAngles = angle;

            // RoundText index 0 is the player's round text and index 1 is the enemy's.
            var roundIndex  = _isPlayerRound ? 0 : 1;
            _roundCount++;
            // From round 25 on, the number turns red and its font grows by 2 on every call. Round
            // 25 is 2 larger than the base size, and round 27 is 6 larger.
            if (_roundCount >= _roundCautionNum)
            {
                _roundNum.color =  UnityEngine.Color.red;
                _roundNum.fontSize+=2;
            }
            _roundNum.text  = string.Format(_manager.StrCfg.Cont.RoundCountFmt, _roundCount);
            _roundText.text = _manager.CardBatCfg.Cont.RoundText[roundIndex];

            return this;
        }

        private void OnSwitchEnd()
        {
            _isPlayerRound  = !_isPlayerRound;
            if (_isFirstRound)
            {
                _isFirstRound   = false;
            }
            Hide();
            _actionAwaiter.Invoke();
        }

        public ActionAwaiter GetAwaiter()
        {
            return _actionAwaiter;
        }
    }
}
