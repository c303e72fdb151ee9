/*
 * Drives one level's row in a chat room's activity reward list, showing progress toward the
 * level's target and letting the player claim a stamina reward. Initialize is called once to bind
 * the level index, the child widgets and the click listener. Refresh is then called with the room
 * and counts, and it sets the progress bars and whether the claim button is live. A click checks
 * the player's stamina and opens a confirmation panel. That panel calls back into the async claim,
 * which sends the request and updates the button, stamina and the room's reward record on success.
 */
using UnityEngine;
using UnityEngine.UI;
using Extensions;
using NetMsg;
using Logics.Players;
using Auxiliary.Attribute;
using UI.Common;

namespace UI.Chats
{
    /// <summary>
    /// 体力选项
    /// </summary>
    public class ActivityRewardItem : MonoBehaviour
    {

        /// <summary>
        /// 聊天室索引
        /// </summary>
        private RoomInfo _roomInfo;

        /// <summary>
        /// 体力项索引
        /// </summary>
        private int _index;

        /// <summary>
        /// 领取电量按钮
        /// </summary>
        [SerializeField, FieldName("领奖按钮")]
        private Button _getButton;
        /// <summary>
        /// 体力进度条
        /// </summary>
        [SerializeField, FieldName("进度条")]
        private Image _progressImg;
        /// <summary>
        /// 体力进度文本
        /// </summary>
        [SerializeField, FieldName("进度文本")]
        private Text _progressText;

        /// <summary>
        /// 体力闪烁三角
        /// </summary>
        [SerializeField, FieldName("进度条闪烁三角")]
        private Image _proTriAngleImg;

        /// <summary>
        /// 等级文本
        /// </summary>
        [SerializeField, FieldName("等级文本")]
        private Text _levelText;
        /// <summary>
        /// Holds the battery widgets, whose parts are picked out by child position in Initialize.
        /// </summary>
        [SerializeField, FieldName("电池")]
        private Transform _batteryTransform;
        private Image _batteryProImage;
        private Text _batteryGetText;
        private Text _powerText;
        
        /// <summary>
        /// 初始化显示
        /// </summary>
        /// <param name="index">索引</param>
        /// <returns></returns>
        public ActivityRewardItem Initialize(int index)
        {
            _index = index;
            // The index is zero-based while the label is one-based, so index 0 shows "Lv1".
            _levelText.text = string.Format("Lv{0}", (index + 1));
            _getButton.onClick.AddListener(OnGetButtonClick);

            // Children 0, 2 and 3 of the battery are taken as its fill image, claim label and
            // power text, so the prefab's child order must match these positions.
            _batteryProImage = _batteryTransform.GetChildComponent<Image>(0);
            _batteryGetText = _batteryTransform.GetChildComponent<Text>(2);
            _powerText = _batteryTransform.GetChildComponent<Text>(3);

            return this;
        }

        /// <summary>
        /// 刷新进度条
        /// </summary>
        /// <param name="average">人均发言</param>
        /// <param name="geted">是否已领取</param>
        public void Refresh(RoomInfo roomInfo, int average, int activenum, int power, bool geted)
        {
            _roomInfo = roomInfo;

            // The power is shown with a leading plus; int.Parse accepts a leading sign, so the
            // click and claim handlers read it back from this text, for example "+5" gives 5.
            _powerText.text = string.Format("+{0}", power);
            //设置进度条的长度
            _progressText.text = string.Format("{0}/{1}", Mathf.Min(average, activenum), activenum);
            // Progress is clamped at 1: average 7 of 10 gives 0.7 and "7/10", while average 12 of
            // 10 gives 1.0 and "10/10".
            float proAmount = Mathf.Min(1f, (float)average / activenum);
            _progressImg.fillAmount = proAmount;

            //电池进度
            _batteryProImage.fillAmount = proAmount;

            //领取结果设置互动性
            bool canGet = !geted && proAmount >= 1f;
            _getButton.interactable = canGet;
            _batteryGetText.gameObject.SetActive(canGet);
            _proTriAngleImg.gameObject.SetActive(canGet);
        }

        /// <summary>
        /// 领取活跃奖励
        /// </summary>
        private void OnGetButtonClick()
        {
            Player player = Player.Instance;
            var chatManager = ChatManager.Instance;
            //点击领取时先判断当前体力是否已满
            int stamina = player.Stamina;
            int maxHealth = player.GetMaxStamina();

            // The reward amount is recovered from the displayed text set by Refresh, so Refresh
            // must have run before any click.
            int power = int.Parse(_powerText.text);
            // Below maximum stamina the panel receives the claim callback; at full stamina it gets
            // a null callback, so nothing is claimed.
            if (stamina < maxHealth)
            {
                chatManager.ChatMessagePanel.Display(MessageType.BarreryRwdNormal, power, GetActivityRewardAsync);
            }
            else
            {
                chatManager.ChatMessagePanel.Display(MessageType.BarreryRwdFull, power, null);
            }
        }

        private async void GetActivityRewardAsync()
        {
            Player player = Player.Instance;
            // The server takes the room id and the one-based level number, so _index 0 is sent as
            // 1.
            var result = await player.Chat.GetActivityRewardAsync(_roomInfo.RoomId, (uint)_index + 1);
            switch (result.Result)
            {
                case GetActivityRewardR.Success:
                    _getButton.interactable = false; 
                    _batteryGetText.gameObject.SetActive(false);
                    player.ModifyStamina(int.Parse(_powerText.text));
                    // The reward record key is a bit for the one-based level: _index 0 uses key 2,
                    // and _index 2 uses key 8.
                    _roomInfo.RewardRecord[1 << (_index + 1)] = true;
                    break;
                case GetActivityRewardR.NotMember:
                    // Failures show a common message box; awaiting it resumes this method only
                    // after the box closes.
                    await MessageBox.ShowCommon(ChatManager.Instance.StrCfgs.Cont.NotMember);
                    break;
                case GetActivityRewardR.Again:
                    await MessageBox.ShowCommon(ChatManager.Instance.StrCfgs.Cont.GetAgain);
                    break;
                case GetActivityRewardR.NoReward:
                    await MessageBox.ShowCommon(ChatManager.Instance.StrCfgs.Cont.NoReward);
                    break;
            }
        }
    }
}
