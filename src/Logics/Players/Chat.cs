/*
 * Keeps the client-side chat state and sends the matching requests through Gate. That state covers
 * joined rooms, room details, room invites, friend message histories, NPC chat progress, system
 * notices and the daily barrage allowance. Several async getters send a query only while their
 * cache is empty and then read the field, so they depend on Dispatch having stored the server's
 * reply before the await returns. Dispatch is the single entry for incoming replies and notices,
 * filling caches and adjusting counts. ChattingTypeId marks the conversation on screen; Dispatch
 * skips last-chat updates and notifications for it, and writes other conversations' latest
 * messages to DataBase.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using Auxiliary.Algorithm;
using DataBases;
using DataBases.Defines;
using Logics.Auxiliary;
using Logics.Auxiliary.TimeUtils;
using Logics.Gates;
using NetMsg;
using UI.Chats;

namespace Logics.Players
{
    public class Chat : IServerModule
    {
        /// <summary>
        /// Version of the stored notices; it is sent with GetSystemNoticeQ and compared in
        /// Dispatch, where a reply carrying the same nonzero version is ignored.
        /// </summary>
        public int SystemNoticeVersion { get; private set; }
        public List<SystemNoticeInfo> SystemNoticeInfos { get; private set; }
        /// <summary>
        /// Type id of the conversation on screen, built by LastChatInfo.MakeTypeId; it is empty
        /// when no conversation is open.
        /// </summary>
        public string ChattingTypeId { get; private set; }
        
        /// <summary>
        /// Barrages left today; set from GetChatInfoP, lowered by ConsumeBarrageReq and reset to 3
        /// by DayRefresh.
        /// </summary>
        private int _barrageCount;
        /// <summary>
        /// Ids of the player's rooms; null until GetChatInfoP is handled, and GetBarrageCountAsync
        /// also uses that null as its not-loaded flag.
        /// </summary>
        private List<uint> _rooms;
        private GetFriendCircleP _getFriendCircleP;
        /// <summary>
        /// Per-friend message histories keyed by friend id; an entry exists only after
        /// GetFriendChatInfoAsync has fetched that friend.
        /// </summary>
        private readonly Dictionary<long, CircularArray<FriendChatInfo>> _friendChatInfos;
        /// <summary>
        /// Room details keyed by room id, filled from GetRoomInfoP and kept current by the room
        /// notices in Dispatch.
        /// </summary>
        private readonly Dictionary<uint, RoomInfo> _roomInfos;
        /// <summary>
        /// NPC chat state keyed by NPC id; null until the first GetNpcChatInfoP, after which later
        /// replies are ignored.
        /// </summary>
        private Dictionary<int, ChatNpcInfo> _npcChats;
        /// <summary>
        /// Pending room invites; null until GetRoomInviteInfoP arrives, and several methods treat
        /// null as not loaded.
        /// </summary>
        private List<RoomInviteInfo> _roomInviteInfos;
        /// <summary>
        /// Makes the recent-chat sync run at most once per instance.
        /// </summary>
        private bool _syncedRecentChat;
        public Chat()
        {
            _roomInfos = new Dictionary<uint, RoomInfo>();
            _friendChatInfos = new Dictionary<long, CircularArray<FriendChatInfo>>();
            ChattingTypeId = string.Empty;
            _syncedRecentChat = false;
        }
        #region 查询

        /// <summary>
        /// The stored version goes with the request; Dispatch keeps the stored notices unless the
        /// reply's version differs or is 0.
        /// </summary>
        public async Task<GetSystemNoticeP> GetSystemNoticeAsync()
        {
            return (GetSystemNoticeP) await Gate.SendAsync(new GetSystemNoticeQ{Version = (uint) SystemNoticeVersion}, true);
        }
        public async Task<SearchRoomP> SearchRoomAsync(int type, int number, int page)
        {
            return (SearchRoomP) await Gate.SendAsync(new SearchRoomQ {Type = (uint) type, Number = (uint) number, Page = (uint) page}, true);
        }
        public async Task<JoinRoomP> JoinRoomAsync(uint roomId)
        {
            // Pending invites for this room are dropped before the request is sent; a null invite
            // list is left alone.
            _roomInviteInfos?.RemoveAll(e => e.RoomId == roomId);
            return (JoinRoomP) await Gate.SendAsync(new JoinRoomQ {RoomId = roomId}, true);
        }
        /// <summary>
        /// async void, so callers can't await it or observe its failures. The add request is sent
        /// without waiting for a reply, then the NPC table is loaded if needed and the entry for
        /// npcId is replaced by a fresh conversation whose only step is question 1 with no answer
        /// yet.
        /// </summary>
        public async void AddNpcReq(int npcId)
        {
            Gate.Send(new AddChatNpcQ {NpcId = (uint) npcId});
            // If the table isn't loaded this sends GetNpcChatInfoQ; Dispatch fills the table only
            // once, so a later reply does not overwrite the entry written below.
            var npcChats = await GetNpcChatInfoAsync();
            npcChats[npcId] = new ChatNpcInfo
            {
                NpcId = (uint) npcId,
                Restring = 0,
                Choses = new List<NpcChatChose>
                {
                    new NpcChatChose
                    {
                        Time = (uint) TimerWheel.GetTimeStamp(),
                        QuestionId = 1,
                        Chose = NpcChatChoseType.None,
                    },
                }
            };
        }
        /// <summary>
        /// Asks the server to push the last NPC, friend and room messages. The flag is set before
        /// sending, so every later call returns at once, even if the replies never arrive.
        /// </summary>
        public void ReqSynchRecentContactChatReq()
        {
            if (_syncedRecentChat)
                return;
            _syncedRecentChat = true;
            Gate.Send(new ReqSyncNpcLastChatQ());
            Gate.Send(new ReqSyncRecentChatQ());
            Gate.Send(new ReqSyncRoomLastChatQ());
        }
        /// <summary>
        /// Sends GetChatInfoQ only while the room list is unloaded. The value returned is the field
        /// Dispatch fills from GetChatInfoP, so it is still null if that reply hasn't been handled
        /// when the await ends.
        /// </summary>
        public async Task<List<uint>> GetRoomsAsync()
        {
            if (_rooms == null)
            {
                await Gate.SendAsync(new GetChatInfoQ(), true);
            }
            return _rooms;
        }
        #endregion

        #region 消息
        
        /// <summary>
        /// The cached room is changed only when NoticeChgRoomStrOpP comes back through Dispatch.
        /// </summary>
        public void ChangeRoomStrOptionReq(uint roomId, RoomStrOption option, string value)
        {
            Gate.Send(new ChangeRoomStrOptionQ {RoomId = roomId, Option = option, Value = value});
            // 通知服节约 不需要本地改数据
        }
        /// <summary>
        /// The cached room is changed when NoticeChgRoomNumOpP comes back; for the Time option that
        /// change adds to LifeTime.
        /// </summary>
        public void ChangeRoomNumOptionReq(uint roomId, RoomNumOption option, uint value)
        {
            Gate.Send(new ChangeRoomNumOptionQ {RoomId = roomId, Option = option, Value = value});
            // 通知服节约 不需要本地改数据
        }
        public async Task<BuyTimeP> BuyTimeAsync(uint roomId)
        {
            return (BuyTimeP) await Gate.SendAsync(new BuyTimeQ {RoomId = roomId}, true);
        }
        public async Task<GetActivityRewardP> GetActivityRewardAsync(uint roomId, uint level)
        {
            return (GetActivityRewardP) await Gate.SendAsync(new GetActivityRewardQ {RoomId = roomId, Level = level}, true);
        }
        /// <summary>
        /// The cached details are removed at once. The id stays in the room list until
        /// NoticeExitRoomSuccP, which also deletes the stored last-chat row.
        /// </summary>
        public void ExitRoomReq(uint roomId)
        {
            Gate.Send(new ExitRoomQ {RoomId = roomId});
            _roomInfos.Remove(roomId);
        }
        public void InviteInRoomReq(long playerId, uint roomId)
        {
            Gate.Send(new InviteInRoomQ {PlayerId = (ulong)playerId, RoomId = roomId});
        }
        public async Task<List<RoomInviteInfo>> GetRoomInviteInfoAsync()
        {
            if (_roomInviteInfos == null)
            {
                await Gate.SendAsync(new GetRoomInviteInfoQ(), true);
            }
            return _roomInviteInfos;
        }
        /// <summary>
        /// Expects the invite list to be loaded and info to be one of its entries, as returned by
        /// GetRoomInviteInfoAsync.
        /// </summary>
        public void RefuseRoomInviteReq(RoomInviteInfo info)
        {
            Gate.Send(new RefuseRoomInviteQ {PlayerId = info.PlayerId, RoomId = info.RoomId});
            _roomInviteInfos.Remove(info);
        }
        /// <summary>
        /// Returns the cached room when present. Otherwise it sends GetRoomInfoQ with block passed
        /// through and reads the entry Dispatch stores from GetRoomInfoP. The indexer throws
        /// KeyNotFoundException if no reply for roomId has been stored by then.
        /// </summary>
        public async Task<RoomInfo> GetRoomInfoAsync(uint roomId, bool block = true)
        {
            if (_roomInfos.TryGetValue(roomId, out var roomInfo))
            {
                return roomInfo;
            }
            await Gate.SendAsync(new GetRoomInfoQ {RoomId = roomId}, block);
            return _roomInfos[roomId];
        }
        public void SendRoomMsgReq(uint roomId, string content)
        {
            Gate.Send(new SendRoomMsgQ {RoomId = roomId, Content = content});
            // 通知服节约 不需要本地改数据
        }
        /// <summary>
        /// The first call for a friend builds the history from recordMax and the server's records
        /// and caches it. Later calls return that same object, so a different recordMax has no
        /// effect once the history exists.
        /// </summary>
        public async Task<CircularArray<FriendChatInfo>> GetFriendChatInfoAsync(long playerId, int recordMax)
        {
            if (_friendChatInfos.TryGetValue(playerId, out var t))
            {
                return t;
            }
            var p = (GetFriendChatInfoP) await Gate.SendAsync(new GetFriendChatInfoQ{PlayerId = (ulong)playerId}, true);
            
            var msgInfos = new CircularArray<FriendChatInfo>(recordMax, p.Infos);
            _friendChatInfos[playerId] =  msgInfos;
            return msgInfos;
        }
        /// <summary>
        /// The message is added to the local history first, with the player as speaker, and only if
        /// that friend's history is already cached; the server request follows.
        /// </summary>
        public async Task<SendChatInfoP> SendChatInfoAsync(long playerId, string info)
        {
            ModifyFriendChatRecord(playerId, Player.Instance.PlayerId, info);
            return (SendChatInfoP) await Gate.SendAsync(new SendChatInfoQ {PlayerId = (ulong) playerId, Info = info}, true);
        }
        public void ExitChatReq()
        {
            Gate.Send(new ExitFriendChatQ());
        }
        /// <summary>
        /// Passes false as SendAsync's second argument, unlike most queries here. The local choice
        /// log is updated separately by ApplyChoseReq.
        /// </summary>
        public async Task<MakeChoseP> MakeChoseAsync(uint npcId, NpcChatChoseType chose)
        {
            return (MakeChoseP) await Gate.SendAsync(new MakeChoseQ {NpcId = npcId, Chose = chose}, false);
        }
        /// <summary>
        /// Requests from the server when nothing is cached or when the cached reply's Version
        /// equals version; otherwise the cached reply is returned. Example: cached Version 3 and
        /// version 3 sends a request, while version 4 returns the cache. A fresh reply is returned
        /// directly and Dispatch also stores it.
        /// </summary>
        public async Task<GetFriendCircleP> GetFriendCircleAsync(uint version)
        {
            if (_getFriendCircleP == null || _getFriendCircleP.Version == version)
            {
                return (GetFriendCircleP) await Gate.SendAsync(new GetFriendCircleQ {Version = version}, true);
            }
            return _getFriendCircleP;
        }
        /// <summary>
        /// The room list doubles as the loaded flag because GetChatInfoP sets the room list and the
        /// barrage count together.
        /// </summary>
        public async Task<int> GetBarrageCountAsync()
        {
            if (_rooms == null)
            {
                await Gate.SendAsync(new GetChatInfoQ(), true);
            }
            return _barrageCount;
        }
        public async Task<GetBarrageP> GetBarrageAsync(uint version)
        {
            return (GetBarrageP) await Gate.SendAsync(new GetBarrageQ {Version = version}, true);
        }
        public void LaunchBarrageReq(BarrageInfo info)
        {
            Gate.Send(new LaunchBarrageQ {Info = info});
        }
        /// <summary>
        /// The local count drops immediately, without waiting for the server.
        /// </summary>
        public void ConsumeBarrageReq()
        {
            _barrageCount--;
            Gate.Send(new ConsumeBarrageQ());
        }
        /// <summary>
        /// Records a choice locally: the open last step gets type as its answer, and a new
        /// unanswered step for question next is appended. Expects the NPC table to be loaded with
        /// an entry for npcId and a non-empty choice list; otherwise the lookup or Last() throws.
        /// Nothing is sent to the server here.
        /// </summary>
        public void ApplyChoseReq(uint npcId, uint next, NpcChatChoseType type)
        {
            var chats = _npcChats[(int)npcId];
            // 本地修改
            chats.Choses.Last().Chose = type;
            chats.Choses.Add(new NpcChatChose
            {
                Time = (uint) TimerWheel.GetTimeStamp(),
                QuestionId = next,
                Chose = NpcChatChoseType.None,
            });
        }
        /// <summary>
        /// friendId selects the conversation and sayerId the speaker. For the player's own messages
        /// these differ; for incoming ones both are the sender. Histories that haven't been fetched
        /// are left untouched.
        /// </summary>
        private void ModifyFriendChatRecord(long friendId, long sayerId, string info)
        {
            if (!_friendChatInfos.ContainsKey(friendId))
                return;
            var chatInfo = new FriendChatInfo {PlayerId = (ulong) sayerId, Info = info, Time = (uint) Gate.ServerTime};
            _friendChatInfos[friendId].Push(chatInfo);
        }
        /// <summary>
        /// Uncached rooms are ignored; the new entry is stamped with the current server time.
        /// </summary>
        public void ChangRoomChatInfo(uint roomId, long playerId, int head, string name, string content)
        {
            if (!_roomInfos.TryGetValue(roomId, out var cfg))
                return;
            cfg.Infos.Add(new RoomChatInfo
            {
                PlayerId = (ulong) playerId,
                Head = (uint) head,
                Name = name,
                Content = content,
                Time = (uint) Gate.ServerTime
            });
        }
        /// <summary>
        /// Applies a name or description change to a cached room; any other option value leaves the
        /// room unchanged.
        /// </summary>
        private void ChangRoomStrOption(RoomStrOption type, uint roomId, string info)
        {
            if (!_roomInfos.TryGetValue(roomId, out var cfg))
                return;
            switch (type)
            {
                case RoomStrOption.Name:
                    cfg.Name = info;
                    break;
                case RoomStrOption.Describe:
                    cfg.Describe = info;
                    break;
            }
        }
        /// <summary>
        /// Head, Type and Tags replace the stored value, but Time adds to LifeTime. Example:
        /// LifeTime 3600 and a Time value of 600 give 4200. Tags arrive as a bit mask, so a value
        /// of 5 sets bits 0 and 2.
        /// </summary>
        public void ChangRoomNumOption(RoomNumOption type, uint roomId, uint info)
        {
            if (!_roomInfos.TryGetValue(roomId, out var cfg))
                return;
            switch (type)
            {
                case RoomNumOption.Head:
                    cfg.Head = info;
                    break;
                case RoomNumOption.Type:
                    cfg.Type = info;
                    break;
                case RoomNumOption.Time:
                    cfg.LifeTime += info;
                    break;
                case RoomNumOption.Tags:
                    cfg.Tags = new BitVector32((int) info);
                    break;
            }
        }
        /// <summary>
        /// Requires the room list to be loaded; it is null before GetChatInfoP is handled.
        /// </summary>
        public void AddRoom(uint roomId)
        {
            _rooms.Add(roomId);
        }
        /// <summary>
        /// The lifted comparison yields false rather than null when invites were never loaded, so
        /// callers only ever get true or false.
        /// </summary>
        public bool? HasRoomInvite()
        {
            return _roomInviteInfos?.Count > 0;
        }
        /// <summary>
        /// Clears both the in-memory history and that friend's stored last-chat row.
        /// </summary>
        public void DeleteFriendChatRecord(long friendId)
        {
            _friendChatInfos?.Remove(friendId);
            DataBase.DeleteLastFriendChatInfos(friendId);
        }
        #endregion
        /// <summary>
        /// While this is set, Dispatch skips last-chat updates and notifications for messages of
        /// this conversation.
        /// </summary>
        public void ChattingWith(ChatType type, long id)
        {
            ChattingTypeId = LastChatInfo.MakeTypeId(type, id);
        }
        public void ExitChatting()
        {
            ChattingTypeId = string.Empty;
        }
        /// <summary>
        /// Routes each message by tag and casts unPackable to the matching reply type; tags without
        /// a case are ignored.
        /// </summary>
        public void Dispatch(ChatEnum tag, NetWorkMsg.IUnPackable unPackable)
        {
            switch (tag)
            {
                case ChatEnum.GetChatInfoP:
                {
                    var msg = (GetChatInfoP) unPackable;
                    _barrageCount = (int) msg.BarrageCount;
                    _rooms = msg.Rooms;
                    break;
                }
                case ChatEnum.GetRoomInviteInfoP:
                {
                    var msg = (GetRoomInviteInfoP) unPackable;
                    _roomInviteInfos = msg.InviteInfos;
                    break;
                }
                case ChatEnum.GetSystemNoticeP:
                {
                    var msg = (GetSystemNoticeP) unPackable;
                    // Example: with 5 stored, a reply of 5 is ignored, while a reply of 6 or of 0
                    // is applied. A version of 0 therefore always replaces the stored notices.
                    if (msg.Version == SystemNoticeVersion && msg.Version != 0)
                        return;
                    SystemNoticeVersion = (int) msg.Version;
                    SystemNoticeInfos = msg.Infos;
                    break;
                }
                case ChatEnum.GetRoomInfoP:
                {
                    var msg = (GetRoomInfoP) unPackable;
                    var roomId = msg.Info.RoomId;
                    _roomInfos[roomId] = msg.Info;
                    break;
                }
                case ChatEnum.GetFriendCircleP:
                {
                    var msg = (GetFriendCircleP)unPackable;
                    _getFriendCircleP = msg;
                    break;
                }
                case ChatEnum.NoticeChgRoomNumOpP:
                {
                    var msg = (NoticeChgRoomNumOpP)unPackable;
                    ChangRoomNumOption(msg.Option, msg.RoomId, msg.Value);
                    break;
                }
                case ChatEnum.NoticeChgRoomStrOpP:
                {
                    var msg = (NoticeChgRoomStrOpP)unPackable;
                    ChangRoomStrOption(msg.Option, msg.RoomId, msg.Value);
                    break;
                }
                case ChatEnum.GetNpcChatInfoP:
                {
                    // Only the first reply fills the table; later replies are dropped, so the
                    // entries AddNpcReq and ApplyChoseReq changed locally are kept.
                    if (_npcChats != null)
                        return;
                    _npcChats = new Dictionary<int, ChatNpcInfo>();
                    var p = (GetNpcChatInfoP) unPackable;
                    for (var i = 0; i < p.Infos.Count; ++i)
                    {
                        var npcId = (int) p.Infos[i].NpcId;
                        _npcChats[npcId] = p.Infos[i];
                    }
                    break;
                }
                case ChatEnum.NoticeRoomInviteP:
                {
                    // The unread mark is set even when the invite list isn't loaded; in that case
                    // the invite is not stored locally.
                    Player.Instance.Phone.SetUnReadMsgMask(Phone.UnReadMsgState.RoomReq);
                    if (_roomInviteInfos == null)
                        return;
                    var msg = (NoticeRoomInviteP)unPackable;
                    _roomInviteInfos.Add(msg.Info);
                    break;
                }
                case ChatEnum.NoticeRoomNotExistsP:
                {
                    var msg = (NoticeRoomNotExistsP)unPackable;
                    // Removes the room everywhere: pending invites, cached details, the room list
                    // and its stored last-chat row.
                    _roomInviteInfos?.RemoveAll(e => e.RoomId == msg.RoomId);
                    _roomInfos?.Remove(msg.RoomId);
                    _rooms?.Remove(msg.RoomId);
                    DataBase.DeleteLastRoomChatInfos((int)msg.RoomId);
                    break;
                }
                case ChatEnum.NoticeJoinRoomP:
                {
                    var msg = (NoticeJoinRoomP)unPackable;
                    // Member counts are tracked only for rooms whose details are cached.
                    if (_roomInfos == null || !_roomInfos.TryGetValue(msg.RoomId, out var info))
                        return;
                    info.MemberNum += 1;
                    break;
                }
                case ChatEnum.NoticeExitP:
                {
                    var msg = (NoticeExitP)unPackable;
                    if (_roomInfos == null || !_roomInfos.TryGetValue(msg.RoomId, out var roomInfo))
                        return;
                    roomInfo.MemberNum -= 1;
                    break;
                }
                case ChatEnum.NoticeRoomMsgP:
                {
                    var msg = (NoticeRoomMsgP)unPackable;
                    // Activity rises for every message of a cached room, including the room on
                    // screen.
                    if (_roomInfos != null && _roomInfos.TryGetValue(msg.RoomId, out var info))
                    {
                        info.TotalActivity += 1;
                    }
                    var typeId = LastChatInfo.MakeTypeId(ChatType.Room, msg.RoomId);
                    // Messages of the open room stop here, with no last-chat update and no notice.
                    if (ChattingTypeId == typeId)
                        return;
                    // Not awaited, so the notice below can fire before the last-chat row is
                    // written. The room's name and head come from its details, which are fetched
                    // if not cached.
                    UpdateLastRoomChatInfoAsync(msg.RoomId, typeId, msg.Info.Content, (int) msg.Info.Time);
                    Notifier.Dispatch(Notice.NewChatInfo);
                    Notifier.SetNotice(AppType.Chat, 1);
                    break;
                }
                case ChatEnum.NoticeExitRoomSuccP:
                {
                    var msg = (NoticeExitRoomSuccP)unPackable;
                    _roomInfos?.Remove(msg.RoomId);
                    _rooms?.Remove(msg.RoomId);
                    DataBase.DeleteLastRoomChatInfos((int)msg.RoomId);
                    break;
                }
                case ChatEnum.NoticeChatInfoP:
                {
                    var msg = (NoticeChatInfoP)unPackable;
                    var playerId = (long)msg.Info.PlayerId;
                    // The sender's cached history gets the message before the open-chat check.
                    ModifyFriendChatRecord(playerId, playerId, msg.Info.Info);
                    var typeId = LastChatInfo.MakeTypeId(ChatType.Friend, playerId);
                    if (ChattingTypeId == typeId)
                        return;
                    var lastChat = DataBase.GetLastChatInfo(Player.Instance.PlayerId, typeId);
                    // An older or same-time message doesn't replace the stored last chat: with a
                    // stored Time of 100, a message at 100 is skipped and one at 101 is kept.
                    if (lastChat != null && lastChat.Time >= msg.Info.Time)
                        return;
                    // Not awaited; it writes nothing when the sender isn't among the contacts.
                    UpdateLastFriendChatInfoAsync(typeId, msg);
                    Notifier.Dispatch(Notice.NewChatInfo);
                    Notifier.SetNotice(AppType.Chat, 1);
                    break;
                }
                case ChatEnum.NoticeSyncRoomLastChatP:
                {
                    var msg = (NoticeSyncRoomLastChatP) unPackable;
                    var typeId = LastChatInfo.MakeTypeId(ChatType.Room, msg.RoomId);
                    // Same order as live messages: the open conversation is skipped, then a stored
                    // last chat that is as new or newer wins.
                    if (ChattingTypeId == typeId)  
                        return;
                    var lastChat = DataBase.GetLastChatInfo(Player.Instance.PlayerId, typeId);
                    if (lastChat != null && lastChat.Time >= msg.Time)
                        return;
                    // The sync notice carries the room name and head itself, so no room lookup is
                    // needed. SetNotice gets 2 here, against 1 on the live-message paths.
                    UpdateLastRoomChatInfo(msg.Name, (int)msg.Head, typeId, msg.Content, (int) msg.Time);
                    Notifier.Dispatch(Notice.NewChatInfo);
                    Notifier.SetNotice(AppType.Chat, 2);
                    break;
                }
            }
        }
        /// <summary>
        /// Resets the daily barrage allowance locally without contacting the server.
        /// </summary>
        public void DayRefresh()
        {
            _barrageCount = 3;
        }

        /// <summary>
        /// Works like GetRoomsAsync: it sends a query only while the table is unloaded and returns
        /// the table Dispatch builds.
        /// </summary>
        public async Task<Dictionary<int, ChatNpcInfo>> GetNpcChatInfoAsync()
        {
            if (_npcChats == null)
            {
                await Gate.SendAsync(new GetNpcChatInfoQ(), true);
            }
            return _npcChats;
        }

        /// <summary>
        /// async void with no caller awaiting it. Contacts are read with false as the argument, and
        /// if the sender isn't a contact no row is written.
        /// </summary>
        private async void UpdateLastFriendChatInfoAsync(string typeId, NoticeChatInfoP msg)
        {
            var friendId = (long) msg.Info.PlayerId;
            if (!(await Player.Instance.Phone.GetContactInfosAsync(false)).TryGetValue(friendId, out var contact))
                return;
            DataBase.UpdateLastChatInfo(new LastChatInfo
            {
                Name = contact.Name,
                Head = contact.HeadIndex,
                TypeId = typeId,
                Content = msg.Info.Info,
                Time = msg.Info.Time
            });
        }
        private async void UpdateLastRoomChatInfoAsync(uint roomId, string typeId, string content, int time)
        {
            // false is passed as block; a cached room is used without any request.
            var roomInfo = await GetRoomInfoAsync(roomId, false);
            UpdateLastRoomChatInfo(roomInfo.Name, (int) roomInfo.Head, typeId, content, time);
        }
        /// <summary>
        /// Both the live room path and the sync path end here, storing the row under typeId.
        /// </summary>
        private void UpdateLastRoomChatInfo(
            string name, int head, string typeId, string content, int time)
        {
            DataBase.UpdateLastChatInfo(new LastChatInfo
            {
                Name = name,
                Head = head,
                TypeId = typeId,
                Content = content,
                Time = time
            });
        }
    }
}
