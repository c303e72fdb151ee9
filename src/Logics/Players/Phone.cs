/*
 * Keeps the client-side copy of the phone feature's data (contacts, call records, friend requests
 * and blacklist) and sends the matching requests through Gate. Each cached collection starts as
 * null and is filled only when Dispatch handles the server's reply. So the Get…Async methods send
 * a query while their cache is null and then return whatever Dispatch has stored by the time the
 * send completes. Server notices that arrive through Dispatch edit the caches in place when they
 * are loaded, and otherwise only raise unread flags. Unread state is a bit mask that
 * CheckHasUnReadReq recomputes from the request list, the chat's room invites and the player's
 * guide step, and each recompute pushes the result to Notifier.
 */
namespace Logics.Players
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Auxiliary;
    using Gates;
    using NetMsg;
    using UnityEngine;
    using NetWorkMsg;
    

    /// <summary>
    /// Phone
    /// </summary>
    public class Phone : IServerModule
    {
        #region 私有字段

        // 联系人列表
        private Dictionary<long, ContactInfos> _contacts;

        // 通话记录
        private List<TrafficRecordInfo> _records;

        // 好友请求
        private List<AddContactReqInfo> _reqList;

        // 黑名单
        private List<PlayerSummary> _blacklist;

        /// <summary>
        /// Holds the UnReadMsgState bits. The constructor starts it at None, and the bits are
        /// changed by SetUnReadMsgMask and CheckHasUnReadReq. The contacts, records, request list
        /// and blacklist fields above stay null until the server's replies arrive through Dispatch.
        /// </summary>
        private UnReadMsgState _unReadMsgState;

        #endregion


        #region 公开属性

        /// <summary>
        /// 电话配置
        /// </summary>
        public CallerSetup CallerSetup { get; private set; }

        /// <summary>
        /// 是否有未读消息
        /// </summary>
        public bool HasUnReadMessage
        {
            get
            {
                // Reading the property recomputes the mask first, so every read also refreshes the
                // Chat app notice through Notifier.SetNotice.
                this.CheckHasUnReadReq();
                // None is the bit value 1, not zero, and the clears in CheckHasUnReadReq never
                // remove it. For example, None (1) ORed with FriendReq (4) gives 5, which differs
                // from None, so this returns true; clearing FriendReq brings the mask back to 1,
                // and it returns false.
                return this._unReadMsgState != UnReadMsgState.None;
            }
        }

        #endregion

        public Phone()
        {
            // No flag other than None is set until a server notice or a recompute adds one.
            this._unReadMsgState = UnReadMsgState.None;
        }

        /// <summary>
        /// 获取联系人数据
        /// </summary>
        /// <returns>联系人信息</returns>
        public async Task<Dictionary<long, ContactInfos>> GetContactInfosAsync(bool block = true)
        {
            // A null dictionary means the phone data has not been fetched; an empty one means it
            // was fetched and has no contacts.
            if (this._contacts == null )
            {
               // The GetPhoneP reply is what fills _contacts, inside Dispatch; block is passed
               // through to Gate.SendAsync unchanged.
               await Gate.SendAsync(new GetPhoneQ(), block);
            }

            // Returns the cached dictionary itself, so callers that add or remove entries change
            // the shared cache.
            return this._contacts;
        }

        /// <summary>
        /// 获取通话记录
        /// </summary>
        /// <returns>通话记录</returns>
        public async Task<List<TrafficRecordInfo>> GetRecordInfosAsync()
        {
            if (this._records == null)
            {
                // After this await, _records holds whatever the GetPhoneRecordsP branch of
                // Dispatch stored.
                await Gate.SendAsync(new GetPhoneRecordsQ(), true);              // 因为头像配的是资源类型的meta文件,所以必须同步     
            }
            return this._records;
        }

        /// <summary>
        /// 获取好友请求
        /// </summary>
        /// <returns>好友请求</returns>
        public async Task<List<AddContactReqInfo>> GetReqListAsync()
        {
            if (this._reqList == null)
            {
                // Fills _reqList through the GetPhoneReqListP branch of Dispatch, which also
                // recomputes the unread mask.
                await Gate.SendAsync(new GetPhoneReqListQ(), true);
            }

            return this._reqList;
        }

        /// <summary>
        /// 设置通话模式
        /// </summary>
        /// <param name="type">通话模式</param>
        public void SetCallerSetupReq(CallerSetup type)
        {
            // The local value changes at once; nothing here waits for or reads a reply from the
            // server.
            CallerSetup=type;
            Gate.Send(new SetCallerSetupQ() { CallerSetup = type });
        }
        
        /// <summary>
        /// 设置头像
        /// </summary>
        /// <param name="index">头像索引</param>
        public void SetHeadIndexReq(int index)
        {
            // Updates the shared Player's head before the request is sent; the int index is cast
            // to uint for the message.
            Player.Instance.Head = index;
            Gate.Send(new SetHeadQ() { HeadIndex = (uint)index });
        }

        /// <summary>
        /// 从通讯录中添加黑名单
        /// </summary>
        /// <param name="playerId">玩家Id</param>
        public void AddBlackListReq(long playerId)
        {
            // Only sends the request; the cached _blacklist is not changed here.
            Gate.Send(new AddBlackListQ() { PlayerId = (ulong)playerId });
        }

        /// <summary>
        /// 删除黑名单
        /// </summary>
        /// <param name="playerId">玩家Id</param>
        public void DeleteBlackListReq(long playerId)
        {
            // Uses the same DeleteContactQ message as DeleteContactAsync, with
            // ContactType.Blacklist selecting the blacklist instead of the contact list.
            Gate.Send(new DeleteContactQ() { ContactType = ContactType.Blacklist, PlayerId = (ulong)playerId });
        }

        /// <summary>
        /// 添加好友
        /// </summary>
        /// <returns>添加好友响应P</returns>
        public async Task<AddContactP> AddContactAsync(long playerId)
        {
            // The reply is cast to AddContactP, so a reply of any other type throws
            // InvalidCastException.
            return (AddContactP) await Gate.SendAsync(new AddContactQ() {PlayerId = (ulong)playerId}, true);
        }

        /// <summary>
        /// 删除好友 
        /// </summary>
        /// <returns>删除好友响应P</returns>
        public async Task<DeleteContactP> DeleteContactAsync(long playerId)
        {
            // Neither this method nor its reply changes _contacts; local removal goes through
            // DoDeleteContact.
            return (DeleteContactP) await Gate.SendAsync(new DeleteContactQ() {ContactType = ContactType.Contacts, PlayerId = (ulong)playerId}, true);
        }

        /// <summary>
        /// 同意/不同意添加好友请求
        /// </summary>
        /// <param name="playerId">玩家id</param>
        /// <param name="accpet">是否同意</param>
        /// <returns>回复好友请求响应P</returns>
        public async Task<RepAddContactRepP> RepAddContactRepAsync(ulong playerId, bool accpet)
        {
            // The playerId argument is sent as ReqId, which identifies the request being answered.
            return (RepAddContactRepP)await Gate.SendAsync(new RepAddContactRepQ() { ReqId = playerId, Accept = accpet }, true);
        }

        /// <summary>
        /// 拨打电话
        /// </summary>
        /// <returns>通话答复枚举</returns>
        public async Task<CallPlayerP> CallPlayerAsync(long playerId)
        {
            // Awaits the server's CallPlayerP reply to the call attempt.
            return (CallPlayerP) await Gate.SendAsync(new CallPlayerQ() {PlayerId = (ulong)playerId}, true);
        }

        /// <summary>
        /// 回复拨打电话
        /// </summary>
        /// <param name="accept">是否接受</param>
        public void ReplyCallReq(bool accept)
        {
            // Fire-and-forget reply to an incoming call; no response is read.
            Gate.Send(new ReplyCallQ() { Accept = accept });
        }

        /// <summary>
        /// 系统询问
        /// </summary>
        /// <param name="questionId">问题ID</param>
        public void AskQuestionReq(int questionId)
        {
            Gate.Send(new AskQuestionQ() { QuestionId = (uint)questionId });
        }

        /// <summary>
        /// 系统询问回答
        /// </summary>
        public void AnswerQuestionReq(int choose)
        {
            // The chosen option is sent as uint, so a negative int would wrap to a large value.
            Gate.Send(new AnswerQuestionQ() { Choose = (uint)choose });
        }

        /// <summary>
        /// 通话开始
        /// </summary>
        public void BeginSpeakReq()
        {
            Gate.Send(new BeginSpeakQ());
        }

        /// <summary>
        /// 通话语音信息
        /// </summary>
        /// <param name="info">语音信息</param>
        public void VoiceInfoReq(NetMsgBuffer info)
        {
            // Forwards the voice buffer as it is, with no local buffering.
            Gate.Send(new VoiceInfoQ() { Info = info });
        }

        /// <summary>
        /// 挂断电话
        /// </summary>
        public void HangUpPhoneReq()
        {
            Gate.Send(new HangUpQ());
        }

        /// <summary>
        /// 搜索电话
        /// </summary>
        /// <param name="playerId">玩家id</param>
        public async Task<SearchByIdP> SearchByIdAsync(long playerId)
        {
            // Awaits the SearchByIdP reply; the caches are not updated from it here.
            return (SearchByIdP) await Gate.SendAsync(new SearchByIdQ() {PlayerId = (ulong)playerId}, true);
        }

        /// <summary>
        /// 询问是否有好友请求
        /// </summary>
        public void CheckHasContactReq()
        {
            // When the request list is loaded, the local flags are refreshed first; the server's
            // HasUnReadContactP answer can only set FriendReq, not clear it.
            if (this._reqList != null)
            {
                this.CheckHasUnReadReq();
            }
            Gate.Send(new HasUnReadContactQ());
        }

        /// <summary>
        /// 为之前好友请求都已读
        /// </summary>
        public void ContactHasReadReq()
        {
            // The local entries are marked read after the request is sent, without waiting for a
            // reply.
            Gate.Send(new ContactHasReadQ());

            // Runs over the cached list, so _reqList must already be loaded when this is called.
            this._reqList.ForEach(e => { e.HasRead = true; });
        }

        /// <summary>
        /// 设置想要添加好友的请求数据
        /// </summary>
        /// <param name="head">头像Id</param>
        /// <param name="name">名字</param>
        /// <param name="playerId">玩家id</param>
        public async void AddContactAddRep(int head, string name, long playerId)
        {
            // May trigger GetPhoneReqListQ when the list has not been fetched yet; as an async
            // void method, callers cannot await when the entry is added.
            var reqList = await this.GetReqListAsync();

            // Records an outgoing request in the ReqSend state; the entry is appended without
            // checking whether the list already holds one for this player.
            reqList.Add(new AddContactReqInfo
            {
                HeadIndex = (uint) head,
                HasRead = false,
                Name = name,
                PlayerId = (ulong) playerId,
                State = AddContactReqState.ReqSend
            });
        }

        /// <summary>
        /// 响应好友请求修改通讯录数据
        /// </summary>
        /// <param name="playerId">好友id</param>
        /// <param name="accept">添加好友响应数据</param>
        public async void ModifyContactAddRep(ulong playerId, bool accept)
        {
            // Loads the request list first if needed, since the state change below needs the
            // matching entry.
            var reqList = await this.GetReqListAsync();
            // 在通讯录中更改数据，当同意请求修改通讯录数据;拒绝则只修改请求列表的数据
            var find = reqList.Find(e => e.PlayerId == playerId);
            // A player who has no entry in the request list is ignored, and the contacts are left
            // unchanged.
            if (find == null)
            {
                return;
            }
            // Refuse here marks the local player's own rejection; BeRefused in NoticeRepAddP marks
            // the other side's.
            find.State = accept ? AddContactReqState.ReqAccept : AddContactReqState.Refuse;
            if (!accept)
            {
                // A refusal stops here, so only the request entry records it.
                return;
            }
            // Accepting may also fetch the contact list, which is needed before the new friend can
            // be added to it.
            var dict = await this.GetContactInfosAsync();

            if (dict.ContainsKey((long) playerId))
            {
                // Skips the add so that Dictionary.Add does not throw for a contact who is already
                // present.
                return;
            }
            // The contact is built from the request entry's copy of head, name and id, and is
            // marked online.
            dict.Add((long) find.PlayerId, new ContactInfos
            {
                HeadIndex = (int) find.HeadIndex,
                PlayerId = (long) find.PlayerId,
                Name = find.Name,
                IsOnline = true,
            });
        }

        /// <summary>
        /// 执行删除好友服务器处理
        /// </summary>
        /// <param name="playerId">好友id</param>
        public void DoDeleteContact(long playerId)
        {
            // Expects _contacts to be loaded; a missing id is simply not removed.
            this._contacts.Remove(playerId);
            // Also clears the chat history with that friend, so a deleted friend leaves no local
            // chat record.
            Player.Instance.Chat.DeleteFriendChatRecord(playerId);
        }

        /// <summary>
        /// 添加通话记录，只在通话结束时候添加
        /// </summary>
        /// <param name="name">对方名字</param>
        /// <param name="playerId">对方id</param>
        /// <param name="head">对方头像</param>
        /// <param name="type">对方通话记录类型</param>
        public async void AddCallRecord(string name, ulong playerId, uint head, TrafficRecordType type)
        {
            // Awaits the record list (fetching it if needed) so the new record is appended to the
            // shared cache.
            var records = await this.GetRecordInfosAsync();

            // The timestamp is the current Gate.ServerTime cast to uint.
            records.Add(new TrafficRecordInfo
            {
                Name = name,
                PlayerId = playerId,
                HeadIndex = head,
                TRType = type,
                TimeStamp = (uint) Gate.ServerTime
            });
        }

        /// <summary>
        /// 请求包创建联系人通讯列表请求数据
        /// </summary>
        /// <param name="headId">头像id</param>
        /// <param name="name">昵称</param>
        /// <param name="playerId">玩家id</param>
        /// <param name="state">请求状态</param>
        /// <returns>New AddContactReqInfo</returns>
        private AddContactReqInfo CreatContactReqInfo(int headId, string name, long playerId, AddContactReqState state)
        {
            // HasRead is not assigned here, so the new object keeps the default value set by
            // AddContactReqInfo.
            AddContactReqInfo newReqData = new AddContactReqInfo();

            newReqData.HeadIndex = (uint) headId;
            newReqData.Name = name;
            newReqData.PlayerId = (ulong) playerId;
            newReqData.State = state;
            return newReqData;
        }

        /// <summary>
        /// 添加联系人
        /// </summary>
        /// <param name="headId">头像id</param>
        /// <param name="name">昵称</param>
        /// <param name="playerId">玩家id</param>
        public void AddContacts(int headId, string name, long playerId)
        {
            var info = CreatContact(headId, name, playerId);
            // Dictionary.Add throws when playerId is already a key, so the caller must only add
            // new contacts, and only after _contacts is loaded.
            this._contacts.Add(playerId, info);
        }

        /// <summary>
        /// 请求包创建联系人通讯列表数据
        /// </summary>
        /// <param name="headId">头像id</param>
        /// <param name="name">昵称</param>
        /// <param name="playerId">玩家id</param>
        /// <returns>New ContactInfos</returns>
        private ContactInfos CreatContact(int headId, string name, long playerId)
        {
            // Only head, name and id are set; IsOnline and any other fields keep their defaults.
            ContactInfos newData = new ContactInfos();

            newData.HeadIndex = headId;
            newData.Name = name;
            newData.PlayerId = playerId;
            return newData;
        }

        /// <summary>
        /// 检查Phone是否有未读的消息
        /// </summary>
        private void CheckHasUnReadReq()
        {
            // The FriendReq bit is recomputed only when the request list is loaded; until then it
            // keeps whatever SetUnReadMsgMask last set.
            if (this._reqList != null)
            {
                // Counts as unread if any request is unread or is still an incoming request
                // awaiting this player's answer (ReqReceive).
                if (this._reqList.Any(e => !e.HasRead || (e.State == AddContactReqState.ReqReceive)))
                {
                    this._unReadMsgState |= UnReadMsgState.FriendReq;
                }
                else
                {
                    this._unReadMsgState &= ~UnReadMsgState.FriendReq;
                }
            }

            Player player = Player.Instance;
            // A null result from Chat means the invite state is unknown, so the RoomReq bit is
            // left as it was.
            bool? hasInvite = player.Chat.HasRoomInvite();

            if (hasInvite.HasValue)
            {
                if (hasInvite.Value)
                {
                    this._unReadMsgState |= UnReadMsgState.RoomReq;
                }
                else
                {
                    this._unReadMsgState &= ~UnReadMsgState.RoomReq;
                }
            }

            // NpcReq depends only on the guide step, so it stays set for as long as the player
            // sits at ReqAddNpc.
            if (player.GuideProcess == PlayerGuideFlag.ReqAddNpc)
            {
                this._unReadMsgState |= UnReadMsgState.NpcReq;
            }
            else
            {
                this._unReadMsgState &= ~UnReadMsgState.NpcReq;
            }

            // 通知消息通知
            Notifier.SetNotice(this._unReadMsgState != UnReadMsgState.None, AppType.Chat, 0);
        }

        #region [已读处理]

        /// <summary>
        /// 设置未读掩码
        /// </summary>
        /// <param name="mask">未读掩码</param>
        public void SetUnReadMsgMask(UnReadMsgState mask)
        {
            // ORs in the given bits and then recomputes, so the FriendReq, RoomReq and NpcReq bits
            // can be overwritten right away by the recompute.
            this._unReadMsgState |= mask;
            this.CheckHasUnReadReq();
        }

        #endregion [已读处理]

        /// <summary>
        /// 删除好友请求
        /// </summary>
        /// <param name="item">好友请求</param>
        public void DeleteAddContactReq(AddContactReqInfo item)
        {
            // Does nothing when the request list has not been loaded yet.
            this._reqList?.Remove(item);
        }

        #region [消息处理]

        /// <summary>
        /// 电话服务器消息派发处理
        /// </summary>
        /// <param name="tag">消息标签</param>
        /// <param name="unPackable">消息包</param>
        public void Dispatch(PhoneEnum tag, IUnPackable unPackable)
        {
            // Each case either fills a cache from a server reply or applies a server notice to the
            // caches that are already loaded.
            switch (tag)
            {
                case PhoneEnum.GetPhoneP:                       // 服务器回复System Tag:GetPhone     注:原因见消息回复定义
                {
                    // Only the first GetPhoneP is used; later ones are ignored, so local edits
                    // made since then are kept.
                    if (this._contacts != null)
                    {
                        return;
                    }
                    var msg = (GetPhoneP) unPackable;

                    // Each contact is keyed by its player id; a message that repeats an id would
                    // make Add throw.
                    this._contacts = new Dictionary<long, ContactInfos>();
                    int count = msg.Contacts.Count;
                    for (int i = 0; i < count; i++)
                    {
                        this._contacts.Add((long) msg.Contacts[i].PlayerId, new ContactInfos(msg.Contacts[i]));
                    }
                    // Stores the message's list object as the blacklist, along with the caller
                    // setup from the same reply.
                    this._blacklist = msg.Blacklist;
                    this.CallerSetup = msg.CallerSetup;
                }
                    break;

                case PhoneEnum.GetPhoneReqListP:                // 服务器回复System Tag:GetPhoneReqList     注:原因见消息回复定义
                    // Replaces the whole request list and then recomputes the unread bits from it.
                    this._reqList = ((GetPhoneReqListP) unPackable).ReqList;
                    this.CheckHasUnReadReq();
                    break;

                case PhoneEnum.GetPhoneRecordsP:                // 服务器回复Tag:GetPhoneRecords    注:原因见消息回复定义
                    // Replaces the cached call records with the server's list.
                    this._records = ((GetPhoneRecordsP) unPackable).Records;
                    break;

                case PhoneEnum.NoticeBeDeleteP:                 // 服务器回复Tag:NoticeBeDelete 注:原因见消息回复定义
                {
                    // 未拉取过通讯录数据，则不必处理
                    if (this._contacts == null)
                    {
                        return;
                    }

                    var msg = (NoticeBeDeleteP) unPackable;
                    // Reuses DoDeleteContact, so the friend's chat history is cleared as well.
                    this.DoDeleteContact((long) msg.PlayerId);

                }
                    break;

                case PhoneEnum.NoticeNewReqP:                   // 服务器回复Tag:NoticeNewReq   注:原因见消息回复定义
                {
                    // Raises the friend-request flag whether or not the list is loaded, so the
                    // notice is shown even before the list has been fetched.
                    this.SetUnReadMsgMask(UnReadMsgState.FriendReq);
                    // 未拉取过通讯录数据，则不必处理
                    if (this._reqList == null)
                    {
                        return;
                    }

                    var msg = (NoticeNewReqP) unPackable;
                    // An incoming request from a player who already has an entry is not added a
                    // second time.
                    if (this._reqList.Find(e => e.PlayerId == msg.Summary.PlayerId) == null)
                    {
                        this._reqList.Add(new AddContactReqInfo
                        {
                            HeadIndex = msg.Summary.HeadIndex,
                            HasRead = false,
                            Name = msg.Summary.Name,
                            PlayerId = msg.Summary.PlayerId,
                            State = AddContactReqState.ReqReceive
                        });
                    }
                }
                    break;

                case PhoneEnum.NoticeRepAddP:                   // 服务器回复Tag:NoticeRepAdd  注:原因见消息回复定义
                {
                    // The reply to this player's own request also counts as unread friend-request
                    // news.
                    this.SetUnReadMsgMask(UnReadMsgState.FriendReq);
                    // 未拉取过通讯录数据，则不必处理
                    if (this._reqList == null)
                    {
                        return;
                    }
                    var msg = (NoticeRepAddP) unPackable;

                    // For example, if the other player accepts, the state becomes ReqAccept; if
                    // they decline, it becomes BeRefused.
                    AddContactReqState state = msg.Accept ? AddContactReqState.ReqAccept : AddContactReqState.BeRefused;

                    var data = this._reqList.Find(e => e.PlayerId == msg.Summary.PlayerId);

                    // 如果发起好友请求，请求未返回，之前点击过忽略，直接添加为通讯录，则必定不在请求列表中，当好友请求返回时添加到请求列表中
                    if (data == null)
                    {
                        this._reqList.Add(new AddContactReqInfo
                        {
                            HeadIndex = msg.Summary.HeadIndex,
                            Name = msg.Summary.Name,
                            PlayerId = msg.Summary.PlayerId,
                            HasRead = false,
                            State = state,
                        });
                    }
                    else
                    {
                        data.State = state;
                    }

                    // 通讯录中添加数据 (skipped while the contacts were never loaded: their fetch
                    // brings the new contact)
                    if (msg.Accept && this._contacts != null)
                    {
                        // Dictionary.Add throws if the contact already exists.
                        this._contacts.Add((long) msg.Summary.PlayerId, new ContactInfos(msg.Summary));
                    }
                }
                    break;

                case PhoneEnum.HasUnReadContactP:               // 服务器回复Tag:HasUnReadContact 注:原因见消息回复定义
                {
                    var msg = (HasUnReadContactP) unPackable;

                    // Only a positive answer changes the flags; Has being false does not clear
                    // FriendReq.
                    if (msg.Has)
                    {
                        this.SetUnReadMsgMask(UnReadMsgState.FriendReq);
                    }
                }

                    break;

                case PhoneEnum.NoticeFriendOnlineP: // [上线提醒] 服务器通知Tag:noticeFriendOnline 说明:原因见消息通知定义
                {
                    // Online notices that arrive before the contacts are loaded are dropped.
                    if (this._contacts == null)
                    {
                        return;
                    }
                    var data = (NoticeFriendOnlineP)unPackable;
                    ContactInfos info;
                    // Ids that are not in the contact list are ignored, so no contact is created
                    // here.
                    if (this._contacts.TryGetValue((long)data.FriendId, out info))
                    {
                        info.IsOnline = data.Online;
                    }
                }
                break;

                // Any other phone tag is ignored without logging.
                default:
                    break;
            }
        }

        #endregion [消息处理]

        /// <summary>
        /// 每日刷新
        /// </summary>
        public void DayRefresh()
        {
            
        }

        #region [enum UnReadMsgState:未读消息掩码]

        /// <summary>
        /// 未读消息掩码
        /// </summary>
        [Flags]
        public enum UnReadMsgState
        {
            /// <summary>
            /// 没有
            /// </summary>
            None = 1,

            /// <summary>
            /// 引导NPC请求
            /// </summary>
            NpcReq = 1 << 1,

            /// <summary>
            /// 好友请求
            /// </summary>
            FriendReq = 1 << 2,

            /// <summary>
            /// 房间邀请
            /// </summary>
            RoomReq = 1 << 3,
        }

        #endregion [enum UnReadMsgState:未读消息掩码]
    }
}
