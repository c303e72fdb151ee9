/*
 * Shows the friend circle feed. Each time it is enabled, it asks the server for the feed with the
 * stored version, keeps the version returned, and rebuilds the list from pooled items under the
 * first child. The reminder is then moved after the items. Disabling recycles every item.
 */
using Auxiliary.Algorithm;
using Config.Script;
using NetMsg;
using UI.Widgets;
using UnityEngine;

namespace UI.Chats
{
    public class FriendsCircle : Widget
    {
        public Transform ReminderTransform;

        private Transform _parent;

        /// <summary>
        /// Starts at 0 in Awake and is replaced by the version in each reply, which the next
        /// request sends back.
        /// </summary>
        private uint _version;

        private FreeUsedList<FriendsCircleItem> _freeList;

        private StringCfg _strCfg => ChatManager.Instance.StrCfgs.Cont;

        protected override void Awake()
        {
            base.Awake();
            _version = 0;
            // Feed items are parented under the first child of this object.
            _parent = transform.GetChild(0).GetComponent<Transform>();
            _freeList = new FreeUsedList<FriendsCircleItem>(CreatFriendsCircleItem);
        }

        public override void Show()
        {
            base.Show();

            ChatManager.Instance.SetPanelTitle(_strCfg.Moment);
        }

        protected override async void OnEnable()
        {
            base.OnEnable();
            await RefreshAsync();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            _freeList.Recycle();
        }

        private FriendsCircleItem CreatFriendsCircleItem()
        {
            var friendsCircleItem = Instantiate(
                ChatManager.Instance.UIAsset.LoadAsset<GameObject>("FriendsCircleItem")).
                transform.GetComponent<FriendsCircleItem>();
            friendsCircleItem.Initialize();
            return friendsCircleItem;
        }

        private async System.Threading.Tasks.Task RefreshAsync()
        {
            var retMsg = await Logics.Players.Player.Instance.Chat.GetFriendCircleAsync(_version);
            _version = retMsg.Version;
            _freeList.Recycle();
            for (int i = 0; i < retMsg.Infos.Count; i++)
            {
                var friendsCircleItem = _freeList.Alloc();
                friendsCircleItem.transform.SetParent(_parent, false);
                // A reused item was hidden by Recycle.
                friendsCircleItem.gameObject.SetActive(true);
                FriendCircleInfo info = retMsg.Infos[i];

                friendsCircleItem.Display(info);
            }

            // Keeps the reminder after all the feed items among its siblings.
            ReminderTransform.SetAsLastSibling();
        }
    }
}
