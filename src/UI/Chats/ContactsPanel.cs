/*
 * Builds the chat contacts list. When enabled it fetches the player's contacts and then the chat
 * NPCs, takes one pooled ContactsItem per entry, parents it under the scroll content and then
 * scrolls to the top. Both fetches share the pool in _free, which is emptied on disable.
 * _refreshVersion is bumped on disable so that a fetch still waiting on the server when the panel
 * closes adds nothing. The header buttons open the friend and group search frames, and the title
 * and contact count go to ChatManager.
 */
using Auxiliary.Algorithm;
using Config.Script;
using Config.Untils;
using DataBases.Defines;
using Logics.Gates;
using Logics.Players;
using NetMsg;
using System.Threading.Tasks;
using UI.Chats;
using UI.Dialog;
using UI.Widgets;
using UI.Widgets.Radio.Radios;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Chats
{
    public class ContactsPanel : RadioGroup
    {
        private FreeUsedList<ContactsItem> _free;
        /// <summary>
        /// Generation counter. Each fetch captures it before awaiting and returns early if it
        /// changed, which happens on every OnDisable.
        /// </summary>
        private int _refreshVersion;

        private LazyScriptCfg<NpcCfgs> _npcCfg;

        //UI
        public FindFriend FindFriend;

        public FindGroup FindGroup;

        public ScrollRect Scroll;

        public Button FindFriendBt;

        public Button FindGroupBt;

        protected override void Awake()
        {
            base.Awake();

            // The pool is given CreateContactsItem as its factory for new items.
            _free = new FreeUsedList<ContactsItem>(CreateContactsItem);
            _npcCfg = new LazyScriptCfg<NpcCfgs>();

            FindFriendBt.onClick.AddListener(FindFriend.Show);
            FindGroupBt.onClick.AddListener(FindGroup.Show);
        }

        public override void Show()
        {
            base.Show();

            var chatManager = ChatManager.Instance;
            chatManager.SetPanelTitle(chatManager.StrCfgs.Cont.MailList);
        }

        protected override async void OnEnable()
        {
            base.OnEnable();
            await Refresh();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            ChatManager.Instance.DisplayNumberText(string.Empty, false);
            // Invalidates any refresh still waiting on the server, so it cannot add items to a
            // hidden panel.
            _refreshVersion++;
            _free.Recycle();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _free.Dispose();
            _npcCfg.Dispose();
        }

        /// <summary>
        /// Contacts are allocated before NPCs. The frame wait lets the layout take in the new items
        /// before the position is set; in a vertical ScrollRect 1 is the top.
        /// </summary>
        private async Task Refresh()
        {
            await RefreshContacts();
            await RefreshNpc();
            await ATools.WaitFrame();
            Scroll.verticalNormalizedPosition = 1f;
        }

        /// <summary>
        /// Recycles the current items first, so the refresh does not add a second copy of every
        /// entry.
        /// </summary>
        public async Task ClearRefresh()
        {
            _free.Recycle();
            await Refresh();
        }

        private async Task RefreshNpc()
        {
            var version = _refreshVersion;
            var npcMsg = await Player.Instance.Chat.GetNpcChatInfoAsync();
            if (version != _refreshVersion) return;
            foreach (var values in npcMsg.Values)
            {
                // NpcId is used directly as the config index, and NPCs whose config type is not
                // Chat get no item.
                var npcConfig = _npcCfg.Cont[(int)values.NpcId];
                if (npcConfig.Type != NpcType.Chat)
                {
                    continue;
                }
                var contactsItem = _free.Alloc();
                contactsItem.DisPlay(ContactsItem.ContactsItemType.Npc,
                    values.NpcId, npcConfig.Head, npcConfig.Name);

                contactsItem.transform.SetParent(Scroll.content, false);
                contactsItem.gameObject.SetActive(true);
            }
        }

        private async Task RefreshContacts()
        {
            var strcfgs = ChatManager.Instance.StrCfgs;
            var chatcfg = ChatManager.Instance.ChatCfg;
            var chatlevel = ChatManager.Instance.AppLevel;

            var version = _refreshVersion;
            var contactsInfo = await Player.Instance.Phone.GetContactInfosAsync(true);
            if (version != _refreshVersion) return;
            // Argument 0 is the number of contacts and argument 1 is the limit for the current app
            // level, for example 12 contacts at a level whose LevelContactsNum entry is 20.
            var contannum = string.Format(strcfgs.Cont.ContactNum, contactsInfo.Count, chatcfg.Cont.LevelContactsNum[chatlevel]);
            ChatManager.Instance.DisplayNumberText(contannum, true);

            foreach (var info in contactsInfo.Values)
            {
                var contactsItem = _free.Alloc();
                contactsItem.DisPlay(ContactsItem.ContactsItemType.Friend,
                    info.PlayerId, info.HeadIndex, info.Name);

                contactsItem.transform.SetParent(Scroll.content, false);
                contactsItem.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Factory for the pool: instantiates the ContactsItem prefab from the chat UI asset and
        /// hands the new item a reference to the pool.
        /// </summary>
        private ContactsItem CreateContactsItem()
        {
            var contactsItem = Instantiate(
                ChatManager.Instance.UIAsset.LoadAsset<GameObject>("ContactsItem")).
                transform.GetComponent<ContactsItem>();

            contactsItem.Initialize(_free);
            return contactsItem;
        }
    }
}
