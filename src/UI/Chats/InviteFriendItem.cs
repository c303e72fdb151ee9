/*
 * Shows one friend in the invite list; on click it sends an invite for that friend into the room
 * and pops a short notice on the shared MessageBox. Display stores the room and player ids that
 * the click later uses, and reactivates the item after recycling.
 */
using Auxiliary.Attribute;
using Config.Manager;
using UI.Common;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Chats
{
    /// <summary>
    /// 好友显示项
    /// </summary>
    public class InviteFriendItem : MonoBehaviour, Auxiliary.Algorithm.IRecyclable
    {
        [SerializeField, FieldName("头像")] private Image _head;
        [SerializeField, FieldName("姓名")] private Text _name;
        private uint _roomId;
        private long _playerId;
        private Vector2 _messageBackground = new Vector2(700, 360);
        private const float _showTime = 3f;

        #region 初始化

        public InviteFriendItem Initialize()
        {
            // The serialized head and name fields are replaced by the first and second child, so
            // the prefab's child order has to match.
            _head = transform.GetChild(0).GetComponent<Image>();
            _name = transform.GetChild(1).GetComponent<Text>();
            GetComponentInChildren<Button>().onClick.AddListener(OnClick);
            return this;
        }

        /// <summary>
        /// 刷新UI
        /// </summary>
        public void Display(uint roomId, Logics.Players.ContactInfos friend)
        {
            _roomId = roomId;
            _playerId = friend.PlayerId;
            _head.sprite = ChatManager.Instance.GetHeadSprite(friend.HeadIndex);
            _name.text = friend.Name;
            gameObject.SetActive(true);
        }

        #endregion

        #region OnClick

        private void OnClick()
        {
            // The request is sent without waiting for a reply, and the notice shows right away.
            Logics.Players.Player.Instance.Chat.InviteInRoomReq(_playerId, _roomId);
            ShowMessageBox();
        }
        /// <summary>
        /// 显示 邀请成功的通知
        /// </summary>
        private void ShowMessageBox()
        {
            var msgBox = MessageBox.Instance;
            // The shared box is restyled only when its Tag shows that another setup was applied
            // last.
            if (msgBox.Tag != "InviteFriend")
            {
                var asset = ChatManager.Instance.UIAsset;
                msgBox.SetStyle(MessageBoxStyle.Picture | MessageBoxStyle.Text);
                var messageBackSprite = asset.LoadAsset<Sprite>("c_button_30");
                msgBox.SetBackground(messageBackSprite, _messageBackground);
                var sprite = asset.LoadAsset<Sprite>("caution");
                msgBox.SetPicture(sprite, sprite.rect.size);
                msgBox.SetTextColor(Color.black);
                msgBox.Tag = "InviteFriend";
                msgBox.SetText(ChatManager.Instance.StrCfgs.Cont.InviteFriends, _messageBackground.x);
            }
            // Show gets _showTime of 3 and is not awaited, so the click handler returns at once.
            msgBox.Show(_showTime);
        }
        #endregion
        #region 回收

        /// <summary>
        /// 销毁
        /// </summary>
        public void Dispose()
        {
            Destroy(gameObject);
        }

        public void Recycle()
        {
            this.gameObject.SetActive(false);
            this.transform.SetParent(null, false);
        }

        #endregion
    }
}
