/*
 * Shows one selectable group head icon: Initialize caches the Image and wires the button to report
 * the head id and sprite to MainSetting, and Display swaps in the sprite for a given head id.
 */
using Auxiliary.Attribute;
using Config.Manager;
using UI.Common;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Chats
{
    /// <summary>
    /// 群组头像
    /// </summary>
    public class GroupHeadItem : MonoBehaviour, Auxiliary.Algorithm.IRecyclable
    {
        private Image _headImage;
        private Button _button;
        private MainSetting _mainSetting;
        private int _headId;

        public GroupHeadItem Initialize(MainSetting mainSetting)
        {
            _headImage = GetComponent<Image>();
            _mainSetting = mainSetting;
            // The listener reads _headId and the sprite when clicked, not when wired, so it
            // reports whatever the latest Display set.
            GetComponent<Button>().onClick.AddListener(() => _mainSetting.OnHeadClick(_headId, _headImage.sprite));
            return this;
        }

        public void Display(int headId)
        {
            _headId = headId;
            _headImage.sprite = ChatManager.Instance.GetGroupHeadSprite(headId);
        }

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
    }
}
