/*
 * Shows and edits the settings of one chat group: name, description, type, head image and tags,
 * plus its remaining lifetime with a buy-time button and a friend-invite button. Display stores
 * the room id and shows the panel; OnEnable then fetches the room info, copies the editable fields
 * into a private Cache and fills the controls from it. Every edit, head pick or tag toggle writes
 * only into that Cache. On disable, AsyncModify fetches the room again and sends one change
 * request for each field that differs. The head and tag pick panels build their items on first
 * open, and tag i of the configured Tags list is bit 1 << i.
 */
using Auxiliary.Algorithm;
using Config.Manager;
using Config.Script;
using Logics.Gates;
using Logics.Players;
using NetMsg;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using UI.Common;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UI.Widgets;
using Extensions;
using Config.Untils;
using Auxiliary.Attribute;
using DG.Tweening;

namespace UI.Chats {

    /// <summary>
    /// 主界面设置面板
    /// </summary>
    public class MainSetting : Frame {

        /// <summary>
        /// Invoking it builds the tag pick items on the first call only, then opens the tag panel
        /// with each item's selection refreshed from the Cache.
        /// </summary>
        public UnityEvent ShowLabelSelectPanel { get; private set; }

        /// <summary>
        /// Working copy of the editable room fields; filled in OnEnable, changed by the edit
        /// callbacks, compared with the server copy in AsyncModify.
        /// </summary>
        private Cache _cache;

        /// <summary>
        /// 讨论组Id
        /// </summary>
        private uint _roomId;

        #region 杂项

        [SerializeField, Header("杂项")] [FieldName("群名称")] private InputField _roomNameInput;

        [SerializeField] [FieldName("群宣言")] private InputField _changDescribeInput;

        [SerializeField] [FieldName("群类型下拉菜单")] private Dropdown _roomTypeDropdown;

        [SerializeField] [FieldName("遮盖背景")] private GameObject _clickMaskObj;

        #endregion

        #region 标签相关

        [SerializeField, Header("标签相关")] [FieldName("标签面板")] private GameObject _labelListPanel;

        [SerializeField] [FieldName("标签锚点")]  private Transform _roomLabelAnchorParent;


        #endregion

        #region 头像相关

        [SerializeField, Header("头像相关")] [FieldName("头像更换图标")] private GameObject _changeHeadImg;

        [SerializeField] [FieldName("头像选择面板")] private GameObject _headListPanel;

        [SerializeField] [FieldName("头像选择面板打开按钮")] private Button _headListOpenButton;

        [SerializeField] [FieldName("头像选择面板关闭按钮")] private Button _closeHeadBtn; // 头像选择面板关闭按钮

        [SerializeField] [FieldName("标签选择面板关闭按钮")] private Button _closeLabelBtn; // 标签选择面板关闭按钮

        #endregion

        #region  时间相关

        [SerializeField, Header("时间相关")] [FieldName("倒计时")] private Text _roomTimer;

        [SerializeField] [FieldName("金钱图标")] private Image _diamondImg;

        [SerializeField] [FieldName("加时花费")] private Text _diamondTxt;

        [SerializeField] [FieldName("加时按钮")] private Button _addTimeButton;

        private LazyScriptCfg<MoneyCfg> _moneyCfg;

        #endregion

        #region 好友邀请相关

        [SerializeField, Header("好友邀请相关")] [FieldName("邀请按钮")] private Button _inviteButton;

        [SerializeField] [FieldName("邀请面板")] private InviteFriends _inviteFriendsPanel;

        #endregion

        #region 空间对象池,预制件

        private FreeUsedList<GroupHeadItem> _groupHeadItemCaches; //头像的对象池

        private FreeUsedList<GroupLabelItem> _groupLabelItemCaches; //标签的对象池

        /// <summary>
        /// Tag pick items, one per configured tag in tag order, so the list index equals the bit
        /// index used by ShowLabelListPanel.
        /// </summary>
        private List<GroupLabelItem> _labelListPanelItems = new List<GroupLabelItem>(); // 标签面板item集合

        #endregion

        #region  特殊变量
        //提示显示时长
        const float _timer = 3f;
        //房间信息
        private RoomInfo _roomInfo;
        //提示背景
        private Vector2 _messageBackground = new Vector2(700f, 360f);
        #endregion

