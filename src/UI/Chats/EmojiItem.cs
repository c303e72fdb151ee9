/*
 * A pooled emoji button. Initialize caches the Image and hooks the click once, Display fills in
 * the sprite, index and owning emoji panel and shows the button, and a click sends that index
 * through the panel.
 */
using Auxiliary.Algorithm;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Chats
{
    public class EmojiItem : Button, IRecyclable
    {
        private Image _emojImage;

        private int _id;

        private ChatEmojiPanel _chatEmojiPanel;
        public EmojiItem Initialize(ChatPanel chatpanel)
        {
            _emojImage = GetComponent<Image>();
            onClick.AddListener(OnEmojiClick);
            return this;
        }

        public void Display(ChatEmojiPanel chatEmojiPanel, Sprite sprite, int index)
        {
            _id = index;
            _emojImage.sprite = sprite;
            _chatEmojiPanel = chatEmojiPanel;
            gameObject.SetActive(true);
        }
        private void OnEmojiClick()
        {
            _chatEmojiPanel.SendEmoji(_id);
        }


        #region IRecycler, IDisposable
        public void Dispose()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Only hides the item so the pool can hand it out again; Dispose destroys it for good.
        /// </summary>
        public void Recycle()
        {
            gameObject.SetActive(false);
        }
        #endregion
    }
}
