/*
 * Drives the local player's side of the battle: the hand, the remaining deck and its counter, and
 * requests sent through Player.Instance.Card. Initialize loads the selected card group, or an
 * empty one during a tutorial, into Deck. Drawing takes cards off the front of Deck and animates
 * them, while server messages can overwrite both hand and deck. Turn events slide the hand up or
 * down and switch card skills and guard replacement on or off. The Tuto methods accept only the
 * card and position the tutorial asks for, and advance the tutorial themselves.
 */
using System.Collections.Generic;
using NetMsg;
using Auxiliary.Attribute;
using DG.Tweening;
using Logics.Auxiliary.TimeUtils;
using Logics.Players;
using NatCamU.Core.Utilities;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Config.Script;
using Extensions;
using System.Threading.Tasks;
using System.Linq;

namespace UI.CardBattle
{
    public class FighterPlayer : Fighter
    {
        [SerializeField] [FieldName("玩家手牌")] private Hands _hands;
        [SerializeField] [FieldName("牌组剩余数")] private Text _deckNumText;
        
        [SerializeField] [FieldName("抽卡动画controller")]
        private PlayerDrawAnimController _drawAnimController;

        public bool IsFirstDraw { get; private set; }
        private const float _handsUpY = 100f;
        private const float _handsDownY = 0f;

        [HideInInspector] public List<int> Deck;

        private bool _isManulCasting;
        public bool IsManulCasting
        {
            get => _isManulCasting;
            set
            {
                _isManulCasting = value;
                // Playing from the hand is disabled while a manual cast is in progress and enabled
                // again when it ends.
                _hands.SetPlayState(!value);
            }
        }
        
        public void Initialize(ulong offensiveId, int[] deck)
        {
            var player = Player.Instance;
            Initialize(player.PlayerId, player.Name, player.Head);
            
            Crystal.Initialize(this);
            AttackPower.Initialize(this);
            Board.Initialize(this);
            _hands.Initialize(this);

            IsFirstDraw = true;

            // Deck is a new list, so removals during drawing leave the passed array unchanged.
            Deck = new List<int>(deck);
            _deckNumText.text = $"{Deck.Count}";
        }

        public void SelectCardEnd(int[] picks)
        {
            // The picks and current Deck are reported first. The picks go into the hand only when
            // it is still empty, so a call made with cards already in hand leaves the hand
            // unchanged.
            Player.Instance.Card.PickEnd(picks, Deck);
            if (_hands.CardCount != 0)
            {
                return;
            }

            foreach(int tmpid in picks)
            {
                _hands.AddCard(tmpid);
            }
                
        }

        public async void PlayHands(int cardid, int pos)
        {
            // The hand changes only after the server answers: success removes the card, and any
            // other result returns it through PlayFailed and shows a hint.
            var msg = await Player.Instance.Card.PutOn(pos, cardid);
            if (msg.Result == PutOnResult.Success)
            {
                _hands.RemoveCard(cardid);
            }
            else
            {
                _hands.PlayFailed(cardid);
                ShowPutFailedHint(msg.Result);
            }
        }

        public void UseSkill(int pos, UseSKillTime useTime, List<int> args)
        {
            Player.Instance.Card.UseSkill(pos, useTime, args);
        }

        private void ShowPutFailedHint(PutOnResult failResult)
        {
            var hint = string.Empty;
            var cfg = _manager.StrCfg.Cont;
            switch (failResult)
            {
                        case PutOnResult.NotInTurn:
                            hint = cfg.NotInTurn;
                            break;
                        case PutOnResult.InvalidPos:
                            hint = cfg.InvalidPos;
                            break;
                        case PutOnResult.NotHasCard:
                            hint = cfg.NotHasCard;
                            break;
                        case PutOnResult.NeedMoreCurrency:
                            hint = cfg.NeedMoreCurrency;
                            break;
                        case PutOnResult.CanNotReplace:
                            hint = cfg.CanNotReplace;
                            break;
                        case PutOnResult.BeConfine:
                            hint = cfg.BeConfine;
                            break;
                    }

            _manager.ShowHint(hint);
        }

