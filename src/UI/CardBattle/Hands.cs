/*
 * Keeps the HandCard objects that form the player's hand, taken from and returned to the manager's
 * CardHandsList pool. Every add or remove lays the hand out again as a fan, using two curves for
 * height and tilt. The stored play state is copied onto each new card so it matches the rest of
 * the hand. Initialize must run before AddCard, which reads the manager.
 */
using System.Collections.Generic;
using System.Linq;
using Auxiliary.Algorithm;
using Auxiliary.Attribute;
using Config.Script;
using DG.Tweening;
using UnityEngine;

namespace UI.CardBattle
{
    public class Hands: MonoBehaviour
    {
        /// <summary>
        /// A card's list index is its slot in the fan, from left to right.
        /// </summary>
        private readonly List<HandCard>  _hands = new List<HandCard>();
        private CardBattle          _manager;
        private FighterPlayer       _fighterPlayer;
        private bool                _isPlayState;
        
        [SerializeField,FieldName("中间凸起曲线")]   private AnimationCurve      _upLiftCurve;
        [SerializeField,FieldName("中间凹陷曲线")]   private AnimationCurve      _depressCurve;
        
        /// <summary>
        /// In RefreshCardPos each cap is integer-divided by 6 and scaled by the card count: 10/6 is
        /// 1, 20/6 is 3 and 250/6 is 41, so six cards give 6, 18 and 246.
        /// </summary>
        private const int           _maxOffsetAngle = 10;
        private const int           _maxOffsetY = 20;
        private const int           _maxOffsetX = 250;
        

        public void Initialize(FighterPlayer fighter)
        {
            _manager = CardBattle.Instance;
            _fighterPlayer = fighter;
        }

        public void AddCard(int cardid)
        {
            var newCard = _manager.CardHandsList.Alloc();
            newCard.InitializeById(cardid);
            newCard.transform.SetParent(transform, false);
            // A zero duration sets the half scale at once.
            newCard.transform.DOScale( 0.5f, 0);
            _hands.Add(newCard);
            // Gives a card added mid-turn the same playability as the cards already held.
            newCard.SetPlayState(_isPlayState);
            RefreshCardPos();
        }

        public void RemoveCard(int cardid)
        {
            // Takes the first card with this id, so with duplicates only one is removed per call.
            var handCard = _hands.Find(e => e.CardId == cardid);
            _manager.CardHandsList.Free(handCard);
            _hands.Remove(handCard);
            
            RefreshCardPos();
        }

        public void RemoveAllCards()
        {
            // The count is read once because each RemoveCard shrinks the list, which is why index
            // 0 is removed every pass.
            var oldCount = _hands.Count;
            for (int i = 0; i < oldCount; i++)
            {
                RemoveCard(_hands[0].CardId);
            }
        }

        public int CardCountByType(CardType type)
        {
            return _hands.Count(x => x.CardType == type);
        }
        
        public int CardCount => _hands.Count;

        public void SetPlayState(bool state)
        {
            _isPlayState = state;
            foreach (var hand in _hands)
            {
                hand.SetPlayState(state);
            }
        }

        public void PlayFailed(int cardId)
        {
            _hands.Find(e => e.CardId == cardId).OnPlayFailed();
        }

        public void CheckCardIntoBattle()
        {
            foreach (var card in _hands)
            {
                card.CheckIntoBattle();
            }
        }

        public void CheckCardReplace()
        {
            foreach (var card in _hands)
            {
                card.CheckCanReplace();
            }
        }
        
        private void RefreshCardPos()
        {
            var cardsCount = _hands.Count;
            switch (cardsCount)
            {
                case 0:
                    return;
                case 1:
                    _hands[0].transform.localPosition = Vector3.zero;
                    _hands[0].transform.localEulerAngles = Vector3.zero;
                    return;
            }
            
            var offsetAngle = _maxOffsetAngle / 6 * _hands.Count;
            var offsetY = _maxOffsetY / 6 * _hands.Count;
            var offsetX = _maxOffsetX / 6 * _hands.Count;
            var minT = _depressCurve.keys[0].time;
            // t runs evenly from the depress curve's first key time to one unit past it. The same
            // step spreads x evenly from -offsetX to +offsetX.
            var stepT = 1f / (_hands.Count - 1);
            for (int i = 0; i < _hands.Count; i++)
            {
                var t = minT + i * stepT;
                // With three cards, offsetX is 123 and stepT is 0.5, so x is -123, 0 and 123.
                float x = -offsetX + stepT * 2f * offsetX * i;
                float y = _upLiftCurve.Evaluate(t)*offsetY;
                // The tilt's sign flips at t = 0, so cards on either side of that point lean
                // opposite ways.
                float z = _depressCurve.Evaluate(t)*offsetAngle * (t>0 ? -1: 1);
                _hands[i].transform.localPosition = new Vector3(x, y);
                _hands[i].transform.localEulerAngles = new Vector3(0, 0, z);
            }
        }

        public void ShowTutoHand(int cardid, RectTransform boxRect)
        {
            // Turns every card off and then enables just the one the hint points at.
            SetPlayState(false);

            var hCard = _hands.Find(x => x.CardId == cardid);
            hCard.SetPlayState(true);
            hCard.ShowTutoHand(boxRect);
        }
    }
}//end of namespace UI.CardBattle
