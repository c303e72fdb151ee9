/*
 * Drives one card in the player's hand. It fills its visuals from the card and skill config
 * tables, slides up and opens an enlarged preview when held, and can be dragged onto the board to
 * be played. Initialize must run first, because it caches the battle manager and the player
 * board's rect that the other methods use. A drag passes through OnBeginDrag, OnDrag and
 * OnEndDrag, and hands the visuals to the shared CardBoardDragItem once the pointer reaches the
 * board; DragToBoardBox records the box the drop will use. The card is pooled: Recycle hides and
 * unparents it, and InitializeById fills it again.
 */
using System;
using Auxiliary.Algorithm;
using Auxiliary.Attribute;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using System.Collections;
using Config.Script;
using Logics.Auxiliary.TimeUtils;

namespace UI.CardBattle
{
    public class HandCard: CardBase, IRecyclable, IDisposable, IPointerUpHandler, IPointerDownHandler,
        IDragHandler, IBeginDragHandler, IEndDragHandler
    {
        [SerializeField,FieldName("描边")]      private Image               _outlineImage;
        [SerializeField,FieldName("卡牌背景")]  private Image               _iconImage;
        [SerializeField,FieldName("行动点数字")]private Image               _powerImage;
        [SerializeField,FieldName("卡牌类型文字图片")]private Image          _cardTypeImage;
        [SerializeField,FieldName("卡牌名字")]  private Text                _nameText;
        [SerializeField,FieldName("卡牌技能标签")]private Image             _skillTagImage;
        [SerializeField,FieldName("卡牌技能描述")]private Text              _skillDescText;
        [SerializeField,FieldName("卡牌攻击")]  private Image               _attackImage;
        [SerializeField,FieldName("卡牌生命")]  private Image               _hpImage;
        [SerializeField,FieldName("可换牌箭头")]  private Image             _centerArrowImage;
        
        private CardBattle          _manager;
        /// <summary>
        /// Only while this is true can the card be dragged and played; SetPlayState also ties the
        /// outline's visibility to it.
        /// </summary>
        private bool                _playState;
        /// <summary>
        /// Box the card is currently dragged over; cleared at each drag start and read when the
        /// drag ends.
        /// </summary>
        private BoardBox            _dragInBoardBox;
        private const float         _clickDelayTime = 0.3f;
        /// <summary>
        /// Slide-up tween built on the first press and never auto-killed, so later presses restart
        /// it and releases reverse it.
        /// </summary>
        private Tweener             _slideUpTwer;
        private Coroutine           _clickCo;
        /// <summary>
        /// The player board's rect, used to detect the first drag frame whose pointer is over the
        /// board.
        /// </summary>
        private RectTransform       _boardRect;
        
        public HandCard Initialize()
        {
            // Every later method reads _manager, so this must run before InitializeById or any
            // pointer event.
            _manager = CardBattle.Instance;
            _outlineImage.type = Image.Type.Sliced;
            _boardRect = _manager.GetFighter(FighterType.Player).Board.GetComponent<RectTransform>();
            return this;
        }
        
        public void InitializeById(int cardId)
        {
            // Looks the card up by id and copies its values into the CardBase properties; the
            // skill is then looked up by the card's SkillId in the skill table.
            Cfg = _manager.CardCfgs.Cont[cardId];
            
            CardId = Cfg.Id;
            Power = Cfg.Power;
            CardType = Cfg.Type;
            Attribute = Cfg.Property;
            
            Name = Cfg.Name;
            Attack = Cfg.Attack;
            Health = Cfg.Hp;
            Skill = _manager.CardSkillCfgs.Cont[Cfg.SkillId];
            
            // A pooled card is left inactive by Recycle, so filling it also shows it again.
            gameObject.SetActive(true);
        }

        public void SetPlayState(bool state)
        {
            _playState = state;
            _outlineImage.gameObject.SetActive(state);
        }

        public void OnPlayFailed()
        {
            // Undoes the fade OnDrag applied when the card reached the board, so a rejected card
            // reappears in the hand.
            AlphaShow();
        }

        public void CheckIntoBattle()
        {
            _outlineImage.gameObject.SetActive(true);
        }

        public void CheckCanReplace()
        {
            _centerArrowImage.gameObject.SetActive(true);
        }
        
        public void DragToBoardBox(BoardBox box = null)
        {
            _dragInBoardBox = box;
        }

        public void ShowTutoHand(RectTransform boxRect)
        {
            var handObj = _manager.HandObj;
            var handObjRect = (RectTransform) handObj.transform;
            handObj.transform.SetParent(transform, false);
            handObj.transform.localScale = Vector3.one * 2;
            handObj.SetActive(true);
            // The box is briefly reparented under this card with its world position kept, so its
            // anchoredPosition reads in the card's space. The target is then the box's x shifted
            // left by half the card width, and its y raised by the box's height.
            var tempParent = boxRect.parent;
            var tempIndex = boxRect.GetSiblingIndex();
            boxRect.SetParent(transform, true);
            var pos = new Vector2((boxRect.anchoredPosition.x - ((RectTransform) transform).sizeDelta.x / 2),
                boxRect.anchoredPosition.y + boxRect.sizeDelta.y);
            // Puts the box back under its old parent at its old sibling index, so the board's
            // layout is unchanged.
            boxRect.SetParent(tempParent, true);
            boxRect.SetSiblingIndex(tempIndex);
            // The hint hand moves to the target over one second and restarts forever.
            handObjRect.DOAnchorPos(pos, 1).SetLoops(-1);
        }

        private void AlphaHide()
        {
            // Vector4.zero converts to transparent black, so the card vanishes while its objects
            // stay active.
            _iconImage.color =          Vector4.zero;
            _powerImage.color =         Vector4.zero;
            _cardTypeImage.color =      Vector4.zero;
            _nameText.color =           Vector4.zero;
            _skillTagImage.color =      Vector4.zero;
            _skillDescText.color =      Vector4.zero;
            _attackImage.color =        Vector4.zero;
            _hpImage.color =            Vector4.zero;
            _outlineImage.color =       Vector4.zero;
            _centerArrowImage.color =   Vector4.zero;
        }

        private void AlphaShow()
        {
            // Vector4.one converts to opaque white, which shows every part with no tint.
            _iconImage.color =          Vector4.one;
            _powerImage.color =         Vector4.one;
            _cardTypeImage.color =      Vector4.one;
            _nameText.color =           Vector4.one;
            _skillTagImage.color =      Vector4.one;
            _skillDescText.color =      Vector4.one;
            _attackImage.color =        Vector4.one;
            _hpImage.color =            Vector4.one;
            _outlineImage.color =       Vector4.one;
            _centerArrowImage.color =   Vector4.one;
        }
        
        protected override void UpdateUiAttack()
        {
            // Attack uses the large number sprites, while hp and power use the medium ones.
            _attackImage.sprite= _manager.GetNumberAsset<Sprite>(NumSize.Large, Attack);
        }

        protected override void UpdateUiAttribute()
        {
        }

        protected override void UpdateUiCardType()
        {
            // The CardType enum value indexes the CardTypes name array, whose entry names the
            // sprite to load.
            _cardTypeImage.sprite = _manager.GetDragonShareAsset<Sprite>(_manager.DragonShareCfg.Cont.CardTypes[(int) CardType]);
        }

        protected override void UpdateUiHp()
        {
            _hpImage.sprite = _manager.GetNumberAsset<Sprite>(NumSize.Medium, Health);
        }

        protected override void UpdateUiName()
        {
            _nameText.text = Name;
        }

        protected override void UpdateUiIcon()
        {
            var cfg = _manager.CardCfgs.Cont[CardId];
            _iconImage.sprite = _manager.GetCardBkgAsset<Sprite>(cfg.Icon);
        }

        protected override void UpdateUiPower()
        {
            _powerImage.sprite = _manager.GetNumberAsset<Sprite>(NumSize.Medium, Power);
        }

        protected override void UpdateUiSkill()
        {
            // An empty description hides both the tag and the text, and the return skips loading a
            // tag sprite.
            _skillTagImage.gameObject.SetActive(Skill.Describe!=string.Empty);
            _skillDescText.gameObject.SetActive(Skill.Describe!=string.Empty);
            if(Skill.Describe==string.Empty)
                return;
            _skillDescText.text = Skill.Describe;
            _skillTagImage.sprite = _manager.GetDragonShareAsset<Sprite>(_manager.DragonShareCfg.Cont.SkillUseTime[(int) Skill.UseTime]);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (_slideUpTwer == null)
            {
                // Moves to a local Y of 100 over _clickDelayTime; it is created paused and only UC
                // starts it.
                _slideUpTwer = transform.DOLocalMoveY(100, _clickDelayTime).Pause().SetAutoKill(false)
                    .SetEase(Ease.OutQuint);
            }
            // Held longer than _clickDelayTime, UC finishes and opens the preview; released
            // sooner, OnPointerUp stops it first.
            _clickCo = StartCoroutine(UC());
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // Slides the card back, stops UC so the preview can't open late, and closes the
            // preview if it is already open.
            _slideUpTwer.PlayBackwards();
            StopCoroutine(_clickCo);
            if (_manager.ViewCardPanel.IsVisible)
            {
                _manager.ViewCardPanel.Hide();
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if(!(_playState))
                return;
            CardBoardDragItem.Instance.UpdatePosition(eventData);
            // Once the drag item is showing, this card does nothing more, so the block below runs
            // only on the first frame the pointer is over the board.
            if(CardBoardDragItem.Instance.gameObject.activeInHierarchy)
                return;
            if (RectTransformUtility.RectangleContainsScreenPoint(_boardRect, 
                eventData.position, eventData.pressEventCamera))
            {
                // Drops the press state and fades this card out, so the drag item seems to carry
                // it onto the board.
                OnPointerUp(eventData);
                AlphaHide();
                CardBoardDragItem.Instance.gameObject.SetActive(true);
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if(!(_playState))
                return;
            CardBoardDragItem.Instance.SetShowCard(CardId);
            // Clears a box left over from an earlier drag, so only a box reached during this drag
            // can receive the drop.
            _dragInBoardBox = null;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            CardBoardDragItem.Instance.Hide();
            
            // An unplayable card or a drop outside every box restores the card's visuals and plays
            // nothing.
            if(!(_playState) || _dragInBoardBox == null)
            {
                AlphaShow();
                return;
            }
            var boxPos = _dragInBoardBox.Position;
            var localPlayer = (FighterPlayer) _manager.Fighters[(int) FighterType.Player];

            // When TutorialQuestId is 0 the normal PlayHands runs; any other value sends the play
            // through TutoPlayHands.
            if (CardBattle.TutorialQuestId == 0)
                localPlayer.PlayHands(CardId, boxPos);
            else
                localPlayer.TutoPlayHands(CardId, boxPos);
        }

        public void Recycle()
        {
            gameObject.SetActive(false);
            // Restores full alpha, so a card freed while faded doesn't come back invisible from
            // the pool.
            AlphaShow();
            transform.SetParent(null, false);
        }

        public void Dispose()
        {
            Destroy(gameObject);
        }

        private IEnumerator UC()
        {
            // Restart plays the slide from its start. The coroutine waits for it to finish, so the
            // preview opens only after a full hold.
            _slideUpTwer.Restart(true);
            yield return _slideUpTwer.WaitForCompletion();
            _manager.ViewCardPanel.Display(CardId);
        }
    }
}//end of namespace UI.CardBattle
