/*
 * A single floating image that follows the pointer while a card is dragged and shows that card's
 * board icon. It is created lazily from a battle asset on first access to Instance and parented to
 * the shared UI canvas. UpdatePosition moves it from pointer events. OnDestroy clears the static
 * reference so the next access builds a new one.
 */
using Extensions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.CardBattle
{
    /// <summary>
    /// 拖动中的卡牌
    /// </summary>
    public class CardBoardDragItem : MonoBehaviour
    {
        #region 变量
        public static CardBoardDragItem Instance
        {
            get
            {
                // Unity's == also treats a destroyed object as null, so a destroyed instance is
                // recreated here too.
                if (_item == null)
                {
                    _item = Init();
                }
                return _item;
            }
        }

        /// <summary>
        /// 实例
        /// </summary>
        private static CardBoardDragItem _item = null;

        private Image _image = null;

        private RectTransform _mainRTrans = null;

        #endregion

        #region 方法

        /// <summary>
        /// 初始化
        /// </summary>
        private static CardBoardDragItem Init()
        {
            var obj = GameObject.Instantiate(CardBattle.Instance.GetBattleAsset<GameObject>("CardBoardDragItem".ToLower()));
            var item = obj.GetComponent<CardBoardDragItem>();
            obj.transform.SetParent(UI.Common.UICanvasHelper.Canvas.transform, false);
            item._image = obj.GetComponent<Image>();
            // Read after SetParent, so this is the canvas's RectTransform, the plane that pointer
            // positions are projected onto.
            item._mainRTrans = obj.transform.parent.GetComponent<RectTransform>();
            return item;
        }

        /// <summary>
        /// 设置显示的卡牌
        /// </summary>
        /// <param name="cardId"></param>
        public void SetShowCard(int cardId)
        {
            var manager = CardBattle.Instance;
            var cfg = manager.CardCfgs.Cont[cardId];
            _image.sprite = manager.GetBoardIconAsset<Sprite>(cfg.BoardIcon);
        }

        public void UpdatePosition(PointerEventData eventData)
		{
            // Converts the screen point to a world point on the canvas plane using the press
            // camera. If the conversion fails, the image stays where it was.
            if (RectTransformUtility.ScreenPointToWorldPointInRectangle(_mainRTrans, eventData.position, eventData.pressEventCamera, out var point))
            {
                transform.position = point;
            }
		}

        public void Hide()
        {
            gameObject.SetActive(false);
        }
        #endregion
        #region 显示隐藏时，Unity方法

        private void OnDestroy()
        {
            // Destroys the cached instance and clears the reference so Instance creates a fresh
            // one next time.
            if (_item != null)
            {
                Destroy(_item.gameObject);
            }
            _item = null;
        }
        #endregion
    }
}
