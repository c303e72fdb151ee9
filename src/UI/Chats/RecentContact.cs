/*
 * Lists the player's recent chats from the local database under Grid, rebuilding the list in a
 * coroutine only when the _dirty flag is set. The flag is set by the NewChatInfo notice, by
 * OnEnable, and by server NPC-sync messages, which first write the new last message to the
 * database. Refresh returns every pooled row and allocates one per stored record, so the list is
 * rebuilt rather than patched. Show asks the server to sync recent contacts and clears the chat
 * notices. The system-notice row is built once in Awake, outside the pool.
 */
namespace UI.Chats
{
    using Auxiliary.Algorithm;
    using Config;
    using Config.Manager;
    using Config.Script;
    using Config.Untils;
    using DataBases;
    using DataBases.Defines;
    using global::Logics;
    using Logics.Auxiliary;
    using Logics.Players;
    using NetMsg;
    using NetWorkMsg;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.EventSystems;

    public class RecentContact : Widgets.Widget, IMessageListener
    {
        public Transform Grid;
        /// <summary>
        /// Built once in Awake outside the pool; shown, with its red dot, when the phone has unread
        /// messages.
        /// </summary>
        private RecentContactItem _systemNoticeBnt;
        private RecentContactItem _talverexBnt;
        /// <summary>
        /// Row pool whose factory is CreatContactItem; disposed in OnDestroy.
        /// </summary>
        private FreeUsedList<RecentContactItem> _contactFList;

        private LazyScriptCfg<NpcCfgs> _npcCfg;

        /// <summary>
        /// Marks the list as stale; Refresh clears it, so several changes within one interval cause
        /// a single rebuild.
        /// </summary>
        private bool _dirty;
        /// <summary>
        /// Cached so the loop does not allocate a new wait on each pass; the interval comes from
        /// chat config.
        /// </summary>
        private WaitForSeconds _waitForSeconds;

        protected override void Awake()
        {
            base.Awake();

            _contactFList = new FreeUsedList<RecentContactItem>(CreatContactItem);
            _npcCfg = new LazyScriptCfg<NpcCfgs>();
            // Must follow the creation of _npcCfg, because CreateSpecialNpcInfo reads the NPC
            // config.
            _systemNoticeBnt = CreateSpecialNpcInfo((int)SpecialNpcIdEnum.SystemNotice);
            _systemNoticeBnt.gameObject.SetActive(false);
           _waitForSeconds =new WaitForSeconds(ChatManager.Instance.ChatCfg.Cont.RecentContactRefreshInterval);

            Notifier.Register(Notice.NewChatInfo,
            () =>
            {
                // Every notice raises the menu-bar flag, as a sync may have marked the list dirty
                // without raising it.
                _dirty = true;
                ChatManager.Instance.SetMenuBarNotice(Notice.NewChatInfo, true);
            });
        }

     

        protected override void OnEnable()
        {
            // Unread state is read again on each enable, so the system-notice row appears or hides
            // to match.
            bool has = Player.Instance.Phone.HasUnReadMessage;
            _systemNoticeBnt.gameObject.SetActive(has);
            _systemNoticeBnt.SetNotice(has);
            var chatManager = ChatManager.Instance;
            chatManager.SetPanelTitle(chatManager.StrCfgs.Cont.Chat);
            // Forces a rebuild on the loop's first pass, so the list matches the database each
            // time the panel is enabled.
            _dirty = true;
            StartCoroutine(RefreshLoop());
        }

        public override void Show()
        {
            base.Show();
            ChatManager.Instance.ShowTitleArea(true);
            // The server's replies do not refresh the list directly; they set _dirty, and the loop
            // rebuilds on its next pass.
            Player.Instance.Chat.ReqSynchRecentContactChatReq();
            ChatManager.Instance.SetMenuBarNotice(Notice.NewChatInfo, false);
            Notifier.ClrNotice(AppType.Chat, 1);
            Notifier.ClrNotice(AppType.Chat, 2);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Notifier.UnRegister(Notice.NewChatInfo);
            _contactFList.Dispose();
            _npcCfg.Dispose();
        }

        private void SystemNotificationShow()
        {
        }

