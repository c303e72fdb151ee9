/*
 * Shows a chat room's settings page. Display loads the room info asynchronously and then shows the
 * frame. OnEnable fills in the head and name, refreshes the activity rewards for each tier and
 * starts two coroutines: one counts down until leaving is allowed, and one shows the room's
 * remaining life time. Reward items are created once in Awake from the reward config and are only
 * refreshed after that. Leaving goes through a confirmation on the shared MessageBox, then sends
 * the exit request and backtracks the frame stack twice.
 */
using System;
using System.Collections;
using Auxiliary.Attribute;
using Extensions;
using UI.Common;
using UI.Widgets;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Chats
{
    /// <summary>
    /// 聊天群设置（退出群，群信息等）
    /// </summary>
    public class GroupSetting : Frame
    {
        private uint _roomId;
        private NetMsg.RoomInfo _roomInfo;
        [SerializeField, FieldName("群信息")] private Transform _roomInfoTransform;
        [SerializeField, FieldName("奖励Item锚点")] private Transform _rewardItemAnchorParent; //奖励显示的预设父节点
        [SerializeField, FieldName("退出倒计时")] private Text _exitCoolDownTxt; //退出倒计时文字
        [SerializeField, FieldName("退出按钮")] private Button _exitButton;


        [SerializeField, FieldName("邀请按钮"), Header("好友邀请相关")] private Button _inviteButton;       //点击之后打开弹窗显示自己的好友,并能邀请加入群聊
        [SerializeField, FieldName("邀请面板")] private InviteFriends _inviteFriendsPanel;

        /// <summary>
        /// Background and button sizes for the shared MessageBox; the background width is also
        /// passed to SetText with the exit prompt.
        /// </summary>
        private Vector2 _messageBackground = new Vector2(700, 360);
        private Vector2 _messageButton = new Vector2(160, 80);
        private System.Collections.Generic.List<ActivityRewardItem> _activityRewardItems;
        private Image _roomHeadImage;
        private Text _roomNameText;
        private Text _roomLifeText;
    

        private Config.Script.StringCfg _strCfg => ChatManager.Instance.StrCfgs.Cont;

        protected override void Awake()
        {
            base.Awake();
            InitActivityRewardItems();
            _exitButton.onClick.AddListener(OnExitClick);
            _inviteButton.onClick.AddListener(() => { _inviteFriendsPanel.Display(_roomId); });
            _roomHeadImage = _roomInfoTransform.GetComponent<Image>();
            _roomNameText = _roomInfoTransform.GetChildComponent<Text>(0);
            _roomLifeText = _roomInfoTransform.GetChild(1).GetChildComponent<Text>(0);
        }

        public override void Show()
        {
            base.Show();
            ChatManager.Instance.SetPanelTitle(_strCfg.GroupSeting);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            var chatManager = ChatManager.Instance;
            // OnEnable dereferences _roomInfo, so the room info must be loaded before the frame
            // becomes enabled, as Display does by awaiting it before Show.
            _roomHeadImage.sprite = chatManager.GetGroupHeadSprite((int)_roomInfo.Head);
            _roomNameText.text = _roomInfo.Name;
            // Leaving stays disabled until the exit countdown reaches zero and re-enables the
            // button.
            _exitButton.interactable = false;
            RefreshActivityRewardItems();
            StartExitCoolDown();
            StartLifeTimer();
        }

        public async void Display(uint rooId)
        {
            _roomId = rooId;
            // Display is async void, so callers cannot await it, and the frame is shown only after
            // the room info arrives.
            _roomInfo = await Logics.Players.Player.Instance.Chat.GetRoomInfoAsync(_roomId, true);
            Show();
        }

        /// <summary>
        /// 退出群
        /// </summary>
        private async void OnExitClick()
        {
            var msgBox = MessageBox.Instance;
            // MessageBox is shared, so its Tag records which setup was applied last, and the
            // styling is rebuilt only when another caller has changed it.
            if (msgBox.Tag != "RoomUpgradeButton")
            {
                var asset = ChatManager.Instance.UIAsset;
                msgBox.SetStyle(MessageBoxStyle.Text | MessageBoxStyle.Ok | MessageBoxStyle.Cancel);
                var messageBackSprite = asset.LoadAsset<Sprite>("c_button_30");
                var messageButtonSprite = asset.LoadAsset<Sprite>("c_button_10_02");
                msgBox.SetBackground(messageBackSprite, _messageBackground);
                var sprite = asset.LoadAsset<Sprite>("caution");
                msgBox.SetPicture(sprite, sprite.rect.size);
                msgBox.SetText(_strCfg.ExitGroup, _messageBackground.x);
                msgBox.SetTextColor(Color.black);
                msgBox.SetButton(messageButtonSprite, _messageButton, Color.grey, _strCfg.Ok, _strCfg.Cancel);
                msgBox.Tag = "RoomUpgradeButton";
            }
            // The pressed button is awaited, and any answer other than Ok leaves the room
            // untouched.
            var res = await msgBox.Show(0f);
            if (res == MessageBoxButton.Ok)
            {
                //发送消息退出聊天室
                Logics.Players.Player.Instance.Chat.ExitRoomReq(_roomId);
                // The exit request is not awaited, so the frames are backtracked without waiting
                // for the server.
                FrameStack.Backtrack();
                FrameStack.Backtrack();
            }
        }

        #region 活跃度奖励
        /// <summary>
        /// 初始化活跃度奖励
        /// </summary>
        private void InitActivityRewardItems()
        {
            // One item is created per reward tier in config order, so RefreshActivityRewardItems
            // can address each item by the same index.
            _activityRewardItems = new System.Collections.Generic.List<ActivityRewardItem>();
            var manager = ChatManager.Instance;
            var rewardInfos = manager.ChatCfg.Cont.ActivityReward;
            var g = manager.UIAsset.LoadAsset<GameObject>(nameof(ActivityRewardItem));
            for (int i = 0; i < rewardInfos.Length; i++)
            {
                var newItem = Instantiate(g).GetComponent<ActivityRewardItem>().Initialize(i);
                newItem.transform.SetParent(_rewardItemAnchorParent, false);
                _activityRewardItems.Add(newItem);
            }
        }

        /// <summary>
        /// 刷新活跃度奖励
        /// </summary>
        private void RefreshActivityRewardItems()
        {
            var infos = ChatManager.Instance.ChatCfg.Cont.ActivityReward;
            var record = _roomInfo.RewardRecord;
            // Activity is the room total divided by member count, e.g. 900 over 3 members gives
            // 300, and it is passed to each item along with the tier's ActivityNum and stamina.
            var activity = _roomInfo.TotalActivity / _roomInfo.MemberNum;
            for (int i = 0; i < infos.Length; i++)
            {
                var info = infos[i];
                // Shift binds looser than addition, so the record is read at mask 1 << (i + 1):
                // tier 0 uses bit 1 and tier 1 uses bit 2.
                _activityRewardItems[i].Refresh(_roomInfo, (int)activity, info.ActivityNum, infos[i].Stamina, record[1 << i + 1]);
            }
        }

        /// <summary>
        /// 开始退出倒计时
        /// </summary>
        private void StartExitCoolDown()
        {
            IEnumerator Next()
            {
                var wait = new WaitForSeconds(1);

                while (true)
                {
                    // The remaining count is clamped at zero and split into /60 and %60 for
                    // display, so 125 shows as 02:05.
                    var minute = Mathf.Max(0, (int)_roomInfo.JoinTime + ChatManager.Instance.ChatCfg.Cont.ExitCooDownlTime - Logics.Gates.Gate.ServerTime);
                    _exitCoolDownTxt.text = string.Format("{0:D2}:{1:D2}", minute / 60, minute % 60);
                    // Once the count reaches zero the button is enabled and the coroutine ends;
                    // otherwise it repeats every second.
                    if (minute <= 0)
                    {
                        _exitButton.interactable = true;
                        break;
                    }
                    yield return wait;
                }
            }
            StartCoroutine(Next());
        }

        /// <summary>
        /// 开始群组peak临时存活时小时
        /// </summary>
        private void StartLifeTimer()
        {
            IEnumerator Next()
            {
                var wait = new WaitForSeconds(60);

                while (true)
                {
                    // Remaining life is clamped at zero and shown as hours and minutes: 7384 gives
                    // 02:03 followed by the configured hour text. The display updates every 60
                    // seconds and stops at zero.
                    var time = Mathf.Max(0, (int)_roomInfo.LifeTime - Logics.Gates.Gate.ServerTime);
                    var hour = time / 3600;
                    var minute = time / 60 % 60;
                    _roomLifeText.text = $"{hour:D2}:{minute:D2}{ ChatManager.Instance.StrCfgs.Cont.Hour}";
                    if (time <= 0)
                        break;
                    yield return wait;
                }
            }
            StartCoroutine(Next());
        }
        #endregion
    }
}
