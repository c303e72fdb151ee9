/*
 * Arranges a page of PageBox slots created under MyPosition and assigns app IDs to them, with ID 0
 * marking an empty slot. Initialize must run before any other method, since they all walk _boxs.
 * The overload that takes ids restores a saved layout and removes each placed ID from the caller's
 * installedApps set. GetSaveInfo returns the slot IDs in the same order, ready to be passed back
 * as ids. Installing fills the first empty slot, and removing clears the first slot that matches.
 */
using System.Collections.Generic;
using DG.Tweening;
using UI.Widgets;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace UI.HomePages
{
    public class AppPage : MonoBehaviour
    {
        /// <summary>
        /// 显示App的位置锚点
        /// </summary>
        public Transform MyPosition;
        /// <summary>
        /// 每个页的框的集合
        /// </summary>
        private List<PageBox> _boxs;
        /// <summary>
        /// 是否为公共快捷操作
        /// </summary>
        private bool _isSlide;
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="count">一页中的Box的数量</param> 
        /// <param name="isSlide">是否是公共的功能栏</param> 
        public void Initialize(int count, bool isSlide = true)
        {
            // This is set before the boxes are created because CreatBox passes it to each PageBox.
            _isSlide = isSlide;

            _boxs = new List<PageBox>(count);
            for (int i = 0; i < count; i++)
            {
                _boxs.Add(CreatBox());
            }
        }

        public void Initialize(int count, int[] ids, HashSet<int> installedApps, bool isSlide = true)
        {
            Initialize(count, isSlide);
            // ids indexes _boxs directly, so ids.Length must not exceed count.
            for (int i = 0; i < ids.Length; i++)
            {
                int id = ids[i];

                // Example: ids {5,0,7} and installedApps {5,9} place 5 in slot 0 and leave the set
                // as {9}. Slot 2 stays empty because 7 is not installed. A repeated ID is placed
                // only once, since it is gone from the set after the first match.
                if (id != 0 && installedApps.Contains(id))
                {
                    installedApps.Remove(id);
                    _boxs[i].SetApp(id);
                }
            }
        }

        /// <summary>
        /// 安装新App
        /// </summary>
        /// <param name="id">APP的ID</param>
        public bool InstallNewApp(int id)
        {
            for (int i = 0; i < _boxs.Count; i++)
            {
                var box = _boxs[i];
                // Slots are scanned in index order. A false result means the page is full.
                if (box.AppId == 0)
                {
                    box.SetApp(id);
                    return true;
                }
            }

            return false;
        }

        public bool RemoveApp(int appId)
        {
            for (int i = 0; i < _boxs.Count; i++)
            {
                var box = _boxs[i];
                // Only the first box holding appId is cleared.
                if (box.AppId == appId)
                {
                    box.SetApp(0);
                    return true;
                }
            }
            return false;
        }

        public PageBox GetAppPageBox(int cfgid)
        {
            for (int i = 0; i < _boxs.Count; i++)
            {
                var box = _boxs[i];
                if (box.AppId == cfgid)
                {
                    return box;
                }
            }
            // Returns null when no slot on this page holds cfgid.
            return null;
        }

        /// <summary>
        /// 设置和刷新提示信息
        /// </summary>
        public bool SetNotice(int cfgId, bool set)
        {
            // Any stops at the first box whose SetNotice returns true, so boxes after it are not
            // called.
            return _boxs.Any(box => box.SetNotice(cfgId, set));
        }

        /// <summary>
        /// 获取当前页的app的信息
        /// </summary>
        public int[] GetSaveInfo()
        {
            // One entry per slot in slot order, with 0 for empty slots.
            return _boxs.Select(e => e.AppId).ToArray();
        }

        public void ShowAnchor()
        {
            _boxs.ForEach(e => e.ShowAnchor());
        }

        public void HideAnchor()
        {
            _boxs.ForEach(e => e.HideAnchor());
        }

        #region 私有方法

        private PageBox CreatBox()
        {
            // The prefab is loaded by name from the home page's asset set. Passing false keeps the
            // prefab's local layout under MyPosition.
            GameObject gameObject = Instantiate(WindowManager.HomePage.UIAsset.LoadAsset<GameObject>("PageBox"), MyPosition, false);
            gameObject.gameObject.SetActive(true);
            var box = gameObject.GetComponent<PageBox>();
            box.Initialize(_isSlide);
            return box;
        }
        #endregion
    }
}
