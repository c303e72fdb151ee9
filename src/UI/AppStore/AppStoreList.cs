/*
 * Radio group of store icons. Initialize creates one AppStoreElement per store config under the
 * grid and then selects the first child. Every selection scrolls the list horizontally toward the
 * chosen icon and reports it to AppStoreManager.
 */
using Auxiliary.Attribute;
using Config.Script;
using DG.Tweening;
using Extensions;
using UI.Widgets.Radio.Radios;
using UnityEngine;
using UnityEngine.UI;

namespace UI.AppStore
{
    public class AppStoreList : RadioGroup
    {
        #region Serialization
        [SerializeField]
        [FieldName("滚动区域")]
        private ScrollRect _scrollRect;

        [SerializeField]
        [FieldName("AppGrid")]
        private Transform _appGrid;
        #endregion

        public void Initialize()
        {
            AppStoreManager manager = AppStoreManager.Instance;

            GameObject optionModel = manager.UiAsset.LoadAsset<GameObject>("AppStoreElement");
            AppStoreCfgs storeLib = manager.AppStoreCfg.Cont;
            // The store config is indexed from 1 to Length inclusive, so children are created in
            // id order.
            for (int i = 1; i <= storeLib.Length; i++)
            {
                var obj = Instantiate(optionModel, _appGrid.transform, false);
                AppStoreElement element = obj.GetComponent<AppStoreElement>();
                element.Initialize(storeLib[i].Id);
            }

            Refresh();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Refresh();
        }

        public override void NotifySelected(IRadioItemable item)
        {
            base.NotifySelected(item);
            AppStoreElement manageElement = (AppStoreElement)item;

            // Maps the id onto the 0 to 1 scroll range, assuming ids run from 1 and match the
            // child order. Example: with 7 children, CfgId 4 gives (4 − 1) / 6 = 0.5, the middle
            // of the list.
            float pos = (manageElement.CfgId - 1) / (float)(_appGrid.childCount - 1);
            // A DOTween tween moves the scroll position there over 0.3 seconds.
            _scrollRect.DOHorizontalNormalizedPos(pos, 0.3f);
            AppStoreManager.Instance.OnAppSelected(manageElement);
        }

        private void Refresh()
        {
            // On every enable and after Initialize, the first element is selected whenever the
            // grid has children.
            if (_appGrid.childCount > 0)
            {
                NotifySelected(_appGrid.GetChildComponent<AppStoreElement>(0));
            }
        }

    }
}
