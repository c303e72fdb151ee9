/*
 * Shows the emoji config as pages of up to 24 icons in a grid, with page dots and horizontal
 * swipes to move between pages. Items come from the owning chat panel's EmojiFreeList, which is
 * recycled and refilled on every page change. Picking an emoji writes its picture name into that
 * panel's chat input and presses its send button.
 */
using UI.Widgets;
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.EventSystems;
using System;
using Config.Untils;
using Config.Script;

namespace UI.Chats
{
    public class ChatEmojiPanel : Widget, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField]
        [Auxiliary.Attribute.FieldName("表情网格")]
        private Transform _gridTransform;

        [SerializeField]
        [Auxiliary.Attribute.FieldName("页面圆点")]
        private Image[] _pointImages;

        private LazyScriptCfg<ChatEmojiCfgs> _emojiCfgs;
        private int _maxEmoji = 24;
        /// <summary>
        /// Swiping is capped at four pages however many emojis the config holds.
        /// </summary>
        private int _maxPageIndex = 4;
        private int _index = 1;

        private ChatPanel _chatPanel;
        private ChatType _chatType;

        private Vector2 _prePositon;

        int PageIndex
        {
            get { return _index; }
            set
            {
                // Out-of-range pages are ignored, so swiping past the first or last page does
                // nothing.
                if (value < 1 || value > _maxPageIndex)
                {
                    return;
                }
                // The old dot turns white and the new one gray, so exactly one dot marks the
                // current page.
                _pointImages[_index - 1].color = Color.white;
                _index = value;
                _pointImages[_index - 1].color = Color.gray;
                _chatPanel.EmojiFreeList.Recycle();
                RefreshEmoji();
            }
        }

        protected override void Awake()
        {
            base.Awake();
            _emojiCfgs = ChatManager.Instance.EmojiCfgs;
            // The setter reads _chatPanel, so Display must have assigned it before this first page
            // is set.
            PageIndex = 1;
        }

        public override void Hide()
        {
            base.Hide();
        }

        public override void Show()
        {
            base.Show();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            _prePositon = eventData.position;
        }

        public void OnDrag(PointerEventData eventData)
        {

        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // A drag to the right goes back a page; any other drag, including one with no net
            // movement, goes forward.
            if ((eventData.position - _prePositon).normalized.x > 0)
            {
                PageIndex--;
                return;
            }
            PageIndex++;
        }

        public void Display(ChatPanel chatPanel, ChatType type)
        {
            _chatPanel = chatPanel;
            _chatType = type;
            Show();
        }

        public void SendEmoji(int id)
        {
            var emoji = _emojiCfgs.Cont[id].Picture.name;
            // Emojis are sent as ordinary text of the form #name through the panel's normal send
            // path.
            var des = string.Format("#{0}", emoji);
            // Chat types other than Friend and Room send nothing.
            switch (_chatType)
            {
                case ChatType.Friend:
                    var friendPanel = (FriendChatPanel)_chatPanel;
                    friendPanel.Input.text = des;
                    friendPanel.SendBt.onClick.Invoke();
                    break;
                case ChatType.Room:
                    var roomPanel = (RoomChatPanel)_chatPanel;
                    roomPanel.Input.text = des;
                    roomPanel.SendBt.onClick.Invoke();
                    break;
            }
        }

        private void RefreshEmoji()
        {
            for (int i = 1; i <= _maxEmoji; i++)
            {
                // Emoji ids are 1-based and continue across pages: on page 2, slot 1 is id 25.
                var emojiIndex = (PageIndex - 1) * _maxEmoji + i;
                // The last page stops filling once the id passes the config length.
                if (emojiIndex > _emojiCfgs.Cont.Length)
                {
                    return;
                }
                var item = _chatPanel.EmojiFreeList.Alloc();
                item.transform.SetParent(_gridTransform, false);

                var cfg = _emojiCfgs.Cont[emojiIndex];
                item.Display(this, cfg.Picture, emojiIndex);
            }
        }

    }
}