        protected override void Awake()
        {
            base.Awake();
            // Pool factories: each new pooled item is instantiated from the UI bundle and given
            // this panel.
            _groupHeadItemCaches = new FreeUsedList<GroupHeadItem>(CreatGroupHeadItem);
            _groupLabelItemCaches = new FreeUsedList<GroupLabelItem>(CreatLabelItem);
            _moneyCfg = new LazyScriptCfg<MoneyCfg>();
            _cache = new Cache();
            _headListOpenButton.onClick.AddListener(() => { ShowHeadList(true); });
            // Second listener on the same button: InitializeHeadPanel removes itself on its first
            // run, so head items are built once while later clicks only show the list.
            _headListOpenButton.onClick.AddListener(InitializeHeadPanel);
            _closeHeadBtn.onClick.AddListener(() => { ShowHeadList(false); });
            _closeLabelBtn.onClick.AddListener(() => { CloseLabelPanel(); });
            ShowLabelSelectPanel = new UnityEvent();
            // Listener order matters: InitLabelListPanel creates and records the items before
            // ShowLabelListPanel(true) refreshes their selection from the Cache.
            ShowLabelSelectPanel.AddListener(InitLabelListPanel);
            ShowLabelSelectPanel.AddListener(() => { ShowLabelListPanel(true); });
            _changDescribeInput.onEndEdit.AddListener(OnEditDescribeEnd);
            _roomNameInput.onEndEdit.AddListener(OnEditNameEnd);
            _roomTypeDropdown.onValueChanged.AddListener(OnRoomTypeChange);
            // Price icon and text are set once here from config, not on each showing.
            _diamondImg.sprite = _moneyCfg.Cont.Diamond;
            _diamondTxt.text = $"{ChatManager.Instance.ChatCfg.Cont.BuyTimePrice}";
            _addTimeButton.onClick.AddListener(BuyTimeAsync);
            _inviteButton.onClick.AddListener(()=> { _inviteFriendsPanel.Display(_roomId); });
        }

        public override void Show()
        {
            base.Show();
            ChatManager.Instance.SetPanelTitle(ChatManager.Instance.StrCfgs.Cont.GroupSeting);
        }

        protected override async void OnEnable()
        {
            base.OnEnable();
            ChatManager manager = ChatManager.Instance;
            // OnEnable is async void, so the controls are filled only after the room info arrives;
            // Refresh runs before the controls are set because their change callbacks write into
            // the Cache.
            _roomInfo = await Player.Instance.Chat.GetRoomInfoAsync(_roomId, true);
            _cache.Refresh(_roomInfo);
            _headListOpenButton.image.sprite = manager.GetGroupHeadSprite((int)_cache.Head);
            _roomNameInput.text = _roomInfo.Name;
            _changDescribeInput.text = _cache.Describe;
            // Dropdown index is type minus one: type 1 is option 0, type 2 is option 1;
            // OnRoomTypeChange adds the one back.
            _roomTypeDropdown.value = (int)_cache.Type - 1;
            RefreshLabelList();
            // Each enable starts a new countdown coroutine.
            StartLifeTimer();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Panels are closed before saving; closing an open tag panel also rebuilds the tag
            // list from the Cache.
            ShowHeadList(false);
            CloseLabelPanel();
            // Not awaited: the change requests go out after the fresh room info arrives, while the
            // panel is already disabled.
            AsyncModify();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _groupHeadItemCaches.Dispose();
            _groupLabelItemCaches.Dispose();
            _labelListPanelItems.Clear();
            _moneyCfg.Dispose();
        }

        /// <summary> 
        /// 初始化头像选择面板
        /// </summary>
        private void InitializeHeadPanel()
        {
            _headListOpenButton.onClick.RemoveListener(InitializeHeadPanel);
            GroupHeadCfgs heads = ChatManager.Instance.GroupHeadConfig.Cont;
            Transform useAnchor = _headListPanel.transform.GetChild(0);
            // Head ids start at 1, so a config length of N gives items 1 to N, all placed under
            // the head panel's first child.
            for (int i = 1; i <= heads.Length; i++)
            {
                GroupHeadItem item = _groupHeadItemCaches.Alloc();
                item.transform.SetParent(useAnchor, false);
                item.Display(i);
            }
        }

        /// <summary>
        /// 头像item被点击回调
        /// </summary>
        /// <param name="headId"></param>
        /// <param name="head"></param>
        public void OnHeadClick(int headId, Sprite head)
        {
            // Only the Cache and the button image change here; the server is sent the new head in
            // AsyncModify.
            _headListOpenButton.GetComponent<Image>().sprite = head;
            _cache.Head = (uint)headId;
            ShowHeadList(false);
        }

