/*
 * Represents one slot of the deck strip, shown either as an empty vanguard or guard placeholder or
 * as the card placed there. DeckEditPanel creates these items through its pool and calls
 * Initialize once to wire the child components and the owning panel. After that the panel switches
 * each item between DisplaySlot and DisplayCard as the deck changes. A filled slot is removed
 * through DeckEditPanel.RemoveDeck, either by clicking it or by dropping it on the card container
 * area. Empty slots are non-interactive and start no drag preview.
 */
using System;
using Auxiliary.Algorithm;
using Config.Manager;
using Config.Script;
using Config.Untils;
using Extensions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.Duel
{
    public class DeckEditItem : MonoBehaviour, IRecyclable, IDisposable, IDragHandler, IBeginDragHandler, IEndDragHandler
    {
        /// <summary>类型背景图片</summary>
        private Image _typeBkgImg;

        /// <summary>点击按钮</summary>
        private Button _clickButton;

        /// <summary>图标遮罩</summary>
        private Image _emptyMaskImg;

        /// <summary>ap消耗图标</summary>
        private Image _apCostImg;

        /// <summary>卡牌名字</summary>
        private Text _cardNameText;

        /// <summary>卡牌图标</summary>
        private Image _cardIcon;

        /// <summary>上次显示卡片id</summary>
        public int LastShowId { get; private set; }

        /// <summary>是否可交互</summary>
        private bool Interactable
        {
            // The button's interactable flag doubles as the filled/empty state: DisplayCard sets
            // it, DisplaySlot clears it, and the drag handlers check it.
            get { return _clickButton.interactable; }
            set { _clickButton.interactable = value; }
        }

        /// <summary>卡牌配置</summary>
        private LazyScriptCfg<CardCfgs> _cardCfgs;

        /// <summary>数字配置</summary>
        private LazyScriptCfg<NumberCfg> _numCfg;

        /// <summary>对战配置</summary>
        private LazyScriptCfg<DuelCfg> _duelCfg;

        /// <summary>数字资源</summary>
        private LazyAssetBundle _numberAsset;

        /// <summary>卡牌板图标资源</summary>
        private LazyAssetBundle _boardIconAsset;

        /// <summary>卡组编辑界面</summary>
        private DeckEditPanel _deckEditPanel;

        /// <summary>初始化></summary>
        public DeckEditItem Initialize(DeckEditPanel deckEditPanel)
        {
            // Components are found by position. The root holds the type background Image and the
            // Button, and children 0 to 3 must be the empty mask, AP cost, name text and card icon
            // in that order.
            _typeBkgImg = GetComponent<Image>();
            _clickButton = GetComponent<Button>();
            _emptyMaskImg = transform.GetChildComponent<Image>(0);
            _apCostImg = transform.GetChildComponent<Image>(1);
            _cardNameText = transform.GetChildComponent<Text>(2);
            _cardIcon = transform.GetChildComponent<Image>(3);

            _cardCfgs = new LazyScriptCfg<CardCfgs>();
            _numCfg = new LazyScriptCfg<NumberCfg>();
            _duelCfg = new LazyScriptCfg<DuelCfg>();
            _numberAsset = new LazyAssetBundle("ui", "number");
            _boardIconAsset = new LazyAssetBundle("ui", "dragonboardicon");

            // The panel reference is stored before the listener is added because the click calls
            // back into the panel to remove this item.
            _deckEditPanel = deckEditPanel;
            _clickButton.AddListener(() =>
            {
                _deckEditPanel.RemoveDeck(this);
            });

            // Returning the item lets the pool factory initialize it and hand it back in one
            // expression.
            return this;
        }

        /// <summary>销毁时</summary>
        public void OnDestroy()
        {
            _cardCfgs.Dispose();
            _numCfg.Dispose();
            _duelCfg.Dispose();
            _numberAsset.Dispose();
            _boardIconAsset.Dispose();
        }

        /// <summary>显示空槽位</summary>
        /// <param name="type">类型</param>
        public void DisplaySlot(CardType type)
        {
            gameObject.SetActive(true);

            _emptyMaskImg.gameObject.SetActive(true);
            _apCostImg.gameObject.SetActive(false);
            _cardNameText.gameObject.SetActive(false);
            _cardIcon.gameObject.SetActive(false);
            // The background comes from DuelCfg's DeckEditBkgs indexed by the type enum, so
            // Vanguard and Guard each need an entry there.
            _typeBkgImg.sprite = _duelCfg.Cont.DeckEditBkgs[(int)type];

            // LastShowId is left unchanged here, so a later DisplayCard of the same card can skip
            // reloading its sprites.
            Interactable = false;
        }

        /// <summary>显示卡牌</summary>
        /// <param name="cardId">卡牌id</param>
        public void DisplayCard(int cardId)
        {
            gameObject.SetActive(true);

            _emptyMaskImg.gameObject.SetActive(false);
            _apCostImg.gameObject.SetActive(true);
            _cardNameText.gameObject.SetActive(true);
            _cardIcon.gameObject.SetActive(true);

            Interactable = true;

            // Showing the same id again reuses the AP sprite, name and icon already set; only a
            // new id reloads them.
            if (cardId == LastShowId) return;
            LastShowId = cardId;

            CardCfg card = _cardCfgs.Cont[cardId];
            _apCostImg.sprite = _numberAsset.LoadAsset<Sprite>(_numCfg.Cont.SmallSizedNumbers[card.Power]);
            // A line break goes between every character so the name reads vertically; a
            // three-character name becomes three lines.
            _cardNameText.text = string.Join("\n", card.Name.ToCharArray());
            _cardIcon.sprite = _boardIconAsset.LoadAsset<Sprite>(card.BoardIcon);
        }
        #region 实现System.IDisposable
        /// <summary>释放接口</summary>
        public void Dispose()
        {
            // Destroys the whole GameObject, which runs OnDestroy and releases the config and
            // bundle handles.
            Destroy(gameObject);
        }
        #endregion

        #region 实现Auxiliary.Algorithm.IRecyclable
        /// <summary>卡牌回收接口</summary>
        public void Recycle()
        {
            // The pooled item is deactivated and detached so that it leaves the strip's layout
            // until it is reparented.
            gameObject.SetActive(false);
            transform.SetParent(null);
        }
        #endregion

        #region 实现UnityEngine.EventSystems.IDragHandler
        /// <summary>拖拽接口</summary>
        public void OnDrag(PointerEventData eventData)
        {
            if (Interactable == false) return;
            CardEditDragItem.Instance.UpdatePosition(eventData);
        }
        #endregion

        #region 实现UnityEngine.EventSystems.IBeginDragHandler
        /// <summary>拖拽开始接口</summary>
        /// <param name="eventData">事件参数</param>
        public void OnBeginDrag(PointerEventData eventData)
        {
            // Empty slots start no preview; their LastShowId may still hold the id of a card that
            // was removed from the deck.
            if (Interactable == false) return;
            CardEditDragItem.Instance.Show(LastShowId);
        }
        #endregion

        #region 实现UnityEngine.EventSystems.IEndDragHandler
        /// <summary>拖拽结束接口</summary>
        /// <param name="eventData">事件参数</param>
        public void OnEndDrag(PointerEventData eventData)
        {
            CardEditDragItem.Instance.Hide();

            // Only a drop over the card container area removes the card; a release anywhere else
            // just hides the preview.
            if (RectTransformUtility.RectangleContainsScreenPoint(_deckEditPanel.CardRect, eventData.position, eventData.pressEventCamera))
                _deckEditPanel.RemoveDeck(this);
        }
        #endregion
    }
}
