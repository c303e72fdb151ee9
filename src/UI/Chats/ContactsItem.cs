/*
 * One row of the contacts list, either an NPC or a friend, acting as a selectable radio item that
 * is drawn from and returned to a FreeUsedList. Initialize must run before DisPlay because it
 * takes children 0 to 3 as head image, name, send button and delete button. Selecting the row
 * shows its buttons: send opens the NPC or friend chat, and delete asks for confirmation through
 * the shared MessageBox before calling the server.
 */
using UnityEngine;
using UnityEngine.UI;
using Auxiliary.Algorithm;
using UI.Widgets.Radio.Radios;
using System;
using Logics.Players;
using NetMsg;
using Config.Script;
using UI.Common;
using Config.Manager;

namespace UI.Chats
{
    public class ContactsItem : SelectableRadioItem, IRecyclable
    {
        //联系人类型
        public enum ContactsItemType
        {
            Npc,
            Friend
        }
        //界面类型
        private ContactsItemType _chatType;
        //userid
        private long _gid;
        //头像
        private Image _head;
        //名字
        private Text _name;
        //聊天按钮
        private Button _sendButton;
        //删除按钮
        private Button _deleteButton;
        //消息背景图片大小
        private Vector2 _messageBackground = new Vector2(700, 360);
        //消息按钮图片大小
        private Vector2 _messageButton = new Vector2(160, 80);
        //自由集合
        private FreeUsedList<ContactsItem> _freeUsedList;
        //初始化
        public void Initialize(FreeUsedList<ContactsItem> freeUsedList)
        {
            _freeUsedList = freeUsedList;
            _head = transform.GetChild(0).GetComponent<Image>();
            _name = transform.GetChild(1).GetComponent<Text>();
            _sendButton = transform.GetChild(2).GetComponent<Button>();
            _deleteButton = transform.GetChild(3).GetComponent<Button>();
            _sendButton.onClick.AddListener(OnSendClick);
            _deleteButton.onClick.AddListener(OnDeleteClick);
        }


        //界面显示
        public  void DisPlay(ContactsItemType type, long playerId, int head,string playerName)
        {
            _chatType = type;
            _gid = playerId;
            _head.sprite = ChatManager.Instance.GetHeadSprite(head);
            _name.text = playerName;

            // The delete button is only hidden here; ShowButton later sets it by type each time
            // the row is selected or unselected.
            if (type == ContactsItemType.Npc)
            {
                _deleteButton.gameObject.SetActive(false);
            }
        }
        //打开聊天界面
        private void OnSendClick()
        {
            ShowButton(false);
            switch (_chatType)
            {
                case ContactsItemType.Npc:
                    // NPC ids are stored in the long field and cast back to int for ChatNpc.
                    ChatManager.Instance.ChatNpc.Display((int) _gid);
                    break;
                case ContactsItemType.Friend:
                    ChatManager.Instance.FriendChatPanel.Display(_gid);
                    break;
            }
        }
        //删除好友
        private async void OnDeleteClick()
        {   
            var strCfg = ChatManager.Instance.StrCfgs.Cont;
            var m = MessageBox.Instance;
            // The shared MessageBox is restyled only when another caller last set a different tag.
            if(m.Tag!= "DeleteFriend")
            {
                var asset = ChatManager.Instance.UIAsset;
                m.SetStyle(MessageBoxStyle.Text | MessageBoxStyle.Ok | MessageBoxStyle.Cancel);
                var messageFrameSprite = asset.LoadAsset<Sprite>("c_button_30");
                var messageButtonSprite = asset.LoadAsset<Sprite>("c_button_10_03");
                var caution = asset.LoadAsset<Sprite>("caution");
                m.SetBackground(messageFrameSprite, _messageBackground);
                m.SetPicture(caution, caution.rect.size);
                m.SetText(strCfg.DeleteFrien, _messageBackground.x);
                m.SetTextColor(Color.black);
                m.SetButton(messageButtonSprite, _messageButton, Color.grey, strCfg.Ok, strCfg.Cancel);
                m.Tag = "DeleteFriend";
            }
            // The row goes back to the pool before the server answers, so it leaves the list
            // whatever the result. Success removes the contact locally, NotExists shows a message,
            // and any other result does nothing more.
            if (await m.Show()==MessageBoxButton.Ok)
            {
                //remove itemUI
                _freeUsedList.Free(this);

                var phone = Player.Instance.Phone;
                var reselt = await phone.DeleteContactAsync(_gid);

                switch (reselt.Result)
                {
                    case DeleteContactR.Success:
                        phone.DoDeleteContact(_gid);
                        break;
                    case DeleteContactR.NotExists:
                        await MessageBox.ShowCommon(ChatManager.Instance.StrCfgs.Cont.NotExists);
                        break;
                }
            }

        }

        private void ShowButton(bool show)
        {
            _sendButton.gameObject.SetActive(show);
            // Delete appears only when the buttons are shown and the row is not an NPC.
            _deleteButton.gameObject.SetActive(show && _chatType != ContactsItemType.Npc);
        }

        public override void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
        {
            // If this row is not the last selected item but still shows its buttons, the press
            // only hides them and is not passed on, so it does not select the row.
            if (Group.LastSelected != this && _sendButton.gameObject.activeSelf)
            {
                ShowButton(false);
                return;
            }

            base.OnPointerDown(eventData);
        }

        public override void OnSelected()
        {
            base.OnSelected();
            ShowButton(true);
        }

        public override void OnUnSelected()
        {
            base.OnUnSelected();
            ShowButton(false);
        }

        public void Dispose()
        {
            Destroy(gameObject);
        }

        public void Recycle()
        {
            // Recycling deactivates the row and detaches it from its parent, while Dispose
            // destroys it outright.
            gameObject.SetActive(false);
            transform.SetParent(null, false);
        }

    }
}
