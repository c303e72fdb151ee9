/*
 * Lays out one friend-circle post. Initialize caches the item, bubble, text and picture rects, and
 * derives fixed margins from the bubble's layout and sprite border. Display then fills in the
 * text, time, name and head from the post and ChatManager, and sizes the text, the bubble and the
 * item from the inside out. Initialize must run before Display, since Display reads the cached
 * rects and offsets.
 */
using System;
using Auxiliary.Algorithm;
using UI.Common;
using Object = UnityEngine.Object;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Chats
{
    /// <summary>
    /// 好友圈动态
    /// </summary>
    public class FriendsCircleItem : MonoBehaviour, IRecyclable
    {
        public Text Des;
        public Text TimeDisplay;
        public Image Picture;
        public Image Head;
        public Text Name;
        private Button _displayButton;
        private RectTransform _rect;
        private RectTransform _bubbleRect;
        private RectTransform _textRect;
        private RectTransform _pictureRect;
        private Vector2 _reserveOffset;
        private Vector2 _bubbleReserveOffset;
        #region 显示

        public void Initialize()
        {
            _rect = GetComponent<RectTransform>();
            var bubbleButtomOneChild = transform.GetChild(1);
            _bubbleRect = bubbleButtomOneChild.GetComponent<RectTransform>();
            _textRect = Des.GetComponent<RectTransform>();
            Picture.gameObject.SetActive(false);
            _pictureRect = Picture.GetComponent<RectTransform>();
            _displayButton = bubbleButtomOneChild.GetChild(1).GetComponent<Button>();
            _reserveOffset = bubbleButtomOneChild.GetComponent<RectTransform>().anchoredPosition; //取Abs值，消除父节点偏移的干扰
            _reserveOffset = new Vector2(Mathf.Abs(_reserveOffset.x), Mathf.Abs(_reserveOffset.y));
            // Sprite.border is (left, bottom, right, top), so the text sits inset by the left and
            // bottom borders and the bubble padding is the sum of each pair; e.g. border
            // (20,10,20,30) puts the text at (20,-10) and gives padding (40,40).
            var border = bubbleButtomOneChild.GetComponent<Image>().sprite.border;
            _textRect.anchoredPosition = new Vector2(border.x, -border.y);
            _bubbleReserveOffset = new Vector2(border.x + border.z, border.y + border.w);
        }

        public void Display(NetMsg.FriendCircleInfo info)
        {
            Des.text = info.Content;
            var info1 = ChatManager.Instance;
            TimeDisplay.text = info1.GetTime(info.Time);
            // The NPC record is found by using NpcId as an index into the NPC config.
            var npc = info1.NpcCfg.Cont[(int)info.NpcId];
            Name.text = npc.Name;
            Head.sprite = info1.GetHeadSprite(npc.Head);
            float width = 0;
            float height = 0;
            // CalculateSize gets the font settings, the screen width and the horizontal space
            // taken by the item margin plus the bubble padding, and writes the measured text size
            // into width and height.
            Auxiliary.Utils.TextHelper.CalculateSize(Des.font, Des.fontSize, Des.fontStyle, info.Content, UICanvasHelper.ScreenWidth, _reserveOffset.x + _bubbleReserveOffset.x,
                ref width, ref height);
            _textRect.sizeDelta = new Vector2(width, height);
            // Sizes grow outward: with text 300x60, padding (40,40) and margin (100,20), the
            // bubble becomes 340x100 and the item 440x120.
            _bubbleRect.sizeDelta = _textRect.sizeDelta + _bubbleReserveOffset;
            _rect.sizeDelta = _bubbleRect.sizeDelta + _reserveOffset;
            Des.text = info.Content;
        }

        #endregion

        /// <summary>
        /// 销毁
        /// </summary>
        public void Dispose()
        {
            Object.Destroy(gameObject);
        }

        /// <summary>
        /// Recycling hides the item and detaches it from its parent without keeping world position,
        /// so whoever reuses it has to activate and re-parent it.
        /// </summary>
        public void Recycle()
        {
            this.gameObject.SetActive(false);
            this.transform.SetParent(null, false);
        }
    }
}
