/*
 * Stacks dialog items from the top down inside a ScrollRect's content. A running negative _height,
 * measured down from the top, gives each new item's y position. Each item is anchored top-left,
 * top-right or top-centre according to its side. The content height grows to match, and the view
 * snaps to the bottom. _lastHeight holds the value from before the latest item, so that item can
 * be resized or removed from the total.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Dialog
{
    public class DialogScrollRect : MonoBehaviour
    {
        public RectOffset Padding;
        public float Spacing;

        private ScrollRect _scroll;
        private RectTransform _contentTrans;

        private float _height;
        private float _lastHeight;

        /// <summary>
        /// Runs lazily on the first call to set up the component. A non-null _scroll serves as the
        /// flag that setup is done.
        /// </summary>
        private void Initialize()
        {
            if (_scroll != null)
            {
                return;
            }

            _scroll = GetComponent<ScrollRect>();
            _contentTrans = _scroll.content.GetComponent<RectTransform>();
            _height = -Padding.top;
            _lastHeight = _height;
        }

        public void AddNewItem(IDialogItem item)
        {
            Initialize();
            _lastHeight = _height;
            item.GetTransform().SetParent(_contentTrans, false);
            // Worked example with top padding 10, spacing 5 and a first item 100 high: _height
            // starts at -10, the item is placed at -15, and _height ends at -115, which makes the
            // content 115 tall.
            _height -= Spacing;
            var offset = Padding.left + item.GetPadding();
            var pos = item.GetItemPos();
            switch (pos)
            {
                case DialogItemPos.Left:
                    {
                        var v2 = new Vector2(0f, 1f);
                        item.SetRectTransform(v2, v2, v2);
                        item.SetPosition(offset, _height);
                        break;
                    }
                case DialogItemPos.Right:
                    {
                        item.SetRectTransform(Vector2.one, Vector2.one, Vector2.one);
                        // Right anchoring puts the origin at the top-right corner, so the offset
                        // is negated to move the item inward.
                        item.SetPosition(-offset, _height);
                        break;
                    }
                case DialogItemPos.Central:
                    {
                        var v2 = new Vector2(0.5f, 1f);
                        item.SetRectTransform(v2, v2, v2);
                        item.SetPosition(0f, _height);
                        break;
                    }
            }

            _height -= item.GetHeight();
            _contentTrans.sizeDelta = new Vector2(_contentTrans.sizeDelta.x, -_height);
            // A normalized position of 0 is the bottom of the scroll range, which keeps the newest
            // item in view.
            _scroll.verticalNormalizedPosition = 0f;
        }

        public void ResizeLastItem(IDialogItem item)
        {
            // Recomputes from the height recorded before the last item, so repeated calls after
            // that item changes size do not add up.
            _height = _lastHeight - Spacing - item.GetHeight();
            _contentTrans.sizeDelta = new Vector2(_contentTrans.sizeDelta.x, -_height);
            _scroll.verticalNormalizedPosition = 0f;
        }

        public void ResetToLastHeight()
        {
            // Removes the last item's spacing and height from the content size.
            _height = _lastHeight;
            _contentTrans.sizeDelta = new Vector2(_contentTrans.sizeDelta.x, -_height);
            _scroll.verticalNormalizedPosition = 0f;
        }

        public void Clear()
        {
            // Only the running position is reset. The content size and _lastHeight keep their
            // values until the next add.
            _height = -Padding.top;
        }
    }
}
