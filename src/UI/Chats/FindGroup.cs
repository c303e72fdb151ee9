/*
 * Browses chat rooms by type, one page at a time, and joins one after confirmation. Choosing a tab
 * sets Type, which resets to page 0 and starts a search, and dragging to the bottom of the list
 * asks for the next page. Each search replaces the shown rows with pooled GroupListItems and shows
 * the hint when the page comes back short. Joining checks the player's room count against the
 * level limit, then calls the server and opens the room chat on success; failures show a short
 * caution message.
 */
using Auxiliary.Algorithm;
using Config.Script;
using DataBases.Defines;
using Logics.Gates;
using Logics.Players;
using NetMsg;
using UI.Common;
using UI.Dialog;
using UI.Widgets;
using UI.Widgets.Radio.Tab;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Config.Untils;
using RadioGroup = UI.Widgets.Radio.Radios.RadioGroup;

namespace UI.Chats
{
    public class FindGroup : Frame
    {
        public ScrollRect Scroll;

        public Transform Parent;

        public Transform Hint;

        public TabBar MenuTabBar;

        /// <summary>
        /// Rooms requested per page. A reply with fewer rooms than this shows the no-data hint.
        /// </summary>
        private const int _pageCapacity = 7;

        private const float _messageShowTime = 1.5f;

        /// <summary>
        /// Static because the static JoinRoomFailMessage uses it too.
        /// </summary>
        private static Vector2 _messageBackground = new Vector2(700, 360);

        private Vector2 _messageButton = new Vector2(160, 80);

        private int _page;

        private RoomType _type;

        [HideInInspector]
        public RoomSearchInfo SearchInfo;

        private FreeUsedList<GroupListItem> _freeList;

        private StringCfg _strCfg => ChatManager.Instance.StrCfgs.Cont;

        /// <summary>
        /// Setting a new type restarts at page 0, empties the list and searches; setting the same
        /// type again does nothing.
        /// </summary>
        private RoomType Type
        {
            get { return _type; }
            set
            {
                if (_type == value) return;
                _type = value;
                _page = 0;
                _freeList.Recycle();
                SearchRoomAsync();
            }
        }

        protected override void Awake()
        {
            base.Awake();
            _freeList = new FreeUsedList<GroupListItem>(CreatGroup);
            MenuTabBar.OnSelected = item =>
            {
                var siblingIndex = item.transform.GetSiblingIndex();
                // Tabs map to room types by position: the first tab (index 0) gives RoomType value
                // 1, the second gives value 2.
                Type = (RoomType)(siblingIndex + 1);
            };
            // Assigned to the field rather than the property, so no search runs here.
            _type = RoomType.Invalid;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            MenuTabBar.RefreshDefault();
        }

        public override void Show()
        {
            base.Show();

            ChatManager.Instance.SetPanelTitle(_strCfg.FindGroup);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _freeList.Dispose();
        }

        private GroupListItem CreatGroup()
        {
            var asset = ChatManager.Instance.UIAsset;           
            var go= GameObject.Instantiate(asset.LoadAsset<GameObject>("GroupListItem")).GetComponent<GroupListItem>().Initialize(this);

            return go;
        }

        /// <summary>
        /// Waits for the pressed button and joins the room held in SearchInfo at that moment,
        /// unless Cancel was chosen.
        /// </summary>
        public async void AddGroupMessageBox(string content)
        {
            var messagebox = MessageBox.Instance;
            messagebox.SetText(content, _messageBackground.x);
            messagebox.SetTextColor(Color.black);

            if (messagebox.Tag != "AddGroup")
            {
                var chatManager = ChatManager.Instance;
                var chatUiasset = chatManager.UIAsset;
                messagebox.SetStyle(MessageBoxStyle.Text | MessageBoxStyle.Ok | MessageBoxStyle.Cancel);

                var messageboxSp = chatUiasset.LoadAsset<Sprite>("c_button_30");
                var okbtSp = chatUiasset.LoadAsset<Sprite>("c_button_10_02");
                messagebox.SetBackground(messageboxSp, _messageBackground);
                messagebox.SetButton(okbtSp, _messageButton, Color.grey, _strCfg.Ok, _strCfg.Cancel);
                messagebox.Tag = "AddGroup";
            }

            var btEnum = await messagebox.Show(0f);

            if (MessageBoxButton.Cancel == btEnum) return;
            JoinRoomAsync(SearchInfo.RoomId);
        }

