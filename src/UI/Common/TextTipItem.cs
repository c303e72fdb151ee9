/*
 * A tip bubble whose size fits its text. Initialize reads the nine-slice border of the background
 * sprite, offsets the text by the left border and keeps the total border width as a reserve.
 * Display measures the content against the screen width, sizes the text and the bubble, then
 * activates the object. A dialog list places the bubble through IDialogItem, and a pool reuses it
 * through IRecyclable: Recycle hides and detaches it, and Dispose destroys it.
 */
using Auxiliary.Algorithm;
using UI.Dialog;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Common
{
    public class TextTipItem : MonoBehaviour, IDialogItem, IRecyclable
    {
        public float Padding;
        public DialogItemPos Pos;

        private Text _text;
        private RectTransform _rect;
        private RectTransform _textRect;
        private float _reserveWidth;
        private float _reserveHeight;

        /// <summary>
        /// Must run before Display, SetPosition or SetRectTransform, because those methods use the
        /// references cached here.
        /// </summary>
        public void Initialize()
        {
            _text = transform.GetComponentInChildren<Text>();
            _rect = GetComponent<RectTransform>();
            _textRect = _text.GetComponent<RectTransform>();
            var border = GetComponent<Image>().sprite.border;
            _textRect.anchoredPosition = new Vector2(border.x, 0);
            // Sprite.border is (left, bottom, right, top), so x + z is the horizontal total. A
            // border of (20, 10, 20, 10) gives a reserve width of 40.
            _reserveWidth = border.x + border.z;
            _reserveHeight = border.y + border.w;
        }

        public void Display(string content)
        {
            float width = 0f;
            float height = 0f;
            Auxiliary.Utils.TextHelper.CalculateSize(_text.font, _text.fontSize, _text.fontStyle, content, UICanvasHelper.ScreenWidth,
                _reserveWidth, ref width, ref height);
            // The bubble width is the text width plus both side borders. For example, text 200
            // wide with a reserve of 40 gives a bubble 240 wide.
            _rect.sizeDelta = new Vector2(width + _reserveWidth, height);
            _textRect.sizeDelta = new Vector2(width, height);
            _text.text = content;
            gameObject.SetActive(true);
        }

        public float GetHeight()
        {
            // Reads the size set by Display, so Display must come before this item is laid out.
            return GetComponent<RectTransform>().sizeDelta.y;
        }

        public DialogItemPos GetItemPos()
        {
            return Pos;
        }

        public float GetPadding()
        {
            return Padding;
        }

        public Transform GetTransform()
        {
            return transform;
        }

        public void SetPosition(float xPos, float yPos)
        {
            _rect.anchoredPosition = new Vector2(xPos, yPos);
        }

        public void SetRectTransform(Vector2 min, Vector2 max, Vector2 pivot)
        {
            _rect.anchorMin = min;
            _rect.anchorMax = max;
            _rect.pivot = pivot;
        }

        public void Dispose()
        {
            Destroy(gameObject);
        }

        public void Recycle()
        {
            gameObject.SetActive(false);
            transform.SetParent(null, false);
        }
    }
}
