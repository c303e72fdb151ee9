/*
 * A chat bubble entry with an avatar, a name, a crown, and either text or an emoji picture.
 * Initialize caches RectTransforms and buttons and records default sizes and the bubble frame's
 * border. Display either shows an emoji for content of the form #emoji_ followed by three digits,
 * or tweens the bubble to fit the measured text and grows the whole item. The owner lays the item
 * out through IDialogItem. When the item returns to a pool, Recycle stops animations, clears the
 * head button's listeners and restores the recorded defaults, so the next Display starts from the
 * same state.
 */
using System.Text.RegularExpressions;
using Auxiliary.Algorithm;
using Auxiliary.Attribute;
using Auxiliary.Utils;
using DG.Tweening;
using UI.Chats;
using UI.Common;
using UI.Phones;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Dialog
{
    public class HeadDialogItem : MonoBehaviour, IDialogItem, IRecyclable
    {
        public float Padding;

        public DialogItemPos Pos;
        [SerializeField, FieldName("头像")] protected Image HeadIcon;
        [SerializeField, FieldName("皇冠")] protected GameObject Crown;
        [SerializeField, FieldName("名字")] protected Text Name;
        [SerializeField, FieldName("气泡")] protected RectTransform BubbleRect;
        [SerializeField, FieldName("内容框")] protected Text Content;
        [SerializeField, FieldName("输入动画")] protected VopiceInputAnimation InputAnimation;

        [SerializeField, FieldName("声音动画")]
        protected ChatVoiceAnimation VoiceAnim;

        [SerializeField, FieldName("图片")] protected Image Picture;
        [SerializeField, FieldName("气泡按钮")] public Button BubbleButton;
        [SerializeField, FieldName("图片按钮")] public Button PictureButton;
        [SerializeField, FieldName("头像按钮")] public Button HeadButton;

        private RectTransform _rect;
        private RectTransform _textRect;
        private RectTransform _picRect;

        /// <summary>
        /// These sizes and positions are captured in Initialize and restored by Recycle.
        /// </summary>
        private Vector2 _rectDefault;
        private Vector2 _bubbleRectDefault;
        private Vector2 _textRectDefault;
        private Vector2 _picRectDefault;
        private Vector2 _picAnchorDefault;

        /// <summary>
        /// The margin around the bubble inside the item, taken from the bubble's anchored offset.
        /// </summary>
        private Vector2 _reserveOffset;
        /// <summary>
        /// The horizontal and vertical space used by the nine-slice border of the bubble sprite.
        /// </summary>
        private Vector2 _bubbleReserveOffset;

        private readonly Vector2 _emojiSize = new Vector2(84f, 84f);

        /// <summary>
        /// Must be called once before Display or any layout call. It overwrites the three button
        /// fields with the Button components found on the bubble, the picture and the head icon.
        /// </summary>
        public void Initialize()
        {
            _rect = GetComponent<RectTransform>();
            _textRect = Content.GetComponent<RectTransform>();
            _picRect = Picture.GetComponent<RectTransform>();
            BubbleButton = BubbleRect.GetComponent<Button>();
            PictureButton = Picture.GetComponent<Button>();
            HeadButton = HeadIcon.GetComponent<Button>();

            var anchor = BubbleRect.anchoredPosition;
            // Abs keeps the reserve positive whichever corner the bubble is anchored to.
            _reserveOffset = new Vector2(Mathf.Abs(anchor.x), Mathf.Abs(anchor.y));
            var border = BubbleRect.GetComponent<Image>().sprite.border;
            // Places the text inside the border, to the right of the left edge and below the top
            // edge.
            _textRect.anchoredPosition = new Vector2(border.x, -border.y);
            _bubbleReserveOffset = new Vector2(border.x + border.z, border.y + border.w);

            _textRectDefault = _textRect.sizeDelta;
            _bubbleRectDefault = BubbleRect.sizeDelta;
            _rectDefault = _rect.sizeDelta;

            _picRectDefault = _picRect.sizeDelta;
            _picAnchorDefault = _picRect.anchoredPosition;
        }

        public void SetRoleInfo(Sprite head, string playerName)
        {
            HeadIcon.sprite = head;
            Name.text = playerName;
        }

        public void Display(string display)
        {
            // The text is set before measuring. For text content, the tween's completion callback
            // sets it again.
            Content.text = display;
            float width = 0f;
            float height = 0f;
            // Only a full match counts. For example, #emoji_007 gives the index 7 into the emoji
            // config list, and #emoji_7 or a longer string is treated as text.
            var match = Regex.Match(display, @"^#emoji_(\d{3})$");
            Content.gameObject.SetActive(!match.Success);
            Picture.gameObject.SetActive(match.Success);
            if (match.Success)
            {
                Picture.rectTransform.sizeDelta = _emojiSize;
                var picStr = match.Groups[1].Value;
                var cfgs = ChatManager.Instance.EmojiCfgs.Cont;
                Picture.sprite = cfgs[int.Parse(picStr)].Picture;
                // Centres the picture in the bubble. With a 200x100 bubble the offset is (116,
                // 16), so the picture moves by (-58, -8).
                var offset = BubbleRect.sizeDelta - _emojiSize;
                var anchor = _picRect.anchoredPosition;
                _picRect.anchoredPosition = anchor - offset / 2;
                // A picture anchored to the left edge is shifted right by the whole horizontal
                // offset, which turns -58 into +58 in that example.
                if (_picRect.anchorMin.x <= 0.0001f)
                {
                    _picRect.anchoredPosition += new Vector2(offset.x, 0);
                }
            }
            else
            {
                // The reserve passed to the measurement is the bubble's horizontal offset in the
                // item plus the bubble's border width.
                TextHelper.CalculateSize(Content.font, Content.fontSize, Content.fontStyle, display, UICanvasHelper.ScreenWidth,
                    _reserveOffset.x + _bubbleReserveOffset.x, ref width, ref height);
                var textSize = new Vector2(width, height);
                var bubbleSize = textSize + _bubbleReserveOffset;

                // The bubble tweens to its new size over 0.3 seconds, and the text rect is resized
                // only when the tween completes.
                BubbleRect.DOSizeDelta(bubbleSize, 0.3f).OnComplete(() =>
                {
                    _textRect.sizeDelta = textSize;
                    Content.text = display;
                });

                var final = bubbleSize + _reserveOffset;
                // The item never shrinks below its recorded default. For example, a bubble of
                // (120, 60) plus a reserve of (10, 20) gives (130, 80), so a default of (300, 100)
                // is kept.
                _rect.sizeDelta = new Vector2(Mathf.Max(final.x, _rectDefault.x), Mathf.Max(final.y, _rectDefault.y));
            }
        }

        public void ShowCrown(bool show)
        {
            Crown.gameObject.SetActive(show);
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
            // anchoredPosition3D also sets the z offset to 0.
            _rect.anchoredPosition3D = new Vector3(xPos, yPos, 0f);
        }

        public void SetRectTransform(Vector2 min, Vector2 max, Vector2 pivot)
        {
            _rect.anchorMin = min;
            _rect.anchorMax = max;
            _rect.pivot = pivot;
        }

        public float GetHeight()
        {
            // The item size is set at once in Display, so this height is final even while the
            // bubble tween is still running.
            return _rect.sizeDelta.y;
        }

        public virtual void Dispose()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// The item is hidden and detached first, then every child is reset to the defaults
        /// captured by Initialize. Subclasses can extend this because the method is virtual.
        /// </summary>
        public virtual void Recycle()
        {
            gameObject.SetActive(false);
            transform.SetParent(null, false);
            VoiceAnim.StopAnimation();
            Content.text = string.Empty;
            // Only the head button's listeners are removed. The bubble and picture buttons keep
            // theirs.
            HeadButton.onClick.RemoveAllListeners();
            InputAnimation.gameObject.SetActive(false);
            VoiceAnim.gameObject.SetActive(false);
            Picture.gameObject.SetActive(false);
            Crown.gameObject.SetActive(false);
            Content.gameObject.SetActive(true);
            _textRect.sizeDelta = _textRectDefault;
            BubbleRect.sizeDelta = _bubbleRectDefault;
            _rect.sizeDelta = _rectDefault;
            _picRect.sizeDelta = _picRectDefault;
            _picRect.anchoredPosition = _picAnchorDefault;
        }
    }
}
