/*
 * Shows the player's data experience against a fixed maximum of 100 each time the panel is
 * enabled: a fill bar, an "x/100" label, and an upgrade button that becomes interactable only at
 * 100 or more. Example: 35 gives a fill of 0.35, the label "35/100" and a disabled button.
 */
using Auxiliary.Attribute;
using Logics.Players;
using UI.Widgets;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Upgrade
{
    public class UpgradeInfoPanel : Widget
    {
        #region SerializableField
        [SerializeField]
        [FieldName("进度条")]
        private Image _procesImage;

        [SerializeField]
        [FieldName("进度文字")]
        private Text _processText;

        [SerializeField]
        [FieldName("升级按钮")]
        private Button _upgradeButton;

        [SerializeField]
        [FieldName("按钮文字")]
        private Text _buttonText;
        #endregion

        private const int _maxDataExp = 100;

        protected override void OnEnable()
        {
            base.OnEnable();
            int dataExp = Player.Instance.DataExp;
            // Unity clamps fillAmount to the 0 to 1 range, so values above the maximum show a full
            // bar.
            _procesImage.fillAmount = dataExp / (float) _maxDataExp;
            _processText.text = string.Format("{0}/{1}", dataExp, _maxDataExp);
            _upgradeButton.interactable = dataExp >= _maxDataExp;
            // The button label is always the UpgradeFailedReasonTest string, whether or not the
            // button is interactable.
            _buttonText.text = UpgradeManager.Instance.StrCfg.Cont.UpgradeFailedReasonTest;
        }
    }
}