        public async override void Initialize(ActionEnterBattlefieldP msg)
        {
            List<int> cards;

            // A nonzero TutorialQuestId means a tutorial, which starts with an empty deck instead
            // of the saved card group.
            if (CardBattle.TutorialQuestId != 0)
            {
                cards = new List<int>();
            }
            else 
            {
                cards = await Player.Instance.Card.GetSelectedCardGroup();
            }

            Initialize(msg.Offensive, cards.ToArray());
        }

        public async override void PickCard()
        {
            // Shuffles, then takes the first HandsFillUpNum cards; Deck must hold at least that
            // many, or GetRange throws. With 20 cards and HandsFillUpNum 3, the loop below leaves
            // 17.
            Deck.Shuffle();
            var list = Deck.GetRange(0, HandsFillUpNum);
            for (var i = 0; i < HandsFillUpNum; i++)
            {
                Deck.RemoveAt(0);
            }

            await _drawAnimController.DrawCard(list);
            _deckNumText.text = $"{Deck.Count}";
            IsFirstDraw = false;
        }

        /// <summary>
        /// 全局事件：回合开始，手牌上移，激活卡牌技能
        /// </summary>
        public override void OnEnterTurn()
        {
            _hands.SetPlayState(true);
            ((RectTransform) _hands.transform).DOAnchorPosY(_handsUpY, 0.4f);
            foreach (var box in _board.Boxs)
            {
                var card = box.Card;
                if (card == null)
                {
                       continue;
                }

                var skill = card.Skill;
                // Only cards with a manual skill used in their own round get the skill mark, and a
                // forbidden skill keeps it off.
                bool hasSkill = skill.UseTime == SkillUseTime.SelfRound && skill.UseType == SkillUseType.Manual;
                bool forbidSkill = card.IsForbidSKill;
                if (hasSkill && !forbidSkill)
                {
                        card.SetHasSkill(true);
                }
            }

            // Guard replacement on the board is refreshed with the number of Guard cards in hand.
            _board.RefreshGuardReplace(_hands.CardCountByType(CardType.Guard));
        }

        public override void OnAutoFightBegin()
        {
            _hands.SetPlayState(false);
            ((RectTransform) _hands.transform).DOAnchorPosY(_handsDownY, 0.4f);
            // Auto fight reverses OnEnterTurn: hand play off, hand back down to y 0, skill marks
            // cleared, and guard replacement refreshed with zero.
            _board.Boxs.ForEach(box => box.Card?.SetHasSkill(false));
            _board.RefreshGuardReplace(0);
        }
        
        public override async Task PutOnCard(int cardid, int pos)
        {
            var cfg = _manager.CardCfgs.Cont[cardid];
            var skillCfg = _manager.CardSkillCfgs.Cont[cfg.SkillId];
            bool isManual = skillCfg.UseType == SkillUseType.Manual;
            // The play panel opens before placement for manual skills that fire at once or in the
            // player's own round. Once placement finishes, its items are shown if it is still
            // visible.
            bool isTimeCondition = skillCfg.UseTime == SkillUseTime.Immediate ||
                                   skillCfg.UseTime == SkillUseTime.SelfRound;
            if (isManual && isTimeCondition)
            {
                _manager.PlayCardPanelPlayer.Display(pos);
            }

            await Board.AddCard(cardid, pos);
            if (_manager.PlayCardPanelPlayer.IsVisible)
            {
                _manager.PlayCardPanelPlayer.ShowItems(true);
            }
            _board.RefreshGuardReplace(_hands.CardCountByType(CardType.Guard));
        }

        public override async Task ReturnCard(int pos)
        {
            // The id is read before the board slot is cleared, so the same card can go back into
            // the hand.
            var cardid = _board.Boxs[pos].Card.CardId;
            _board.RemoveCard(pos);
            _hands.AddCard(cardid);
            await AsyncTools.GetAwaiter();
        }
        