        /// <summary>
        /// 展示与隐藏头像面板
        /// </summary>
        /// <param name="isActive"></param>
        private void ShowHeadList(bool isActive)
        {
            // The click mask and head close button are shown and hidden together with the head
            // list.
            _clickMaskObj.SetActive(isActive);
            _closeHeadBtn.gameObject.SetActive(isActive);
            _headListPanel.SetActive(isActive);
            _changeHeadImg.gameObject.SetActive(isActive);
        }

        /// <summary>
        /// 刷新标签展示列表
        /// </summary>
        private void RefreshLabelList()
        {
            // All displayed tag items go back to the pool before the list is rebuilt from the
            // Cache.
            _groupLabelItemCaches.Recycle();
            string[] labels = ChatManager.Instance.ChatCfg.Cont.Tags;
            BitVector32 tags = _cache.Tags;
            // No bits set means no tags: one placeholder item with empty text in the NoDate state
            // is shown instead.
            if (tags.Data == 0)
            {
                Alloc().Refresh("", GroupLabelItem.StateType.NoDate);
                return;
            }
            for (int i = 0; i < labels.Length; i++)
            {
                // Tag i is bit i; e.g. Data 5, binary 101, shows tags 0 and 2.
                int flag = 1 << i;
                if (tags[flag])
                {
                    Alloc().Refresh(labels[i], GroupLabelItem.StateType.Clickable);
                }
            }
        }

        /// <summary>
        /// 隐藏或展示标签列表
        /// </summary>
        private void ShowLabelListPanel(bool show)
        {
            _clickMaskObj.SetActive(show);
            _closeLabelBtn.gameObject.SetActive(show);
            _labelListPanel.SetActive(show);
            // When hiding, item states are left as they are; they are refreshed from the Cache on
            // each opening.
            if (!show)
            {
                return;
            }
            BitVector32 tag = _cache.Tags;
            for (int i = 0; i < _labelListPanelItems.Count; i++)
            {
                // Item i reflects bit 1 << i, so tags toggled earlier and not yet saved still show
                // as selected.
                _labelListPanelItems[i].Refresh(tag[1 << i]);
            }
        }

        /// <summary>
        /// 初始化Label展示面板
        /// </summary>
        private void InitLabelListPanel()
        {
            ShowLabelSelectPanel.RemoveListener(InitLabelListPanel);
            string[] labels = ChatManager.Instance.ChatCfg.Cont.Tags;
            for (int i = 0; i < labels.Length; i++)
            {
                // Created directly by the factory rather than taken from the label pool, so the
                // recycling in RefreshLabelList never touches these items.
                GroupLabelItem item = CreatLabelItem();
                item.transform.SetParent(_labelListPanel.transform, false);
                item.gameObject.SetActive(true);
                item.Refresh(labels[i], GroupLabelItem.StateType.UnSelected, i);
                _labelListPanelItems.Add(item);
            }
        }


        /// <summary>
        /// label可选取时点击回调
        /// </summary>
        /// <param name="index"></param>
        public void OnLabelClick(int index, bool set)
        {
            // Cache is a class and Tags a field, so this indexer assignment changes the stored
            // BitVector32 in place.
            _cache.Tags[1 << index] = set;
        }
        
        /// <summary>
        /// 定时刷新倒计时
        /// </summary>
        private void StartLifeTimer()
        {
            void Change()
            {
                // Remaining seconds until LifeTime, never below 0.
                int time = UnityEngine.Mathf.Max(0, (int)_roomInfo.LifeTime - Gate.ServerTime);
                // Buying is enabled only while time is left and at most BuyTimeOpenLimit seconds
                // remain.
                _addTimeButton.interactable = time>0&&time <= ChatManager.Instance.ChatCfg.Cont.BuyTimeOpenLimit;
                // Shows hours and minutes, e.g. 3725 seconds gives 01:02 followed by the Hour
                // string; seconds are dropped.
                _roomTimer.text = $"{time / 3600:D2}:{(time % 3600 / 60):D2}{ChatManager.Instance.StrCfgs.Cont.Hour}";
            }
            IEnumerator Ping()
            {
                // One WaitForSeconds instance is reused for every minute-long wait.
                WaitForSeconds wait = new WaitForSeconds(60f);
                while (true)
                {
                    Change();
                    // Updates once immediately, then every 60 seconds, and stops right after the
                    // display has reached zero.
                    if (_roomInfo.LifeTime <= Gate.ServerTime) break;
                    yield return wait;
                }
            }
            StartCoroutine(Ping());
        }

