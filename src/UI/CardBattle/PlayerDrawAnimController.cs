/*
 * Runs the player-side draw animation and also shows each drawn card. On the first draw it uses
 * the base drawing sequence. Otherwise each step shows the next card id on _cardItem and fires the
 * normaldrawing trigger. When the draws run out, PlayPileIn closes the pile. On a first draw with
 * TutorialQuestId 0, it waits for the card selection panel before releasing the awaiter.
 */
using Auxiliary.Attribute;
using System.Collections.Generic;
using UI.CardBattle;
using UnityEngine;

namespace UI.CardBattle
{
    public class PlayerDrawAnimController : DrawAnimController
    {
        [SerializeField]
        [FieldName("玩家")]
        private FighterPlayer _fighterPlayer;
        [SerializeField]
        [FieldName("玩家抽到的卡展示")]
        private CardNormal _cardItem;
        private List<int> _drawedCard;

        protected override void Awake()
        {
            base.Awake();
            _drawedCard      = new List<int>();
        }

        public Auxiliary.Awaiters.ActionAwaiter DrawCard(List<int> cards)
        {
            // The card ids are copied into this list, so later changes to the caller's list do not
            // change the cards shown.
            _drawedCard.Clear();
            _drawedCard.AddRange(cards);
            if (_fighterPlayer.IsFirstDraw)
            {
                return base.DrawCard(_drawedCard.Count);
            }
            NeedDrawtimes = _drawedCard.Count;
            PlayPileOut();
            PlayNormalDrawing();
            return _actionAwaiter;
        }

        protected override async void PlayPileIn()
        {
            Animator.SetBool("drawstate", false);
            _cardItem.ShowOutLine(false);
            if (_fighterPlayer.IsFirstDraw && CardBattle.TutorialQuestId == 0)
            {
                await CardBattle.Instance.SelectCardPanel.DisPlay(_drawedCard);
            }
            _actionAwaiter.Invoke();
        }

        private void PlayNormalDrawing()
        {
            // The index is the card count minus the draws left. With 3 cards, NeedDrawtimes of 3,
            // 2 and 1 picks indexes 0, 1 and 2.
            int cardId = _drawedCard[_drawedCard.Count - NeedDrawtimes];
            _cardItem.Display(cardId, true);
            Animator.SetTrigger("normaldrawing");
        }

        protected override void CheckDrawTimes()
        {
            NeedDrawtimes--;
            if (NeedDrawtimes > 0)
            {
                if (_fighterPlayer.IsFirstDraw)
                {
                    PlayFirstDrawing();
                    return;
                }

                PlayNormalDrawing();
                return;
            }
            PlayPileIn();
        }
    }
}
