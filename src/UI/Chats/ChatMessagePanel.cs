/*
 * Modal popup with a title, a picture with caption, main and secondary text and up to two buttons,
 * laid out here for the two battery reward messages. Back navigation is blocked while it is
 * enabled, and disabling it clears the pending confirm action and lifts the block. Display builds
 * the layout for a message type once, and a later call with the same type only rewrites the reward
 * number.
 */
using System;
using Extensions;
using UI.Common;
using UI.Widgets;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.Chats
{
    public class ChatMessagePanel : Widget,IPointerClickHandler {

        [SerializeField]
        [Auxiliary.Attribute.FieldName("标题文本")]
        private Text _titleText;
        [SerializeField]
        [Auxiliary.Attribute.FieldName("图片物体")]
        private Transform _pictureTransform;
        [SerializeField]
        [Auxiliary.Attribute.FieldName("主要提示文本")]
        private Text _contentText;
        [SerializeField]
        [Auxiliary.Attribute.FieldName("按钮组")]
        private Transform _buttonsTransform;
        [SerializeField]
        [Auxiliary.Attribute.FieldName("副提示文本")]
        private Text _tipText;
        

        private Image _pictureImage;
        private Text _descText;
        private Button _confirmButton;
        private Button _cancelButton;
        /// <summary>
        /// True only when no buttons are shown, in which case any click on the panel closes it.
        /// </summary>
        private bool _isBkgClickable;

        private MessageType _messageType;
        /// <summary>
        /// Records that the layout for _messageType is built, so Display can skip rebuilding on
        /// repeat calls.
        /// </summary>
        private bool _isLayoutSet;
        /// <summary>
        /// Confirm callback for the current display, cleared whenever the panel is disabled.
        /// </summary>
        private Action _action;

        protected override void Awake()
        {
            _pictureImage = _pictureTransform.GetComponent<Image>();
            _descText = _pictureTransform.GetChildComponent<Text>(0);
            _confirmButton = _buttonsTransform.GetChildComponent<Button>(0);
            _cancelButton = _buttonsTransform.GetChildComponent<Button>(1);


            // Confirm runs the callback before hiding, because hiding goes through OnDisable,
            // which clears _action.
            _confirmButton.onClick.AddListener(() =>
            {
                _action?.Invoke();
                gameObject.SetActive(false);
            });
            _cancelButton.onClick.AddListener(() =>
            {
                gameObject.SetActive(false);
            });

        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Paired with OnDisable, so closing the popup by any path restores back navigation.
            FrameStack.BlockBacktrack = true;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            _action = null;
            FrameStack.BlockBacktrack = false;
        }

        public override void Show()
        {
            base.Show();
        }

        public override void Hide()
        {
            base.Hide();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (_isBkgClickable)
            {
                gameObject.SetActive(false);
            }
        }

        public void Display(MessageType type, int value, Action action = null)
        {
            Show();
            // The action is replaced on every call, including the short path below.
            _action = action;
            // A repeat of the same type only updates the number: a second battery reward of 5
            // rewrites the caption to +5 and keeps the title, buttons and tip.
            if (_isLayoutSet && type == _messageType)
            {
                ChangeValue(value);
                return;
            }

            _messageType = type;
            _isLayoutSet = true;
            var strCfg = ChatManager.Instance.StrCfgs.Cont;

            switch (type)
            {
                // Both battery messages show the battery sprite with the reward as +value and a
                // single confirm button; only the full variant adds the battery tip.
                case MessageType.BarreryRwdNormal:
                    SetTitle(strCfg.MsgTitleBattery);
                    SetPicture("battery", string.Format("+{0}", value));
                    SetContent("");
                    SetButtons(1);
                    SetTip("");
                    break;
                case MessageType.BarreryRwdFull:
                    SetTitle(strCfg.MsgTitleBattery);
                    SetPicture("battery", string.Format("+{0}", value));
                    SetContent("");
                    SetButtons(1);
                    SetTip(strCfg.MsgTipBattery);
                    break;
            }
        }

        private void ChangeValue(int value)
        {
            switch (_messageType)
            {
                case MessageType.BarreryRwdNormal:
                    _descText.text = string.Format("+{0}", value);
                    break;
                case MessageType.BarreryRwdFull:
                    _descText.text = string.Format("+{0}", value);
                    break;
            }
        }
        private void SetTitle(string title = "")
        {
            _titleText.text = title;
        }

        private void SetPicture(string name = "", string desc = "")
        {
            // An empty name hides the picture and leaves its previous sprite and caption in place.
            if (name == string.Empty)
            {
                _pictureTransform.gameObject.SetActive(false);
                return;
            }
            var manager = ChatManager.Instance;
            _pictureImage.sprite = manager.GetSprite(name);
            // The image takes the sprite's native pixel size.
            var size = _pictureImage.sprite.rect.size;
            _pictureImage.rectTransform.sizeDelta = new Vector2(size.x, size.y);
            _descText.text = desc;
            _pictureTransform.gameObject.SetActive(transform);
        }

        private void SetContent(string content = "")
        {
            _contentText.text = content;
            // An empty string hides the text object instead of leaving a blank line.
            _contentText.gameObject.SetActive(content != string.Empty);
        }

        /// <summary>
        /// 按钮组，点击背景无响应
        /// </summary>
        /// <param name="num">根据传值不同，设置不同数量的按钮，从0到2，从左到右</param>
        private void SetButtons(int num)
        {
            // With 0 buttons the group is hidden and a background click closes the popup; 1 shows
            // confirm only, and 2 shows confirm and cancel.
            _buttonsTransform.gameObject.SetActive(num != 0);
            _isBkgClickable = num == 0;
            _confirmButton.gameObject.SetActive(num >= 1);
            _cancelButton.gameObject.SetActive(num >= 2);
        }

        private void SetTip(string tip = "")
        {
            _tipText.text = tip;
            _tipText.gameObject.SetActive(tip != string.Empty);
        }

    }
}
