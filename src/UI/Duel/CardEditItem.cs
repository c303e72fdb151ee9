/*
 * Shows one owned card in the deck editor's browsing grid and lets the player drag it into the
 * deck. Display looks up the card by id and fills the background, type, AP, HP, attack and name,
 * and shows the skill parts only for cards that have a skill. The shown id is kept in LastShowId.
 * The drag handlers pass it to the shared CardEditDragItem preview, and a drop over the panel's
 * DeckRect passes it to DeckEditPanel.AddDeck.
 */
using Config.Manager;
using Config.Script;
using Config.Untils;
using Extensions;
using Logics.Players;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Auxiliary.Attribute;

namespace UI.Duel
{
    /// <summary>
    /// 卡片编辑item
    /// </summary>
    public class CardEditItem : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
    {
        #region ToInspector
        /// <summary>卡片背景</summary>
        [SerializeField, FieldName("卡牌背景")]
        private Image _cardIcon;

        /// <summary>类型图片</summary>
        [SerializeField, FieldName("类型图片")]
        private Image _typeImage;

        /// <summary>AP图片</summary>
        [SerializeField, FieldName("AP图片")]
        private Image _apImage;

        /// <summary>名字文本</summary>
        [SerializeField, FieldName("名字文本")]
        private Text _nameText;

        /// <summary>血量</summary>
        [SerializeField, FieldName("血量")]
        private Image _hpImage;

        /// <summary>攻击力</summary>
        [SerializeField, FieldName("攻击力")]
        private Image _attackImage;

        /// <summary>技能触发</summary>
        [SerializeField, FieldName("技能触发")]
        private Image _skilltag;

        /// <summary>技能描述</summary>
        [SerializeField, FieldName("技能描述")]
        private Text _skilldesc;

        /// <summary>新标志</summary>
        [SerializeField, FieldName("新标志")]
        private Image _newSign;
        #endregion ToInspector

        /// <summary>卡牌配置</summary>
        private LazyScriptCfg<CardCfgs> _cardCfgs;
        /// <summary>技能配置</summary>
        private LazyScriptCfg<CardSkillCfgs> _skillCfgs;
        /// <summary>数字配置</summary>
        private LazyScriptCfg<NumberCfg> _numberCfg;
        /// <summary>龙息配置</summary>
        private LazyScriptCfg<DragonShareCfg> _dragonShareCfg;

        /// <summary>卡牌背景资源</summary>
        private LazyAssetBundle _cardBkgAsset;
        /// <summary>数字资源</summary>
        private LazyAssetBundle _numberAsset;
        /// <summary>龙息资源</summary>
        private LazyAssetBundle _dragonShareAsset;

        /// <summary>上一次展示卡牌id</summary>
        public int LastShowId { get; private set; }

        /// <summary>初始化</summary>
        public void Awake()
        {
            _cardCfgs = new LazyScriptCfg<CardCfgs>();
            _skillCfgs = new LazyScriptCfg<CardSkillCfgs>();
            _numberCfg = new LazyScriptCfg<NumberCfg>();
            _dragonShareCfg = new LazyScriptCfg<DragonShareCfg>();

            // Each bundle handle is released in OnDestroy, so every one created here needs a
            // matching Dispose call there.
            _cardBkgAsset = new LazyAssetBundle("ui", "cardbackground");
            _numberAsset = new LazyAssetBundle("ui", "number");
            _dragonShareAsset = new LazyAssetBundle("ui", "dragonshare");
        }

        /// <summary>清理</summary>
        public void OnDestroy()
        {
            _cardCfgs.Dispose();
            _skillCfgs.Dispose();
            _numberCfg.Dispose();
            _dragonShareCfg.Dispose();

            _cardBkgAsset.Dispose();
            _numberAsset.Dispose();
            _dragonShareAsset.Dispose();
        }

        /// <summary>展示</summary>
        /// <param name="cardId">卡牌id</param>
        public void Display(int cardId, bool isnew = false)
        {
            LastShowId = cardId;
            // Activating first matters: on an item that has never been active, this runs Awake,
            // which creates the config and bundle handles used below.
            gameObject.SetActive(true);

            // The SkillId is used as a key into the skill table even for cards without a skill,
            // but the skill entry is only read after the SkillId check further down.
            CardCfg card = _cardCfgs.Cont[cardId];
            CardSkillCfg skill = _skillCfgs.Cont[card.SkillId];
            NumberCfg num = _numberCfg.Cont;
            DragonShareCfg sharecfg = _dragonShareCfg.Cont;

            // Each sprite name comes from a config table indexed by a card value: the type enum
            // selects from CardTypes, Power and Hp index the medium digit sprites and Attack the
            // large ones, so a Power of 7 loads whatever name sits at index 7.
            _cardIcon.sprite = _cardBkgAsset.LoadAsset<Sprite>(card.Icon);
            _typeImage.sprite = _dragonShareAsset.LoadAsset<Sprite>(sharecfg.CardTypes[(int)card.Type]);
            _apImage.sprite = _numberAsset.LoadAsset<Sprite>(num.MediumSizedNumbers[card.Power]);
            _nameText.text = card.Name;
            _hpImage.sprite = _numberAsset.LoadAsset<Sprite>(num.MediumSizedNumbers[card.Hp]);
            _attackImage.sprite = _numberAsset.LoadAsset<Sprite>(num.LargeSizeNumbers[card.Attack]);

            // 技能触发
            _skilltag.gameObject.SetActive(card.SkillId > 0);
            // Tag and description are hidden for a SkillId of zero or below and shown otherwise,
            // so an item reused for a card without a skill drops the previous card's skill.
            _skilldesc.gameObject.SetActive(card.SkillId > 0);
            _newSign.gameObject.SetActive(isnew);
            // For a card with SkillId 0 the method stops here and leaves the hidden tag's sprite
            // and text as they were.
            if (card.SkillId < 1) return;
            _skilltag.sprite = _dragonShareAsset.LoadAsset<Sprite>(sharecfg.SkillUseTime[(int)skill.UseTime]);
            _skilldesc.text = skill.Describe;
        }

        #region 实现UnityEngine.EventSystems.IDragHandler
        /// <summary>拖拽接口</summary>
        public void OnDrag(PointerEventData eventData)
        {
            // Moves the shared preview that OnBeginDrag showed so that it follows the pointer.
            CardEditDragItem.Instance.UpdatePosition(eventData);
        }
        #endregion

        #region 实现UnityEngine.EventSystems.IBeginDragHandler
        /// <summary>拖拽开始接口</summary>
        /// <param name="eventData">事件参数</param>
        public void OnBeginDrag(PointerEventData eventData)
        {
            // The preview is built from LastShowId, so it shows the card that Display last put on
            // this item.
            CardEditDragItem.Instance.Show(LastShowId);
        }
        #endregion

        #region 实现UnityEngine.EventSystems.IEndDragHandler
        /// <summary>拖拽结束接口</summary>
        /// <param name="eventData">事件参数</param>
        public void OnEndDrag(PointerEventData eventData)
        {
            // The preview is hidden on every release, whether or not the card lands in the deck.
            CardEditDragItem.Instance.Hide();

            var deckEdit = DuelManager.Instance.DeckEditPanel;
            // Only a release inside the deck strip's rectangle, tested with the camera that
            // received the press, counts as adding. AddDeck can still refuse the card when the
            // type's slots or the AP budget are full.
            if (RectTransformUtility.RectangleContainsScreenPoint(deckEdit.DeckRect, eventData.position, eventData.pressEventCamera))
                deckEdit.AddDeck(this);
        }
        #endregion
    }
}