        private RecentContactItem CreatContactItem()
        {
            return Instantiate(ChatManager.Instance.UIAsset.LoadAsset<GameObject>("RecentContactItem")).
                GetComponent<RecentContactItem>().Initialize();
        }

        /// <summary>
        /// Checks the flag once per interval, so a change can take up to one interval to show; with
        /// a 2 second interval, a change made just after a check appears about 2 seconds later.
        /// </summary>
        private IEnumerator RefreshLoop()
        {
            while (true)
            {
                if (_dirty)
                {
                    Refresh();
                }
                yield return _waitForSeconds;
            }
        }
        private void Refresh() 
        {
            _dirty = false;
            // Returns all rows to the pool first; the loop below then allocates one row for each
            // record.
            _contactFList.Recycle();
            int num = ChatManager.Instance.ChatCfg.Cont.LastChatNum;
            // Reads up to LastChatNum records for the current player; the list shows no more rows
            // than that.
            List<LastChatInfo> infos = DataBase.GetLastChatInfos(Player.Instance.PlayerId, num);
            for (int i = 0; i < infos.Count; i++)
            {
                LastChatInfo info = infos[i];
                var item = _contactFList.Alloc();
                // Passing false keeps the row's local layout values when it joins the grid.
                item.transform.SetParent(Grid, false);
                item.gameObject.SetActive(true);
                // The stored type id splits into the chat type and the id; the type picks the head
                // sprite and the panel that a click opens.
                var typeAndId = info.GetTypeId();
                var type = typeAndId.Item1;
                var id = typeAndId.Item2;
                item.Display(id, info.Head, info.Name, info.Content, info.Time, "", type, this);
            }
        }

        private RecentContactItem CreateSpecialNpcInfo(int id)
        {
            var item = CreatContactItem();
            item.transform.SetParent(Grid, false);
            item.gameObject.SetActive(true);
            var cfg = _npcCfg.Cont[id];
            // The empty message and zero time mean the row's message and time texts are left
            // unset.
            item.Display(id, cfg.Head, cfg.Name, "", 0, "", ChatType.Npc, this);
            return item;
        }

        private void OnNoticeSyncNpcLastChatMsg(NoticeSyncNpcLastChatP msg)
        {
            var npcId = (int)msg.NpcId;
            var typeId = LastChatInfo.MakeTypeId(ChatType.Npc, npcId);
            // Nothing is recorded while the player is chatting with this NPC.
            if (Player.Instance.Chat.ChattingTypeId == typeId) return;
            var chatManager = ChatManager.Instance;
            var npcCfg = chatManager.NpcCfg.Cont[npcId];
            // Content config is looked up first by NPC id, then by question id.
            var chatContentCfg = chatManager.ChatContentCfg.Cont[npcId][msg.QuestionId];
            var str = string.Empty;
            // None takes the last line of the question's info list, Left and Right take the chosen
            // option text, and any other value leaves the text empty.
            switch (msg.Chose)
            {
                case  NpcChatChoseType.None:
                    str = chatContentCfg.Infos.Last().Info;
                    break;
                case NpcChatChoseType.Left:
                    str = chatContentCfg.Left;
                    break;
                case NpcChatChoseType.Right:
                    str = chatContentCfg.Right;
                    break;
            }
         
            var info = new LastChatInfo
            {
                TypeId = typeId,
                Name = npcCfg.Name,
                Head = npcCfg.Head,
                Content = str,
                Time = msg.Time,
            };
            // Written to the database first; the flag below makes the loop read it back into the
            // list.
            DataBase.UpdateLastChatInfo(info);
            _dirty = true;
        }
       
        public MsgSetEnum MsgSetEnum { get { return MsgSetEnum.Chat; } }
        public void Dispatch(MsgSetEnum a, uint messageTag, IUnPackable iUnPackable)
        {
            // Only NoticeSyncNpcLastChatP is handled; other chat tags are ignored.
            switch ((ChatEnum)messageTag)
            {
                case ChatEnum.NoticeSyncNpcLastChatP:
                    {
                        OnNoticeSyncNpcLastChatMsg((NoticeSyncNpcLastChatP)iUnPackable);
                        break;
                    }
            }
        }
    }
}