        #region 购买时间
        private async void BuyTimeAsync()
        {
            Player player = Player.Instance;
            ChatManager manager = ChatManager.Instance;
            // When CheckDeductGold finds too little money, the insufficient-diamond box is shown
            // and no purchase request is sent.
            if (!player.CheckDeductGold(manager.ChatCfg.Cont.BuyTimePrice))
            {
                await MessageBox.ShowCommon(manager.StrCfgs.Cont.DiamondInsufficient);
                return;
            }
            Chat chat = Player.Instance.Chat;
            // The server result picks the outcome; only Success changes local state, passing
            // BuyTimeValue to the room's Time option, and any unlisted result is ignored.
            switch((await chat.BuyTimeAsync(_roomId)).Result)
            {
                case BuyTimeResult.Success:
                    chat.ChangRoomNumOption(RoomNumOption.Time, _roomId, (uint)manager.ChatCfg.Cont.BuyTimeValue);
                    break;
                case BuyTimeResult.NoPower:
                    await MessageBox.ShowCommon(manager.ChatCfg.Cont.Str.NoPower);
                    break;
                case BuyTimeResult.MoneyLess:
                    // The server can still refuse for money; that is shown with the same message
                    // as the local check.
                    await MessageBox.ShowCommon(manager.StrCfgs.Cont.DiamondInsufficient);
                    break;
                case BuyTimeResult.NotInByTime:
                    await MessageBox.ShowCommon(manager.ChatCfg.Cont.Str.NotInBuyTime);
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region  生成对象池item
        /// <summary>
        /// 创建头像for对象池
        /// </summary>
        private GroupHeadItem CreatGroupHeadItem()
        {
            // Loads the GroupHeadItem prefab from the UI bundle, instantiates it and initializes
            // it with this panel; used as the head pool's factory.
            return Instantiate(ChatManager.Instance.UIAsset.LoadAsset<GameObject>("GroupHeadItem")).GetComponent<GroupHeadItem>().Initialize(this);
        }

        /// <summary>
        /// 创建标签item for对象池
        /// </summary>
        private GroupLabelItem CreatLabelItem()
        {
            return Instantiate(ChatManager.Instance.UIAsset.LoadAsset<GameObject>("GroupLabelItem")).GetComponent<GroupLabelItem>().Initialize(this);
        }
        #endregion

        /// <summary>
        /// 显示自己
        /// </summary>
        /// <param name="roomId"></param>
        public void Display(uint roomId,ChatPanel panel)
        {
            // Stored before Show so the fetch in OnEnable reads this room.
            _roomId = roomId;
            Show();
        }

        /// <summary>
        /// 简介输入完毕
        /// </summary>
        /// <param name="content">数据对象</param>
        private void OnEditDescribeEnd(string content)

        {
            TextLimt textLimt = ChatManager.Instance.ChatCfg.Cont.RoomDescLimt;
            string str = ChatManager.Instance.StrCfgs.Cont.TextOutLimit;
            // Bounds are inclusive: e.g. with Min 2 and Max 30, lengths 2 through 30 are kept and
            // 1 or 31 shows the limit message; a rejected text leaves the Cache unchanged.
            if(content.Length<textLimt.Min || content.Length > textLimt.Max)
            {
                string lineShow = string.Format(str, textLimt.Min, textLimt.Max);
                ShowMessage(lineShow);
                return;
            }
            _cache.Describe = content;
        }

        /// <summary>
        /// 名字输入完毕
        /// </summary>
        /// <param name="content">数据对象</param>
        private void OnEditNameEnd(string content)
        {
            // Same inclusive length check as the description, against RoomNameLimt.
            TextLimt textLimt = ChatManager.Instance.ChatCfg.Cont.RoomNameLimt;
            string str = ChatManager.Instance.StrCfgs.Cont.TextOutLimit;
            if (content.Length < textLimt.Min || content.Length > textLimt.Max)
            {
                string lineShow = string.Format(str, textLimt.Min, textLimt.Max);
                ShowMessage(lineShow);
                return;
            }
            _cache.Name = content;
        }

        /// <summary>
        /// 选中讨论组类型改变
        /// </summary>
        /// <param name="index">数据对象</param>
        private void OnRoomTypeChange(int index)
        {
            // Inverse of the mapping in OnEnable: option 0 stores type 1.
            _cache.Type = (uint)index + 1;
        }

        /// <summary>
        /// 关闭标签选择窗口
        /// 并刷新标签面板
        /// </summary>
        private void CloseLabelPanel()
        {
            // Returns early when the panel is already closed, so disabling the settings doesn't
            // rebuild the tag list needlessly.
            if (!_labelListPanel.gameObject.activeSelf)
            {
                return;
            }
            ShowLabelListPanel(false);
            RefreshLabelList();
        }

        /// <summary>
        /// 异步修改房间数据
        /// </summary>
        private async void AsyncModify()
        {
            // Fetches the room again and compares it with the Cache field by field, so only
            // changed fields cause a request.
            RoomInfo info = await Player.Instance.Chat.GetRoomInfoAsync(_roomId, true);
            if (info.Head != _cache.Head)
            {
                Player.Instance.Chat.ChangeRoomNumOptionReq(_roomId, RoomNumOption.Head, _cache.Head);
                // Writing the value into the fetched info keeps it matching the request just sent;
                // the same is done for each field below.
                info.Head = _cache.Head;
            }
            if (info.Type != _cache.Type)
            {
                Player.Instance.Chat.ChangeRoomNumOptionReq(_roomId, RoomNumOption.Type, _cache.Type);
                info.Type = _cache.Type;
            }
            // BitVector32 equality compares the bit data; the tags go to the server as the raw
            // bits cast to uint.
            if (!info.Tags.Equals(_cache.Tags))
            {
                Player.Instance.Chat.ChangeRoomNumOptionReq(_roomId, RoomNumOption.Tags, (uint)_cache.Tags.Data);
                info.Tags = _cache.Tags;
            }
            // Describe and Name are strings and go through the string option request, the other
            // fields through the numeric one.
            if (info.Describe != _cache.Describe)
            {
                Player.Instance.Chat.ChangeRoomStrOptionReq(_roomId, RoomStrOption.Describe, _cache.Describe);
                info.Describe = _cache.Describe;
            }
            if (info.Name != _cache.Name)
            {
                Player.Instance.Chat.ChangeRoomStrOptionReq(_roomId, RoomStrOption.Name, _cache.Name);
                info.Name = _cache.Name;
            }
        }

        /// <summary>
        /// 展示提示  
        /// </summary>
        /// <param name="des"></param>
        private void ShowMessage(string des)
        {
            MessageBox mb = MessageBox.Instance;
            LazyAssetBundle ba = ChatManager.Instance.UIAsset;
            // Text width follows the background width so the text fits the 700 by 360 box.
            mb.SetText(des, _messageBackground.x);
            mb.SetTextColor(Color.black);
            // MessageBox is a shared singleton; Tag records which caller last styled it, so style,
            // background and caution picture are set only when another caller styled it last,
            // while text and color are set every time.
            if (mb.Tag != nameof(MainSetting))
            {
                mb.SetStyle(MessageBoxStyle.Picture | MessageBoxStyle.Text);
                Sprite bg = ba.LoadAsset<Sprite>("c_button_30");
                Sprite sprite = ba.LoadAsset<Sprite>("caution");
                mb.SetBackground(bg, _messageBackground);
                mb.SetPicture(sprite, sprite.rect.size);
                mb.Tag = nameof(MainSetting);
            }
            // Shown for _timer, 3 seconds.
            mb.Show(_timer);
        }

        /// <summary>
        /// 缓存 回收时用于刷新主界面数据
        /// </summary>
        private class Cache
        {
            public uint Head;
            public uint Type;
            public BitVector32 Tags;
            public string Describe;
            public string Name;
            /// <summary>
            /// Copies the five editable fields from the room info; Tags is a struct, so the Cache
            /// gets its own copy of the bits.
            /// </summary>
            public void Refresh(RoomInfo info)
            {
                Head = info.Head;
                Type = info.Type;
                Tags = info.Tags;
                Describe = info.Describe;
                Name = info.Name;
            }
        }

        #region wapper 方法
        /// <summary>
        /// 分配所属GroupLabelItem
        /// </summary>
        /// <returns></returns>
        private GroupLabelItem Alloc()
        {
            // Takes a label item from the pool, parents it under the tag display anchor keeping
            // local layout, and activates it; RefreshLabelList uses this for every displayed tag.
            GroupLabelItem item = _groupLabelItemCaches.Alloc();
            item.transform.SetParent(_roomLabelAnchorParent, false);
            item.gameObject.SetActive(true);
            return item;
        }

        #endregion
    }
}
