/*
 * A chat panel for one group room. Display stores the room id, marks the player as chatting with
 * it, awaits the room info, sets the title and owner flag, and then calls Show. Enabling the panel
 * replays the room's stored messages and adds a time tip. Server notices arrive through Dispatch.
 * A room message updates the player's stored room record and, while this room is open, adds a
 * bubble and keeps its text and time in _lastChatInfo. On disable the panel ends chatting and
 * clears its tips and scroll, then saves that last message as the room's recent chat if the player
 * still belongs to the room. A tap on another member's head opens the shared message box to send a
 * friend request.
 */
namespace UI.Chats
{
    using DataBases;
    using DataBases.Defines;
    using Common;
    using Config;
    using Extensions;
    using global::Logics;
    using Logics.Auxiliary.TimeUtils;
    using Logics.Players;
    using NetMsg;
    using NetWorkMsg;
    using System;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using Dialog;
    using UnityEngine;
    using UnityEngine.UI;

    public class RoomChatPanel : ChatPanel, IMessageListener
    {
        public Button GroupSetBt;
        public GroupSetting GroupSetting;
        public MainSetting MainSetting;

        private uint _roomId;
        /// <summary>
        /// Filled by Display before Show, so OnEnable and the owner checks read the fetched room.
        /// </summary>
        private RoomInfo _roomInfo;
        /// <summary>
        /// True when the current player owns the room; the settings button then opens MainSetting
        /// instead of GroupSetting.
        /// </summary>
        private bool _isOwer;
        /// <summary>
        /// One instance reused across visits; Content holds the last message seen while the panel
        /// is open, and an empty string means there is nothing to save.
        /// </summary>
        private LastChatInfo _lastChatInfo;

        protected override void Awake()
        {
            base.Awake();
            _lastChatInfo = new LastChatInfo();
            GroupSetBt.onClick.AddListener(OnGruopSetClick);
        }

        protected override async void OnEnable()
        {
            base.OnEnable();
            var chatManager= ChatManager.Instance;
            var infos = this._roomInfo.Infos;
            // Replays the stored messages, with a crown on those from the room owner.
            if (infos.Count > 0)
            {
                foreach (RoomChatInfo info in infos)
                {
                    var playerId = (long)info.PlayerId;
                    var isOwner = playerId == (long)this._roomInfo.Owner;
                    SelectDialogDialog(playerId, info.Content, isOwner, (int)info.Head, info.Name);
                }
                await AsyncTools.Default;
                // The tip shows the time of the last stored message, formatted with the configured
                // pattern.
                var time = infos.Last().Time;
                var timeTip = chatManager.TimeTipItem.Alloc();
                timeTip.Display(TimerWheel.GetDateTime(time).
                    ToString(chatManager.ChatCfg.Cont.TimeTipFormat));
                Scroll.AddNewItem(timeTip);
            }
        }

        protected override async void OnDisable()
        {
            base.OnDisable();
            var chatManager = ChatManager.Instance;
            var chat = Player.Instance.Chat;
            // Clears the chatting target that Display set.
            chat.ExitChatting();
            chatManager.TextTipItem.Recycle();
            chatManager.TimeTipItem.Recycle();
            // Tips and bubbles are cleared, so the next visit rebuilds them from the stored record
            // in OnEnable.
            Scroll.Clear();
            var rooms = await chat.GetRoomsAsync();
            // Saves nothing when the player is no longer in the room or no message arrived during
            // this visit, for example after leaving the room and then closing the panel.
            if (!rooms.Contains(_roomId)|| _lastChatInfo.Content==string.Empty)
                return;
            _lastChatInfo.Name = _roomInfo.Name;
            _lastChatInfo.Head = (int)_roomInfo.Head;
            // Built from Room and the room id, in the same form that RecentContact splits with
            // GetTypeId.
            _lastChatInfo.TypeId = LastChatInfo.MakeTypeId(ChatType.Room, _roomId);
            DataBase.UpdateLastChatInfo(_lastChatInfo);
            // The next chat starts with nothing to save.
            _lastChatInfo.Content = string.Empty;
        }

