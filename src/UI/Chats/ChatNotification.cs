/*
 * Shows the chat panel's system notifications as pooled NotificationItem rows under Parent: a
 * guide NPC add request, room invitations and add-contact requests. Enabling the panel runs
 * Refresh, which may add the guide row first and then awaits the invite list and the
 * contact-request list in turn. Disabling bumps _refreshVersion and recycles the rows, so a load
 * that finishes after the panel closed sees a changed version at its check and adds nothing.
 * Button callbacks send replies through the player's chat and phone objects, then retext the row
 * or show a timed message box.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Auxiliary.Algorithm;
using Config.Manager;
using Config.Untils;
using Config.Script;
using DataBases;
using DataBases.Defines;
using Logics;
using Logics.Auxiliary;
using Logics.Players;
using UI.Widgets;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using NetMsg;
using UI.Common;

namespace UI.Chats
{
    public class ChatNotification : Frame
    {
        public Transform Parent;

        /// <summary>
        /// Rows come from Alloc and are all handed back by Recycle in OnDisable;
        /// CreatorNotification is passed in as the factory for new rows.
        /// </summary>
        private FreeUsedList<NotificationItem> _freeUsedList;
        /// <summary>
        /// Raised on every OnDisable. Each refresh copies it before awaiting and compares
        /// afterwards, so results from a refresh begun before the panel closed are dropped.
        /// </summary>
        private int _refreshVersion;

        /// <summary>
        /// The x value is the message text width and the whole vector is the background size used
        /// in ShowMessage.
        /// </summary>
        private Vector2 _messageBackground = new Vector2(700, 360);

        /// <summary>
        /// Passed to MessageBox.Show as the box's display time.
        /// </summary>
        private const float _timer = 3;


        private Config.Script.StringCfg _strCfg => ChatManager.Instance.StrCfgs.Cont;


        private LazyScriptCfg<Config.Script.NpcCfgs> _npcCfg;

        private LazyScriptCfg<Config.Script.GuideCfg> _guideCfg;




        #region 显示

        /// <summary>
        /// Creates the pool and the lazy configs that OnDestroy later disposes.
        /// </summary>
        protected override void Awake()
        {
            _freeUsedList = new FreeUsedList<NotificationItem>(CreatorNotification);
            _npcCfg = new LazyScriptCfg<NpcCfgs>();
            _guideCfg = new LazyScriptCfg<GuideCfg>();
        }

        public override void Show()
        {
            base.Show();
            ChatManager.Instance.SetPanelTitle(_strCfg.System);
        }

        /// <summary>
        /// OnDisable recycled every row, so each enable rebuilds the list from freshly fetched
        /// data.
        /// </summary>
        protected override async void OnEnable()
        {
            base.OnEnable();
            await Refresh();
        }

        public void Display()
        {
            Show();
        }
        #endregion

        #region 刷新数据
        private async Task Refresh()
        {
            // The guide row is added only while the player's guide step is ReqAddNpc.
            if (Player.Instance.GuideProcess == PlayerGuideFlag.ReqAddNpc)
            {
                GuideNpcAddReq();
            }
            await RefreshRoomInviteInfo();
            await RefreshAddFriendReq();
        }

        private void GuideNpcAddReq()
        {
            // Built before any await, so unlike the other rows it needs no version check.
            NotificationItem actorItem = _freeUsedList.Alloc();
            int npcId = _guideCfg.Cont.ChatAddNpcId;
            NpcConfig npcCfg = _npcCfg.Cont[npcId];
            ChatManager manager = ChatManager.Instance;
            Str str = manager.ChatCfg.Cont.Str;
            actorItem.Display(npcCfg.Head, npcCfg.Name, str.ReqRecevie, new List<ValueTuple<string, UnityAction>>()
            {
                new(str.AgreeBnt,()=>
                {
                    //发送Npc添加请求
                    Player.Instance.Chat.AddNpcReq(npcId);
                    // The step is checked again on press. Only a press made while the guide is
                    // still at ReqAddNpc advances the guide, clears the chat notice and turns off
                    // the home-page effect; a later press only resends the NPC request and the
                    // chat update.
                    actorItem.ReSet(str.Accept);
                    if (Player.Instance.GuideProcess == PlayerGuideFlag.ReqAddNpc)
                    {
                        Player.Instance.UpgragdeGuideReq();
                        Notifier.ClrNotice(AppType.Chat,0);
                        WindowManager.HomePage.SetGuideEffect(PlayerGuideFlag.ReqAddNpc,false);
                    }
                    // Records the NPC as the last chat, using that NPC's content entry 1, first
                    // info text, stamped with server time. NewChatInfo then tells listeners to
                    // refresh.
                    DataBase.UpdateLastChatInfo(new LastChatInfo()
                    {
                        Content = manager.ChatContentCfg.Cont[npcId][1].Infos[0].Info,
                        Head = npcCfg.Head,
                        TypeId = LastChatInfo.MakeTypeId(ChatType.Npc, npcId),
                        Name = npcCfg.Name,
                        Time = Logics.Gates.Gate.ServerTime
                    });
                    Notifier.Dispatch(Notice.NewChatInfo);
                })
            });
            
            actorItem.transform.SetParent(Parent,false);
            actorItem.gameObject.SetActive(true);
        }
        #endregion

        #region 组队邀请
        private async Task RefreshRoomInviteInfo()
        {
            var version = _refreshVersion;
            List<RoomInviteInfo> infos = await Player.Instance.Chat.GetRoomInviteInfoAsync();
            if (infos.Count == 0)
            {
                return;
            }

            Dictionary<long, ContactInfos> contactInfos = await Player.Instance.Phone.GetContactInfosAsync(true);
            // Checked only after both awaits; an empty invite list returns before the contacts are
            // fetched.
            if (version != _refreshVersion) return;
            Str str = ChatManager.Instance.ChatCfg.Cont.Str;
            for (int i = 0; i < infos.Count; i++)
            {
                RoomInviteInfo info = infos[i];
                // Each inviter's PlayerId must be a key in the contact dictionary, since the
                // indexer is used directly.
                string playerName = contactInfos[(long)info.PlayerId].Name;
                // The inviter's name fills the first format slot and the invite's Name the second.
                string des = string.Format(_strCfg.SystemJoinRoom, playerName, info.Name);
                NotificationItem notification = _freeUsedList.Alloc();
                notification.Display((int)info.Head, info.Name,des,
                    new List<ValueTuple<string, UnityAction>>()
                    {
                        new(str.RefuseBnt,()=>
                        {
                            RefuseRoomInviteReq(info);
                        }),
                        new(str.AgreeBnt,()=>
                        {
                            // The join is not awaited, and the row is left unchanged after either
                            // button.
                            FindGroup.JoinRoomAsync(info.RoomId);
                        })
                    });
                
                notification.transform.SetParent(Parent,false);
                notification.gameObject.SetActive(true);
            }
        }
        #endregion

        #region 添加好友请求
        private async Task RefreshAddFriendReq()
        {
            Phone phone = Player.Instance.Phone;
            var version = _refreshVersion;
            List<AddContactReqInfo> infos = await phone.GetReqListAsync();
            // Stops if the panel was disabled while the request list was loading.
            if (version != _refreshVersion) return;

            if (infos.Count == 0)
            {
                return;
            }

            Str str = ChatManager.Instance.ChatCfg.Cont.Str;

            for (int i = 0; i < infos.Count; i++)
            {
                AddContactReqInfo req = infos[i];
                NotificationItem notification = _freeUsedList.Alloc();
                // States not matched by the switch keep an empty description and get no buttons.
                string des = string.Empty;
                List<ValueTuple<string,UnityAction>> actions = new List<ValueTuple<string, UnityAction>>();
                switch (req.State)
                {
                    case AddContactReqState.ReqSend:
                        des = str.ReqSend;
                        break;
                    case AddContactReqState.ReqReceive:
                        des = str.ReqRecevie;
                        // Only received requests get Agree and Refuse; each lambda captures this
                        // iteration's row and request.
                        actions.Add(new(str.AgreeBnt,()=>
                        {
                            ReplayContactReq(notification, req.PlayerId, true);
                    
                        }));
                        actions.Add(new(str.RefuseBnt,()=>
                        {
                            ReplayContactReq(notification, req.PlayerId, false); 
                        }));
                        break;
                    case AddContactReqState.ReqAccept:
                        des = str.Accept;
                        break;
                    case AddContactReqState.Refuse:
                        des = str.Refused;
                        break;
                    case AddContactReqState.BeRefused:
                        des = str.BeRefused;
                        break;
                }
                notification.Display((int)req.HeadIndex, req.Name, des,
                    actions);
                notification.transform.SetParent(Parent, false);
                notification.gameObject.SetActive(true);
                // Called once for every listed request, inside the loop.
                phone.ContactHasReadReq();
            }


        }
        /// <summary>
        /// Awaits the server reply. On Success the row is retexted to accepted or refused and the
        /// phone's local request record is updated. Every other listed result only shows a message
        /// and leaves the row as it was; results not listed do nothing.
        /// </summary>
        private async void ReplayContactReq(NotificationItem item, ulong playerId, bool agree)
        {
            Phone phone = Player.Instance.Phone;
            RepAddContactRepP msg = await phone.RepAddContactRepAsync(playerId, agree);
            ChatManager manager = ChatManager.Instance;
            StringCfg sCfg = manager.StrCfgs.Cont;
            Str cfg = manager.ChatCfg.Cont.Str;
            switch (msg.Result)
            {
                case AddContactReqResult.Success:
                    item.ReSet(agree ? cfg.Accept : cfg.Refused);
                    phone.ModifyContactAddRep(playerId, agree);
                    break;
                case AddContactReqResult.Limit:
                    ShowMessage(sCfg.AddLimit);
                    break;
                case AddContactReqResult.Already:
                    ShowMessage(sCfg.AddAlready);
                    break;
                case AddContactReqResult.TargetInBlackList:
                    ShowMessage(sCfg.AddTargetInBlackList);
                    break;
                case AddContactReqResult.InBlackList:
                    ShowMessage(sCfg.AddInBlackList);
                    break;
                case AddContactReqResult.TargetFull:
                    ShowMessage(sCfg.ACRRTargetFull);
                    break;
                case AddContactReqResult.Invalid:
                    ShowMessage(sCfg.ACRRInvalid);
                    break;
            }
        }

        private void ShowMessage(string des)
        {
            MessageBox box = MessageBox.Instance;
            LazyAssetBundle assetBundle = ChatManager.Instance.UIAsset;
            box.SetText(des, _messageBackground.x);
            box.SetTextColor(Color.black);
            // The Tag shows that the shared MessageBox already carries this panel's style,
            // background and picture, so the sprites are loaded only after another caller changed
            // it. Text and color are set on every call.
            if (box.Tag != "SystemNotification")
            {
                box.SetStyle(MessageBoxStyle.Picture | MessageBoxStyle.Text);
                Sprite back = assetBundle.LoadAsset<Sprite>("c_button_30");
                Sprite sprite = assetBundle.LoadAsset<Sprite>("caution");
                box.SetBackground(back, _messageBackground);
                box.SetPicture(sprite, sprite.rect.size);
                box.Tag = "SystemNotification";
            }

            box.Show(_timer);
        }
        #endregion

        #region 邀请组队请求

        /// <summary>
        /// Static, so it needs no panel instance; it only forwards the refusal to the chat object.
        /// </summary>
        internal static void RefuseRoomInviteReq(RoomInviteInfo info)
        {
            Player.Instance.Chat.RefuseRoomInviteReq(info);

        }
        #endregion

        #region 处理对象

        private NotificationItem CreatorNotification()
        {
            // Instantiates the prefab from the chat UI bundle and initializes it; each Alloc site
            // handles parenting and activation.
            NotificationItem item = UnityEngine.Object.Instantiate(ChatManager.Instance.UIAsset.LoadAsset<GameObject>("NotificationItem")).GetComponent<NotificationItem>();
            item.Initialize();
            return item;
        }
        #endregion

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _freeUsedList.Dispose();
            _npcCfg.Dispose();
            _guideCfg.Dispose();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Raised before recycling, so refreshes still awaiting fail their version check and do
            // not add rows to the emptied list.
            _refreshVersion++;
            _freeUsedList.Recycle();
        }
    }
}
