/*
 * Fills one group search result with head, name, description, member count and tags, and on click
 * hands the result to FindGroup to ask about joining. Tags come from a bit set: RefreshTags maps
 * each set bit to the configured tag name at the same index. It reuses label children under Grid
 * and hides any that are left over.
 */
using Auxiliary.Attribute;
using Config.Manager;
using UI.Common;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Chats
{
    /// <summary>
    /// 群搜索列表
    /// </summary>
    public class GroupListItem : MonoBehaviour, Auxiliary.Algorithm.IRecyclable
    {
        public Image Head;                                                  
        public Text ID;
        public Text Describe;
        public Text Number;
        public GameObject LableGo;
        public Transform Grid;
        private Button _groupButton;
        private FindGroup _findGroup;
        private NetMsg.RoomSearchInfo _searchInfo;

        #region 初始化

        public GroupListItem Initialize(FindGroup findGroup)
        {
            _groupButton = GetComponent<Button>();
            _groupButton.onClick.AddListener(OnGroupClick);
            _findGroup = findGroup;
            return this;
        }
        /// <summary>
        /// 更新UI
        /// </summary>
        /// <param name="info"></param>
        public void DisPlay(NetMsg.RoomSearchInfo info)
        {
            _searchInfo = info;
            // Shows the member count as current over limit, e.g. 3/50.
            Number.text = $"{info.Has}/{info.Limit}";
            Sprite headSprite = ChatManager.Instance.GetGroupHeadSprite((int)info.Head);
            Head.sprite = headSprite;
            ID.text = info.Name;
            Describe.text = info.Describe;
            RefreshTags(info.Tags);
        }
        /// <summary>
        /// 变更标签
        /// </summary>
        /// <param name="bits"></param>
        private void RefreshTags(System.Collections.Specialized.BitVector32 bits)
        {
            var tags = ChatManager.Instance.ChatCfg.Cont.Tags;
          
            int index = 0;
            // SetTag fills the child at the current index and clones LableGo only when Grid has
            // too few children; the loop advances index after each call.
            void SetTag(string tagName)
            {
                GameObject t;
                if (index < Grid.childCount)
                {
                    t = Grid.GetChild(index).gameObject;
                }
                else
                {
                    t = Instantiate(LableGo);
                    t.transform.SetParent(Grid, false);
                }
                // A reused label may have been hidden, and an inactive one yields no Text.
                t.SetActive(true);
                t.GetComponentInChildren<Text>().text = tagName;
            }
            for (int i = 0; i < tags.Length; i++)
            {
                // BitVector32 is indexed by mask, so 1 << i tests bit i; with bits 0b0101 and four
                // tags, tags 0 and 2 go to children 0 and 1.
                if (bits[(1 << i)])
                {
                    SetTag(tags[i]);
                    index++;
                }
            }

            // Children past the last used index still hold tags from an earlier result, so they
            // are hidden and kept for later reuse.
            for (int i = index; i < Grid.childCount; i++)
            {
                Grid.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        #endregion
        
        /// <summary>
        /// 点击群组的处理
        /// </summary>
        private void OnGroupClick()
        {
            // SearchInfo is set first so that FindGroup holds this result when the join prompt
            // opens.
            _findGroup.SearchInfo = _searchInfo;
            _findGroup.AddGroupMessageBox(ChatManager.Instance.StrCfgs.Cont.JoinGroup);
        }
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
