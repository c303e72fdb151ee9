/*
 * Runs a one-to-one chat with a contact. Display must come first: it stores the friend id, checks
 * that the id is still a contact, sets the title and shows the panel. Enabling the panel then
 * registers the open chat and loads up to the configured number of past messages. Messages from
 * the friend use the first dialog pool and the player's own use the second. Sends and incoming
 * notices both update the last chat info, which is saved on disable if it holds text.
 */
using Auxiliary.Algorithm;
using DataBases;
using DataBases.Defines;
using Logics;
using Logics.Gates;
using Logics.Players;
using NetMsg;
using UI.Common;
using UI.Dialog;
using UnityEngine;

namespace UI.Chats
{
    public class FriendChatPanel : ChatPanel, Logics.IMessageListener
    {
        /// <summary>
        /// Set by Display and read by OnEnable, so it must be set before Show.
        /// </summary>
        private long _friendId;
        /// <summary>
        /// One instance reused across chats. Name, head and type id come from Display; content and
        /// time come from the latest message sent or received.
        /// </summary>
        private LastChatInfo _lastChatInfo;

        protected override void Awake()
        {
            base.Awake();
            _lastChatInfo = new LastChatInfo();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Player.Instance.Chat.ExitChatReq();
        }

        protected override async void OnEnable()
        {
            base.OnEnable();
            var chat=Player.Instance.Chat;
            chat.ChattingWith(ChatType.Friend, _friendId);

            var friendChatInfos = await chat.GetFriendChatInfoAsync(_friendId,
                ChatManager.Instance.ChatCfg.Cont.FriendChatRecordMax);

            for (int i = 0; i < friendChatInfos.Count; i++)
            {
                var info = friendChatInfos[i];
                SelectDialogDialog((long) info.PlayerId, info.Info);
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Player.Instance.Chat.ExitChatting();
            // Clears the shown messages; the next enable loads them again from the chat record.
            Scroll.Clear();

            if (_lastChatInfo.Content == string.Empty)
            {
                return;
            }
            DataBase.UpdateLastChatInfo(_lastChatInfo);
            // The next chat starts with nothing to save.
            _lastChatInfo.Content = string.Empty;
        }

        public async void Display(long friendId)
        {
            _friendId = friendId;

            var player = Player.Instance;
			var contactInfos = await player.Phone.GetContactInfosAsync(true);

            ContactInfos info;
            if (contactInfos.TryGetValue(friendId, out info))
            {
                ChatManager.Instance.SetPanelTitle(info.Name);
                // Show enables the panel, and OnEnable reads the _friendId set above.
                Show();

                _lastChatInfo.Name = info.Name;
                _lastChatInfo.Head = info.HeadIndex;
                // The type id is built from the chat type and the friend id.
                _lastChatInfo.TypeId = LastChatInfo.MakeTypeId(ChatType.Friend, _friendId);
            }
            else
            {
                player.Chat.DeleteFriendChatRecord(_friendId);
                //删除本地聊天记录,因为并非双方好友.
                await MessageBox.ShowCommon(StrCfg.NotFriend, 0f);
            }
        }

        private async void SelectDialogDialog(long playerId, string des)
        {
            HeadDialogItem dialogItem;

            // A message whose sender is the friend gets the friend's head and name; any other
            // sender id is shown as the player's own.
            if (playerId == _friendId)
            {
                var contactInfo = (await Player.Instance.Phone.GetContactInfosAsync(true))[_friendId];
                dialogItem = FreeList[0].Alloc();
                SetDialogItemInfo(dialogItem, contactInfo.HeadIndex, contactInfo.Name, des, false);
            }
            else
            {
                dialogItem = FreeList[1].Alloc();
                SetSelfDailogItemInfo(dialogItem, des, false);
            }
            dialogItem.gameObject.SetActive(true);
        }

        protected override void OnEmojiClick()
        {
            if (ChatEmojiPanel.IsVisible)
            {
                ChatEmojiPanel.Hide();
            }
            else
            {
                ChatEmojiPanel.Display(this, ChatType.Friend);
            }
        }

        protected override async void OnSendClick()
        {
            base.OnSendClick();
            // Empty input sends nothing and leaves the last chat info as it was.
            if (Input.text == string.Empty)
            {
                return;
            }
            // Stored before the request, together with the server time of sending.
            _lastChatInfo.Content = Input.text;
            _lastChatInfo.Time = Gate.ServerTime;
            var sendMsg = await Player.Instance.Chat.SendChatInfoAsync(_friendId, Input.text);
            switch (sendMsg.Result)
            {
                case SendChatInfoResult.Success:
                    // Only a successful send shows the player's bubble; the input is cleared
                    // whatever the result.
                    var dialogItem = FreeList[1].Alloc();
                    dialogItem.gameObject.SetActive(true);
                    SetSelfDailogItemInfo(dialogItem, Input.text, false);
                    break;
                case SendChatInfoResult.NotFriend:
                    await MessageBox.ShowCommon(StrCfg.NotFriend, 0f);
                    break;
                case SendChatInfoResult.TargetInBlack:
                    await MessageBox.ShowCommon(StrCfg.TargetInBlack, 0f);
                    break;
                case SendChatInfoResult.InBlack:
                    await MessageBox.ShowCommon(StrCfg.InBlack, 0f);
                    break;
            }
            Input.text = string.Empty;
        }

        private void OnNoticeChatInfoMsg(NoticeChatInfoP msg)
        {
            // Only the open friend's messages belong in this chat.
            if ((long) msg.Info.PlayerId != _friendId) return;
            SelectDialogDialog((long) msg.Info.PlayerId, msg.Info.Info);
            _lastChatInfo.Content = msg.Info.Info;
            _lastChatInfo.Time = Gate.ServerTime;
        }

        #region Implementation of IMessageListener
        public MsgSetEnum MsgSetEnum
        {
            get { return MsgSetEnum.Chat; }
        }

        /// <summary>
        /// Only NoticeChatInfoP is handled; other chat message tags are ignored.
        /// </summary>
        public void Dispatch(MsgSetEnum a, uint messageTag, NetWorkMsg.IUnPackable iUnPackable)
        {
            var chatEnum = (ChatEnum)messageTag;

            if (chatEnum == ChatEnum.NoticeChatInfoP)
            {
                OnNoticeChatInfoMsg((NoticeChatInfoP)(object)iUnPackable);
            }
        }
        #endregion
    }
}