        public async void Display(uint roomId)
        {
            _roomId = roomId;
            var player = Player.Instance;
            // The chatting target is set before the room info is awaited.
            player.Chat.ChattingWith(ChatType.Room, _roomId);
            _roomInfo = await player.Chat.GetRoomInfoAsync(_roomId, true);
            ChatManager.Instance.SetPanelTitle(_roomInfo.Name);
            _isOwer = (long)_roomInfo.Owner == player.PlayerId;
            // Showing the panel enables it, which runs OnEnable with the room info fetched above.
            Show();
        }

        protected override void OnEmojiClick()
        {
            // The emoji button toggles the emoji panel: a second press hides it.
            if (ChatEmojiPanel.IsVisible)
            {
                ChatEmojiPanel.Hide();
                return;
            }
            ChatEmojiPanel.Display(this, ChatType.Room);
        }
        protected override void OnSendClick()
        {
            base.OnSendClick();
            // The base handler runs first; empty input sends nothing.
            if (Input.text == string.Empty) return;
            Player.Instance.Chat.SendRoomMsgReq(_roomId, Input.text);
            Input.text = string.Empty;
        }

        private void OnGruopSetClick()
        {
            if (_isOwer)
            {
                MainSetting.Display(_roomId, this);
                return;
            }
            GroupSetting.Display(_roomId);
        }

        private void ShowTextTip(string context)
        {
            var textTip = ChatManager.Instance.TextTipItem.Alloc();
            textTip.Display(context);
            Scroll.AddNewItem(textTip);
        }

        /// <summary>
        /// Own messages come from FreeList[1] and others' from FreeList[0]; only others' heads get
        /// the friend-request prompt, and showCrown marks the owner.
        /// </summary>
        private void SelectDialogDialog(long id, string des, bool showCrown = false, int head = 0, string roleName = "")
        {
            HeadDialogItem item;
            if (Player.Instance.PlayerId == id)
            {
                item = FreeList[1].Alloc();
                SetSelfDailogItemInfo(item, des, showCrown);
            }
            else
            {
                item = FreeList[0].Alloc();
                Sprite sprite = ChatManager.Instance.GetHeadSprite(head);
                // Each bubble captures its own sprite and player id for the prompt.
                item.HeadButton.AddListener(()=>AddFriendMessageBox(sprite, id));
                SetDialogItemInfo(item, head, roleName, des, showCrown);
            }
            item.gameObject.SetActive(true);
        }
        private async void AddFriendMessageBox(Sprite head, long playerId)
        {
            var messageBox = MessageBox.Instance;
            var assetBundle = ChatManager.Instance.UIAsset;
            // The picture is this member's head each time.
            messageBox.SetPicture(head, head.rect.size);
            // The shared message box is restyled only when another prompt last used it; the tag
            // marks which style it currently holds (ChatPanel's warning has a style of its own).
            if (messageBox.Tag != "RoomAddFriend")
            {
                messageBox.SetStyle(MessageBoxStyle.Picture | MessageBoxStyle.Text | MessageBoxStyle.Ok | MessageBoxStyle.Cancel);
                var bg = assetBundle.LoadAsset<Sprite>("c_button_30");
                var btn = assetBundle.LoadAsset<Sprite>("c_button_10_02");
                messageBox.SetText(StrCfg.AddFriend, MessageBackground.x);
                messageBox.SetTextColor(Color.black);
                messageBox.SetBackground(bg, MessageBackground);
                messageBox.SetButton(btn, MessageButton, Color.grey, StrCfg.Ok, StrCfg.Cancel);
                messageBox.Tag = "RoomAddFriend";
            }
            // Waits for the user's answer; the friend request is sent only on Ok.
            var result = await messageBox.Show();
            if(result== MessageBoxButton.Ok)
            {
                AddContactCallBack(await Player.Instance.Phone.AddContactAsync(playerId));
            }
        }
        /// <summary>
        /// Each known result maps to its own message; any other result shows nothing.
        /// </summary>
        private void AddContactCallBack(IUnPackable ipackable)
        {
            var p = (AddContactP)ipackable;
            switch (p.Result)
            {
                case AddContactR.Success:
                    ShowMessage(StrCfg.ReqSend);
                    break;
                case AddContactR.Limit:
                    ShowMessage(StrCfg.AddLimit);
                    break;
                case AddContactR.Already:
                    ShowMessage(StrCfg.AddAlready);
                    break;
                case AddContactR.TargetInBlackList:
                    ShowMessage(StrCfg.CPRTargetInBlackList);
                    break;
                case AddContactR.InBlackList:
                    ShowMessage(StrCfg.InBlack);
                    break;
                case AddContactR.Again:
                    ShowMessage(StrCfg.ACRRAgain);
                    break;
                case AddContactR.NotExists:
                    ShowMessage(StrCfg.NotExists);
                    break;
            }
        }
        private void OnNoticeRoomMsg(NoticeRoomMsgP msg)
        {
            var playerId = (long)msg.Info.PlayerId;
            var head = (int)msg.Info.Head;
            var name = msg.Info.Name;
            var content = msg.Info.Content;
            // The stored room record is updated for messages from every room, including ones that
            // are not open.
            Player.Instance.Chat.ChangRoomChatInfo(msg.RoomId, playerId, head, name, content);
            // Only the open room's messages belong in this chat; once it is closed, the room's
            // record shows them when it opens again.
            if (msg.RoomId != _roomId || !IsVisible) return;
            SelectDialogDialog(playerId, content, playerId == (long)_roomInfo.Owner, head, name);
            // Kept so that OnDisable can save it as this room's recent chat.
            _lastChatInfo.Content = msg.Info.Content;
            _lastChatInfo.Time = msg.Info.Time;
        }

