/*
 * Runs the card pick before a battle. DisPlay fills the fixed slots from a list, starts a draining
 * timer bar and a timer-wheel timeout, and returns an awaiter. Each slot click, up to a configured
 * limit, returns that card to the player's deck at a random spot and shows the deck's top card in
 * its place. Either the end button or the timeout hands the picked ids to the player and fires the
 * awaiter, but only the timeout hides the panel.
 */
namespace UI.CardBattle
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Auxiliary.Attribute;
    using Auxiliary.Awaiters;
    using Extensions;
    using Logics.Auxiliary.TimeUtils;
    using Logics.Gates;
    using UI.Widgets;
    using UnityEngine;
    using UnityEngine.UI;

    public class SelectCardPanel : Widget {
        [SerializeField] [FieldName("待选牌（固定4张）")] private Transform[] cardBoxes;

        [SerializeField] [FieldName("选牌时间条")] private Image _timerFront;

        [SerializeField] [FieldName("结束选牌按钮")] private Button _selectEndButton;

        [SerializeField] [FieldName("玩家")] private FighterPlayer _fighterPlayer;

        [HideInInspector] public int PickEndTime;

        /// <summary>
        /// Read once in Awake and only ever counted down, so swaps spent in one DisPlay carry into
        /// later ones.
        /// </summary>
        private int _selectNumLimit;

        private CardNormal[] _cardItems;

        /// <summary>
        /// Id currently shown in each slot, index-matched to cardBoxes; this array is what
        /// SelectCardEnd receives.
        /// </summary>
        private int[] _pickcards;

        private CardBattle _manager;

        private RemoveableTimerIndex _timerIndex;

        private ActionAwaiter _actionAwaiter;

        protected override void Awake() {
            base.Awake();
            _cardItems = new CardNormal[cardBoxes.Length];
            _pickcards = new int[cardBoxes.Length];
            _manager = CardBattle.Instance;
            _actionAwaiter = new ActionAwaiter();
            _selectNumLimit = _manager.CardBatCfg.Cont.SelectNumLimit;
            Extensions.ButtonExtension.AddListener(_selectEndButton, OnSelectEndClick);
            for (var i = 0; i < cardBoxes.Length; i++) {
                // Copying i gives each listener its own slot index, since a for-loop variable is
                // shared by all closures.
                var index = i;
                Extensions.ButtonExtension.AddListener(cardBoxes[i].GetComponent<Button>(),
                    delegate { OnCardClick(index); });
                _cardItems[i] = cardBoxes[i].GetChildComponent<CardNormal>(0);
            }
        }

        public override void Show() {
            base.Show();
            // Blocks back navigation while the pick is open; Hide lifts the block.
            FrameStack.BlockBacktrack = true;
        }

        public override void Hide() {
            base.Hide();
            FrameStack.BlockBacktrack = false;
        }
        
        public ActionAwaiter DisPlay(List<int> cards) {
            Show();
            // Reads one id per slot, so cards needs at least cardBoxes.Length entries; any extra
            // entries are ignored.
            for (var i = 0; i < cardBoxes.Length; i++) {
                _pickcards[i] = cards[i];
                _cardItems[i].Display(cards[i]);
            }

            // Time left until the pick end, less one, used by both the bar and the timeout: end
            // 1000 and server time 990 give a waitTime of 9.
            var waitTime = PickEndTime - Gate.ServerTime - 1;
            var begin = Time.time;

            StartCoroutine(ResetTimer());

            IEnumerator ResetTimer() {
                while (true) {
                    yield return null;
                    var offset = Time.time - begin;
                    if (offset >= waitTime) {
                        break;
                    }

                    // The bar drains linearly: with waitTime 9, three seconds in gives 1 - 3/9,
                    // about 0.67.
                    _timerFront.fillAmount = 1 - offset / waitTime;
                }
            }

            // The index is kept so the end button can cancel this timeout.
            _timerIndex = TimerWheel.AddRemoveableTimer(waitTime, TimeOut);
            return _actionAwaiter;

            void TimeOut() {
                _fighterPlayer.SelectCardEnd(_pickcards);
                _actionAwaiter.Invoke();
                Hide();
            }
        }

        private void OnCardClick(int index) {
            if (_selectNumLimit < 1) {
                return;
            }

            _selectNumLimit--;
            var deck = _fighterPlayer.Deck;
            var drawNext = deck[0];
            deck.RemoveAt(0);
            // Taking the top card first means the range spans the shortened deck; its upper bound
            // is exclusive, so the returned card never lands in the last position.
            var randomArea = UnityEngine.Random.Range(0, deck.Count);
            deck.Insert(randomArea, _cardItems[index].CardId);
            _cardItems[index].Display(drawNext, false);
            _pickcards[index] = drawNext;
        }

        private void OnSelectEndClick() {
            foreach (var item in cardBoxes) {
                item.GetComponent<Button>().interactable = false;
            }

            _selectEndButton.SetText(_manager.StrCfg.Cont.WaitSelectCard);
            _selectEndButton.interactable = false;

            // Cancelling the timeout stops SelectCardEnd and the awaiter from firing a second
            // time; the panel stays shown with disabled buttons and the waiting text.
            TimerWheel.RemoveableTimer(_timerIndex);
            _fighterPlayer.SelectCardEnd(_pickcards);
            _actionAwaiter.Invoke();
        }
        
        public ActionAwaiter GetAwaiter() {
            return _actionAwaiter;
        }
    }
}
