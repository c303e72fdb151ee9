/*
 * Drives the tab visuals on the upgrade tree. The selected tab's Image goes to full alpha and its
 * first child is shown, while a deselected tab drops to half alpha and its child is hidden. The
 * last selected tab is remembered, and on disable the Lv tab is made to look selected again.
 */
using DG;
using DG.Tweening;
using Logics.Auxiliary.TimeUtils;
using UI.Widgets;
using UI.Widgets.Radio.Tab;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Upgrade
{
    public class UpgradeTree : Widget
    {
        #region SerializableField
        public TabBar UpgradeTab;

        public TabItem LvTab;

        public GameObject LvFrontGo;
        #endregion
        private GameObject _lastGo;
        private Image _lastImg;

        protected override void Start()
        {
            base.Start();
            UpgradeTab.OnSelected = item =>
            {
                _lastImg = item.GetComponent<Image>();
                // A DOFade with duration 0 applies the alpha at once.
                _lastImg.DOFade(1.0F, 0.0F);
                _lastGo = item.transform.GetChild(0).gameObject;
                _lastGo.SetActive(true);
            };

            UpgradeTab.OnUnSelected = item =>
            {
                item.GetComponent<Image>().DOFade(0.5F, 0.0F);
                item.transform.GetChild(0).gameObject.SetActive(false);
            };
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Nothing needs restoring when the Lv front object is already the current one or no
            // tab has been selected yet.
            if (_lastGo == LvFrontGo || _lastGo == null)
            {
                return;
            }

            // Only the images and child objects are reset here; no call is made on UpgradeTab.
            _lastGo.SetActive(false);
            LvFrontGo.SetActive(true);
            LvTab.GetComponent<Image>().DOFade(1.0F, 0.0F);
            _lastImg.DOFade(0.5F, 0.0F);
        }

    }
}