        private void OnJoinRoomMsg(NoticeJoinRoomP msg)
        {
            // Join and exit notices show as text tips only in the open room, with the member name
            // put into the configured format.
            if (msg.RoomId != _roomId || !IsVisible) return;
            var cont = string.Format(ChatManager.Instance.ChatCfg.Cont.Str.JoinInMessage, msg.Name);
            ShowTextTip(cont);
        }

        private async void OnNoticeExitMsg(NoticeExitP msg)
        {
            if (msg.RoomId != _roomId || !IsVisible) return;
            var cont = string.Format(ChatManager.Instance.ChatCfg.Cont.Str.ExitMessage, msg.Name);
            ShowTextTip(cont);
        }

        /// <summary>
        /// Shown for any room-not-exists notice, whatever its room and whether or not the panel is
        /// visible.
        /// </summary>
        private async void OnDeleteRoomMsg()
        {
            var messageBox = MessageBox.Instance;
            var assetBundle = ChatManager.Instance.UIAsset;
            if (messageBox.Tag != "RoomDelete")
            {
                messageBox.SetStyle(MessageBoxStyle.Text | MessageBoxStyle.Ok);
                var bg = assetBundle.LoadAsset<Sprite>("c_button_30");
                var btn = assetBundle.LoadAsset<Sprite>("c_button_10_02");
                var str = StrCfg.JRInvalid;
                messageBox.SetBackground(bg, MessageBackground);
                messageBox.SetText(str, MessageBackground.x);
                messageBox.SetTextColor(Color.black);
                // The cancel label is empty because this style has only an Ok button.
                messageBox.SetButton(btn, MessageButton, Color.gray, StrCfg.Ok, "");
                messageBox.Tag = "RoomDelete";
            }
            await messageBox.Show();
        }

        public MsgSetEnum MsgSetEnum { get { return MsgSetEnum.Chat; } }

        public void Dispatch(MsgSetEnum a, uint messageTag, IUnPackable iUnPackable)
        {
            // Tags not listed here are ignored.
            switch ((ChatEnum)messageTag)
            {
                case ChatEnum.NoticeJoinRoomP:
                    {
                        OnJoinRoomMsg((NoticeJoinRoomP)iUnPackable);
                        break;
                    }
                case ChatEnum.NoticeExitP:
                    {
                        OnNoticeExitMsg((NoticeExitP)iUnPackable);
                        break;
                    }
                case ChatEnum.NoticeRoomMsgP:
                    {
                        OnNoticeRoomMsg((NoticeRoomMsgP)iUnPackable);
                        break;
                    }
                case ChatEnum.NoticeRoomNotExistsP:
                    {
                        OnDeleteRoomMsg();
                        break;
                    }

            }
        }
    }
}