        public static async void JoinRoomAsync(uint roomId)
        {
            Logics.Players.Player player = Logics.Players.Player.Instance;
            ChatManager manager = ChatManager.Instance;
            var roomIds = await player.Chat.GetRoomsAsync();

            // The joined room count is checked against the limit for the current app level. For
            // example, with a limit of 5 and 5 rooms already joined, the full message is shown and
            // no join request is sent.
            var g = manager.ChatCfg.Cont.LevelGroupsNum[manager.AppLevel];
            if (roomIds.Count >= g)
            {
                JoinRoomFailMessage(manager.StrCfgs.Cont.JRFull);
                return;
            }

            var result = await player.Chat.JoinRoomAsync(roomId);
            switch (result.Result)
            {
                case JoinRoomResult.Success:
                    // On success the room info is fetched before the room is added and its chat
                    // panel opened.
                    var roomInfo = await player.Chat.GetRoomInfoAsync(roomId, true);
                    player.Chat.AddRoom(roomInfo.RoomId);
                    manager.RoomChatPanel.Display(roomId);
                    break;
                case JoinRoomResult.Again:
                    JoinRoomFailMessage(manager.StrCfgs.Cont.AddAgain);
                    break;
                case JoinRoomResult.Full:
                    JoinRoomFailMessage(manager.StrCfgs.Cont.Full);
                    break;
                case JoinRoomResult.Invalid:
                    JoinRoomFailMessage(manager.StrCfgs.Cont.JRInvalid);
                    break;
            }
        }

        private static void JoinRoomFailMessage(string des)
        {
            var messagebox = MessageBox.Instance;
            messagebox.SetText(des, _messageBackground.x);

            if (messagebox.Tag != "FindGroup")
            {
                var chatManager = ChatManager.Instance;
                var chatUiasset = chatManager.UIAsset;
                messagebox.SetStyle(MessageBoxStyle.Picture | MessageBoxStyle.Text);

                var messageboxSp = chatUiasset.LoadAsset<Sprite>("c_button_30");
                var picSp = chatUiasset.LoadAsset<Sprite>("caution");

                messagebox.SetBackground(messageboxSp, _messageBackground);
                messagebox.SetPicture(picSp, picSp.rect.size);
                messagebox.SetTextColor(Color.black);
                messagebox.Tag = "FindGroup";
            }

            // Passes _messageShowTime (1.5), where the confirm box passes 0.
            messagebox.Show(_messageShowTime);
        }

        //没有数据显示的提示
        private void ShowNoDataMsg(bool show)
        {
            // Moving the hint to the end keeps it after the room rows among its siblings.
            Hint.SetAsLastSibling();
            Hint.gameObject.SetActive(show);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // Only a drag ending at the bottom loads another page; in a vertical ScrollRect 0 is
            // the bottom.
            if (Scroll.verticalNormalizedPosition > 0) return;
            // The next page replaces the current rows rather than appending to them, because
            // SearchRoomAsync recycles the list first.
            _page += 1;
            SearchRoomAsync();
        }

        private async void SearchRoomAsync()
        {
            var searchRoomData = await Player.Instance.Chat.SearchRoomAsync((int)Type,
                _pageCapacity, _page);
            var rooms = searchRoomData.Rooms;
            _freeList.Recycle();

            if (rooms.Count != 0)
            {
                for (int i = 0; i < rooms.Count; i++)
                {
                    var searchInfo = rooms[i];
                    var groupListItem = _freeList.Alloc();

                    groupListItem.transform.SetParent(Parent, false);
                    groupListItem.gameObject.SetActive(true);
                    groupListItem.DisPlay(searchInfo);
                }

                // Waits a frame so the layout includes the new rows, then scrolls to the bottom.
                await ATools.WaitFrame();
                Scroll.verticalNormalizedPosition = 0;
            }
            // For example, 7 rooms hide the hint, while 3 rooms or none show it.
            ShowNoDataMsg(rooms.Count < _pageCapacity);
        }
    }
}