        public async void TutoPlayHands(int cardid, int pos)
        {
            var manager = CardBattle.Instance;
            // Any card or position other than the one the tutorial requires is refused through
            // PlayFailed, and nothing is placed.
            if (cardid == manager.NeedPutCardId && pos == manager.NeedPutPos)
            {
                _hands.RemoveCard(cardid);
                var cfg = manager.CardCfgs.Cont[cardid];
                var skillCfg = manager.CardSkillCfgs.Cont[cfg.SkillId];
                // Here the panel opens for the zero value of SkillUseType with Immediate timing,
                // which is a different test from the one in PutOnCard.
                bool isDefaultType = skillCfg.UseType == default(SkillUseType);
                bool isTimeCondition = skillCfg.UseTime == SkillUseTime.Immediate;
                if (isDefaultType && isTimeCondition)
                {
                    manager.PlayCardPanelPlayer.Display(pos);
                }

                // A card already in the target box goes back to the hand before the new one is
                // placed.
                if (_board.Boxs[pos].Card != null)
                {
                    _hands.AddCard(_board.Boxs[pos].Card.CardId);
                    _board.RemoveCard(pos);
                }
                // With no server round trip, the card's power is taken from the usable attack
                // power locally.
                _attackPower.ModifyCanUseAp(-cfg.Power);
                await _board.AddCard(cardid, pos);
                _board.RefreshGuardReplace(_hands.CardCountByType(CardType.Guard));
                // The tutorial advances either through the panel's item callback, or at once when
                // no panel is showing.
                if (manager.PlayCardPanelPlayer.IsVisible)
                {
                    manager.PlayCardPanelPlayer.TutoShowItems(manager.ExecuteTutorial);
                }
                else
                {
                    manager.ExecuteTutorial();
                }
            }
            else
            {
                _hands.PlayFailed(cardid);
            }
        }
        public void HowToPutHand(int cardId, int pos)
        {
            BoardBox box = _board.Boxs[pos];
            _board.ShowTutoArrow(pos);
            _hands.ShowTutoHand(cardId, box.GetComponent<RectTransform>());
        }

        public async Task PickCardTuto()
        {
            // Unlike PickCard, this does not shuffle, so the tutorial always deals the first
            // HandsFillUpNum cards in deck order.
            var picks = Deck.GetRange(0, HandsFillUpNum);
            for (var i = 0; i < HandsFillUpNum; i++)
            {
                Deck.RemoveAt(0);
            }

            await _drawAnimController.DrawCard(picks);
            foreach (var pick in picks)
            {
                _hands.AddCard(pick);
            }

            IsFirstDraw = false;
            ((RectTransform) _hands.transform).DOAnchorPosY(_handsDownY, 0.4f);

        }
        public void OnPickUpEndMsg(ActionPickUpEndP msg)
        {
            Debug.LogWarning($"{msg.Deck.Count} {msg.Hand.Count}");
            if (_manager.SelectCardPanel.IsVisible)
            {
                _manager.SelectCardPanel.Hide();
                
            }
            // A message with an empty hand closes the selection panel but keeps the current hand
            // and deck. Otherwise both are replaced with the server's lists.
            if (msg.Hand.Count == 0)
            {
                return;
            }
            _hands.RemoveAllCards();

            foreach (var card in msg.Hand)
            {
                _hands.AddCard((int)card);
            }

            Deck.Clear();
            foreach (var card in msg.Deck)
            {
                Deck.Add((int)card);
            }
        }

        public async Task OnPickUpSpMsg(ActionPickUpSP msg)
        {
            // Each picked id removes one matching entry from Deck, so an id listed twice removes
            // two copies. An empty pick list changes nothing.
            var card = msg.Picks.Select(x => (int)x).ToList();
            if (card.Count == 0)
            {
                return;
            }

            foreach (var c in card)
            {
                Deck.Remove(c);
            }
            await _drawAnimController.DrawCard(card);
            _deckNumText.text = $"{Deck.Count}";
            foreach (var c in card)
            {
                _hands.AddCard(c);
            }
            ((RectTransform) _hands.transform).DOAnchorPosY(_handsDownY, 0.4f);
        }
        
        public async Task OnReviveSpMsg(ActionReviveSP msg)
        {
            var cardid = (int)msg.CardId;
            // A revived card is animated and added to the hand without touching Deck or its
            // counter.
            await _drawAnimController.DrawCard(new List<int>{cardid});
            _hands.AddCard(cardid);
        }
    }
}
