/*
 * A recyclable UI row for one app review. Refresh fills the name, score, date, avatar and comment
 * text, then resizes the row's LayoutElement so that long comments get a taller row. The like
 * toggle switches between two like images and moves a local counter up or down by one on each
 * change. Recycle hides the row and detaches it so it can be reused, and Dispose destroys its
 * GameObject.
 */
using Auxiliary.Algorithm;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UI.AppStore
{
    /// <summary>
    /// Recycle and Dispose are the IRecyclable members; the rest of the class is view filling and
    /// sizing.
    /// </summary>
    public class AppComment : MonoBehaviour, IRecyclable
    {
        #region SerializeField
        public Text Name;
        public Text Score;
        public Image HeadImage;
        public Image LikeBack;
        public Image LikeFront;
        public Text LikeNumber;
        public Toggle LickToggle;
        public Text CommentInfo;
        public Text Date;
        #endregion
        #region Const FiedLd
        private LayoutElement _layoutElement;

        /// <summary>
        /// Text height the prefab's default row height already allows for; only text taller than
        /// this grows the row, by the excess.
        /// </summary>
        private const float _commentFixHeight = 22f;

        /// <summary>
        /// Base row height used once the text is taller than _commentFixHeight.
        /// </summary>
        private const float _commentFixLe = 300f;

        /// <summary>
        /// Prefab's preferred height, captured in Awake before AddImageHeigh changes it, and
        /// restored whenever the comment is short.
        /// </summary>
        private float _defaultHeight;
        #endregion

        /// <summary>
        /// Local counter only: it moves by one per toggle change and is what LikeNumber displays.
        /// </summary>
        private int _likeNumberInt;
        #region NativeFuction
        private void Awake()
        {
            // The LayoutElement must be on this same GameObject, and it has to be cached before
            // AddImageHeigh writes to it.
            _layoutElement = GetComponent<LayoutElement>();
            LickToggle.onValueChanged.AddListener(OnToggleValueChanged);
            _defaultHeight = _layoutElement.preferredHeight;
            // Runs in Awake for the text size at creation, and again in Refresh for the new comment text.
            AddImageHeigh();
        }

        public void Refresh(Sprite headIcon, string playerName, string comment, DateTime date, uint score)
        {
            Name.text = playerName;
            CommentInfo.text = comment;
            // The uint score is printed with a fixed suffix after the number.
            Score.text = string.Format("{0}分", score);
            Date.text = date.ToString();
            HeadImage.sprite = headIcon;
            // Rebuilds the comment text's layout at once so its sizeDelta.y reflects the new text;
            // without it AddImageHeigh would measure the previous comment's height.
            LayoutRebuilder.ForceRebuildLayoutImmediate(CommentInfo.rectTransform);
            AddImageHeigh();
        }

        /// <summary>
        /// Image 高度小于 它的话就显示默认高度
        /// </summary>
        private void AddImageHeigh()
        {
            // Example: a text height of 22 or less gives the default height; a height of 70 gives
            // 300 + 70 − 22 = 348.
            float textHeigh = CommentInfo.GetComponent<RectTransform>().sizeDelta.y;
            if (textHeigh > _commentFixHeight)
            {
                _layoutElement.preferredHeight = _commentFixLe + textHeigh - _commentFixHeight;
            }
            else
            {
                _layoutElement.preferredHeight = _defaultHeight;
            }
        }

        private void OnToggleValueChanged(bool value)
        {
            if (value)
            {
                _likeNumberInt++;
            }
            else
            {
                _likeNumberInt--;
            }

            // Exactly one of the two like images is active at a time, chosen by the toggle value.
            LikeFront.gameObject.SetActive(value);
            LikeBack.gameObject.SetActive(!value);
            LikeNumber.text = _likeNumberInt.ToString();
        }

        public void Dispose()
        {
            Destroy(gameObject);
        }

        public void Recycle()
        {
            gameObject.SetActive(false);
            // Passing false keeps local layout values, and a null parent takes the row out of the
            // list's layout while it waits to be reused.
            transform.SetParent(null, false);
        }
        #endregion
    }

}
