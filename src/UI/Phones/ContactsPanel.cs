/*
 * Shows the local player's number, name and head, then lists contacts fetched asynchronously. Each
 * contact gets one pooled row, keyed by player id so online-status notices can update the matching
 * row. Each enable refreshes the list. Each disable returns all rows, clears the map and bumps a
 * version counter, so a fetch that finishes after the panel was disabled adds no rows.
 */
using Auxiliary.Algorithm;
using Logics;
using Logics.Players;
using System.Collections.Generic;
using System.Threading.Tasks;
using UI.Widgets;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Phones
{
    public class ContactsPanel : Widget, IMessageListener
    {
        public Image HeadImg;
        public Text PhoneNumberText;
        public Text NameText;
        public Text ContactCount;
        public Transform ContactBoxGrid;

        [SerializeField] Text _noContactText;
        FreeUsedList<ContactsPanelItem> _free;
        Dictionary<long, ContactsPanelItem> _contactsItems;
        /// <summary>
        /// Incremented on each disable; Refresh compares it before and after its await.
        /// </summary>
        int _refreshVersion;

        protected override void Awake()
        {
            base.Awake();
            _free = new FreeUsedList<ContactsPanelItem>(CreatContactBox);
            _noContactText.text = PhoneManager.Instance.StrCfgs.Cont.NoContactTips;
            _contactsItems = new Dictionary<long, ContactsPanelItem>();
        }
        protected override async void OnEnable()
        {
            base.OnEnable();
            await Refresh();
        }
        protected override void OnDisable()
        {
            base.OnDisable();

            _refreshVersion++;
            _free.Recycle();
            _contactsItems.Clear();
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            _free.Dispose();
        }

        async Task Refresh()
        {
            var player = Player.Instance;

            PhoneNumberText.text = player.PlayerId.ToString();
            NameText.text = player.Name;

            var sprite = PhoneManager.Instance.GetHeadSprite(player.Head);
            HeadImg.sprite = sprite;

            var version = _refreshVersion;
            var contacts = await player.Phone.GetContactInfosAsync(true);
            // Example: enable captures version 3, and the panel is disabled (version 4) before the
            // contacts arrive, so this returns without adding rows.
            if (version != _refreshVersion) return;
            _noContactText.gameObject.SetActive(contacts.Count == 0);
            foreach (var item in contacts.Values)
            {
                var contactItem = _free.Alloc();
                contactItem.transform.SetParent(ContactBoxGrid, false);
                contactItem.Display(item);
                contactItem.gameObject.SetActive(true);

                // Dictionary.Add throws on a repeated id, so the map must start empty on each
                // refresh; OnDisable clears it.
                _contactsItems.Add(item.PlayerId, contactItem);
            }
            // Shows the count over a fixed 20, e.g. "5/20".
            ContactCount.text = string.Format("{0}/20", contacts.Count);
        }
        ContactsPanelItem CreatContactBox()
        {
            var go = GameObject.Instantiate(PhoneManager.Instance.Asset.LoadAsset<GameObject>("ContactsPanelItem"));
            return go.GetComponent<ContactsPanelItem>();
        }
        void OnFriendOnlineMsg(NetMsg.NoticeFriendOnlineP msg)
        {
            // Notices for players without a row are ignored.
            if (_contactsItems.TryGetValue((long)msg.FriendId, out var item))
                item.RefreshOnlineStatus(msg.Online);
        }

        #region IMessageListener
        public NetMsg.MsgSetEnum MsgSetEnum
        {
            get
            {
                return NetMsg.MsgSetEnum.Phone;
            }
        }
        public void Dispatch(NetMsg.MsgSetEnum a,
            uint messageTag, NetWorkMsg.IUnPackable iUnPackable)
        {
            var tag = (NetMsg.PhoneEnum)messageTag;
            switch (tag)
            {
                case NetMsg.PhoneEnum.NoticeFriendOnlineP:
                    OnFriendOnlineMsg((NetMsg.NoticeFriendOnlineP)iUnPackable);
                    break;
            }
        }
        #endregion
    }
}
