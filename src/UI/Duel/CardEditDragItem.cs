/*
 * Shows one floating card preview that follows the pointer while a card is being dragged. The
 * single instance is built on the first read of Instance from the duel asset bundle, placed under
 * the shared UI canvas, and given its own lazy config and asset-bundle handles. Show fills every
 * widget from the card, skill, number and shared configs. UpdatePosition moves the preview with
 * each pointer event, and Hide deactivates it without destroying it. When the object is destroyed,
 * the static reference is cleared and every handle is released, so the next Instance access builds
 * a fresh copy.
 */
using System;
using Auxiliary.Utils;
using Config.Manager;
using Config.Script;
using Config.Untils;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UI.Duel
{
    public class CardEditDragItem : MonoBehaviour
    {
        [SerializeField]
        [Auxiliary.Attribute.FieldName("卡牌背景")]
        private UnityEngine.UI.Image _cardIcon;

        [SerializeField]
        [Auxiliary.Attribute.FieldName("类型图片")]
        private UnityEngine.UI.Image _typeImage;

        [SerializeField]
        [Auxiliary.Attribute.FieldName("AP图片")]
        private UnityEngine.UI.Image _apImage;

        [SerializeField]
        [Auxiliary.Attribute.FieldName("名字文本")]
        private UnityEngine.UI.Text _nameText;

        [SerializeField]
        [Auxiliary.Attribute.FieldName("血量")]
        private UnityEngine.UI.Image _hpImage;

        [SerializeField]
        [Auxiliary.Attribute.FieldName("攻击力")]
        private UnityEngine.UI.Image _attackImage;

        [SerializeField]
        [Auxiliary.Attribute.FieldName("技能触发")]
        private UnityEngine.UI.Image _skilltag;

        [SerializeField]
        [Auxiliary.Attribute.FieldName("技能描述")]
        private UnityEngine.UI.Text _skilldesc;

        /// <summary>
        /// Static singleton reference; it is null until Instance is first read, and null again
        /// after OnDestroy.
        /// </summary>
        private static CardEditDragItem _item;
        /// <summary>
        /// RectTransform of the canvas this item sits under; it serves as the plane for converting
        /// pointer positions to world positions.
        /// </summary>
        private RectTransform _mainRTrans;

        private LazyScriptCfg<CardCfgs> _cardCfgs;
        private LazyScriptCfg<CardSkillCfgs> _skillCfgs;
        private LazyScriptCfg<NumberCfg> _numberCfg;
        private LazyScriptCfg<DragonShareCfg> _dragonShareCfg;

        private LazyAssetBundle _cardBkgAsset;
        private LazyAssetBundle _numberAsset;
        private LazyAssetBundle _dragonShareAsset;

        public static CardEditDragItem Instance
        {
            get
            {
                // Unity's overloaded null check also treats a destroyed object as null, so a
                // destroyed preview is rebuilt here.
                if (_item == null)
                {
                    _item = Init();
                }
                return _item;
            }
        }

        private static CardEditDragItem Init()
        {
            var go = GameObject.Instantiate(DuelManager.Instance.DuelAsset.LoadAsset<GameObject>("CardEditDragItem"));
            var item = go.GetComponent<CardEditDragItem>();
            // worldPositionStays is false so the prefab keeps its local layout under the canvas
            // instead of its world position.
            go.transform.SetParent(UI.Common.UICanvasHelper.Canvas.transform,false);

            // Read after SetParent, so this is the canvas's RectTransform, not the item's own.
            item._mainRTrans = go.transform.parent.GetComponent<RectTransform>();
            item._cardCfgs = new LazyScriptCfg<CardCfgs>();
            item._skillCfgs = new LazyScriptCfg<CardSkillCfgs>();
            item._numberCfg = new LazyScriptCfg<NumberCfg>();
            item._dragonShareCfg = new LazyScriptCfg<DragonShareCfg>();

            item._cardBkgAsset = new LazyAssetBundle("ui", "cardbackground");
            item._numberAsset = new LazyAssetBundle("ui", "number");
            item._dragonShareAsset = new LazyAssetBundle("ui", "dragonshare");

            return item;
        }
        
        /// <summary>
        /// 给出图片
        /// </summary>
        /// <param name="cardId"></param>
        public void Show(int cardId)
        {
            gameObject.SetActive(true);
            var cardCfg = _cardCfgs.Cont[cardId];
            var skillCfg = _skillCfgs.Cont[cardCfg.SkillId];
            var numberCfg = _numberCfg.Cont;
            var dragonShareCfg = _dragonShareCfg.Cont;

            _cardIcon.sprite = _cardBkgAsset.LoadAsset<Sprite>(cardCfg.Icon);
            // The card type enum value is used directly as an index into the shared CardTypes
            // sprite-name list.
            _typeImage.sprite = _dragonShareAsset.LoadAsset<Sprite>(dragonShareCfg.CardTypes[(int)cardCfg.Type]);
            // Number sprites use the stat value as the index: a card with Power 3 and Hp 5 shows
            // MediumSizedNumbers[3] and MediumSizedNumbers[5], while attack is drawn from the
            // large number set.
            _apImage.sprite = _numberAsset.LoadAsset<Sprite>(numberCfg.MediumSizedNumbers[cardCfg.Power]);
            _nameText.text = cardCfg.Name;
            _hpImage.sprite = _numberAsset.LoadAsset<Sprite>(numberCfg.MediumSizedNumbers[cardCfg.Hp]);
            _attackImage.sprite = _numberAsset.LoadAsset<Sprite>(numberCfg.LargeSizeNumbers[cardCfg.Attack]);

            // A SkillId of 0 or less means no skill: the tag and description are hidden, and the
            // method returns before touching their sprite or text.
            _skilltag.gameObject.SetActive(cardCfg.SkillId >0 );
            _skilldesc.gameObject.SetActive(cardCfg.SkillId > 0);

            if (cardCfg.SkillId < 1) return;
            _skilltag.sprite = _dragonShareAsset.LoadAsset<Sprite>(dragonShareCfg.SkillUseTime[(int)skillCfg.UseTime]);
            _skilldesc.text = skillCfg.Describe;
        }


        /// <summary>
        /// 跟随点击位置移动
        /// </summary>
        /// <param name="eventData"></param>
        public void UpdatePosition(PointerEventData eventData)
        {
            var pointerPos = eventData.position;
            Vector3 canvaPos;
            // Projects the screen point onto the canvas plane; if the conversion fails, the
            // preview stays where it was.
            if (RectTransformUtility.ScreenPointToWorldPointInRectangle(_mainRTrans, pointerPos, eventData.pressEventCamera, out canvaPos))
            {
                transform.position = canvaPos;
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            // Clearing the static reference lets Instance create a new preview on its next access
            // after this one is gone.
            _item=null;
            _cardCfgs.Dispose();
            _skillCfgs.Dispose();
            _numberCfg.Dispose();
            _dragonShareCfg.Dispose();
            _cardBkgAsset.Dispose();
            _numberAsset.Dispose();
            _dragonShareAsset.Dispose();
        }

    }
}
