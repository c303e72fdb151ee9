/*
 * A text bubble entry sized around its content, with a typing animation child that can be shown.
 * Initialize reads the nine-slice border of the background sprite, offsets the text inside it and
 * keeps the border totals as reserves. Display measures the text, sizes the text and the bubble,
 * and hides the animation. DisplayAnimation and StopAnimation toggle that child. IDialogItem lets
 * a dialog list place this entry, and IRecyclable lets a pool reuse it.
 */
using Auxiliary.Algorithm;
using Auxiliary.Utils;
using UI.Common;
using UI.Phones;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Dialog
{
    public class TextDialogItem : MonoBehaviour, IDialogItem, IRecyclable
    {
        public float Padding;
        public DialogItemPos Pos;

        private VopiceInputAnimation _animation;
        private Text _text;
        private RectTransform _rectTrans;
        private RectTransform _textrectTrans;
        private float _reserveWidth;
        private float _reserveHeight;

        /// <summary>
        /// Must run before Display or any layout call, because those use the references and
        /// reserves set here.
        /// </summary>
        public void Initialize()
        {
            _rectTrans = GetComponent<RectTransform>();
            _text = GetComponentInChildren<Text>();
            _textrectTrans = _text.GetComponent<RectTransform>();
            var border = GetComponent<Image>().sprite.border;
            // Passing true finds the animation even when its object starts inactive.
            _animation = GetComponentInChildren<VopiceInputAnimation>(true);
            _textrectTrans.anchoredPosition = new Vector2(border.x, -border.y);
            _reserveWidth = border.x + border.z;
            _reserveHeight = border.y + border.w;
        }

        public void DisplayAnimation()
        {
            _animation.gameObject.SetActive(true);
        }

        public void StopAnimation()
        {
            _animation.gameObject.SetActive(false);
        }

        public void Display(string info)
        {
            float width = 0f;
            float height = 0f;
            TextHelper.CalculateSize(_text.font, _text.fontSize, _text.fontStyle, info, UICanvasHelper.ScreenWidth,
                _reserveWidth, ref width, ref height);
            // The bubble is the text size plus both border totals. A 180x40 text with a border of
            // (16, 12, 16, 12) gives a 212x64 bubble.
            _rectTrans.sizeDelta = new Vector2(width + _reserveWidth, _reserveHeight + height);
            _textrectTrans.sizeDelta = new Vector2(width, height);
            _text.text = info;
            // Showing text hides the typing indicator, so an item first shown with
            // DisplayAnimation is replaced by its text in one call.
            _animation.gameObject.SetActive(false);
        }

        public float GetPadding()
        {
            return Padding;
        }

        public DialogItemPos GetItemPos()
        {
            return Pos;
        }

        public Transform GetTransform()
        {
            return transform;
        }

        public void SetPosition(float xPos, float yPos)
        {
            _rectTrans.anchoredPosition = new Vector2(xPos, yPos);
        }

        public void SetRectTransform(Vector2 min, Vector2 max, Vector2 pivot)
        {
            _rectTrans.anchorMin = min;
            _rectTrans.anchorMax = max;
            _rectTrans.pivot = pivot;
        }

        public float GetHeight()
        {
            // Returns the bubble height from the last Display, which the dialog list adds to its
            // running height.
            return _rectTrans.sizeDelta.y;
        }

        public void Dispose()
        {
            Destroy(gameObject);
        }

        public void Recycle()
        {
            // Hidden and detached rather than destroyed, so a pool can reuse it. Dispose destroys
            // it instead.
            gameObject.SetActive(false);
            transform.SetParent(null, false);
        }
    }
}
