/*
 * Lists the player's contacts so one can be invited into a room. Display stores the room id, shows
 * the frame and refreshes. Refresh recycles the previous items, awaits the contact list and
 * allocates one InviteFriendItem per contact from a pool created in Awake. The pool is disposed
 * when the frame is destroyed.
 */
using Auxiliary.Algorithm;
using Auxiliary.Attribute;
using UI.Widgets;
using Logics.Players;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Chats
{
    /// <summary>
    /// 邀请好友进入群聊
    /// 点击好友进行邀请
    /// </summary>
    public class InviteFriends : Frame
    {
        [SerializeField, FieldName("锚点")] private Transform _itemAnchorParent;        //伸缩布局父物体显示自己的所有好友
        [SerializeField,FieldName("没有好友提示")] private Text _noFriendTip;          

        private uint _roomId;
        private FreeUsedList<InviteFriendItem> _freeUsedList;

        protected override void Awake()
        {
            base.Awake();   //调用Frame的awake方法
            _noFriendTip.text = ChatManager.Instance.StrCfgs.Cont.NoContactTips;
            _freeUsedList = new FreeUsedList<InviteFriendItem>(CreatInviteFriendItem);
        }

        public override void Show()
        {
            base.Show();
            var info = ChatManager.Instance;
            info.SetPanelTitle(info.StrCfgs.Cont.InviteFriend);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _freeUsedList.Dispose();    //销毁列表物体
        }

        public void Display(uint roomId)
        {
            _roomId = roomId;
            Show();
            Refresh();
        }

        /// <summary>
        /// 更新UI
        /// </summary>
        private async void Refresh()
        {
            // Old items go back to the pool before the contacts are awaited.
            _freeUsedList.Recycle();
            var contacts = await Player.Instance.Phone.GetContactInfosAsync(true);     //获取自己的所有联系人
            _noFriendTip.gameObject.SetActive(contacts.Count == 0);                //contacts数量为0的时候显示没有好友提示
            foreach (var contact in contacts)
            {
                var friend = _freeUsedList.Alloc();
                // Each contact entry is a key/value pair, and only its value is passed on with the
                // stored room id.
                friend.Display(_roomId, contact.Value);
                // A recycled item is detached from any parent, so each one is placed under the
                // anchor again without keeping world position.
                friend.transform.SetParent(_itemAnchorParent, false);
            }
        }
        /// <summary>
        /// 创建实例化物体 把邀请好友的UI从预制件状态加载到初始状态 返回脚本句柄
        /// </summary>
        private InviteFriendItem CreatInviteFriendItem()
        {
            return  Object.Instantiate<GameObject>(ChatManager.Instance.UIAsset.LoadAsset<GameObject>(nameof(InviteFriendItem))).GetComponent<InviteFriendItem>().Initialize();
        }
    }
}
