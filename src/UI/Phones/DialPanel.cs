/*
 * A dial pad. PhoneText holds the entered number, the delete key drops its last character, and the
 * call button hands the number to the phone page and hides the pad. When nothing was entered, the
 * call button flashes a hint instead. A settings page lets the player allow all callers or only
 * contacts. The choice goes through SetType, which reads the player's current setting and writes
 * by sending a request. Opening settings marks the current choice, and tapping the mask fades the
 * page out before resetting it.
 */
using Auxiliary.Attribute;
using DG.Tweening;
using Extensions;
using Logics.Players;
using UI.Widgets;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Phones
{
    public class DialPanel : Widget
    {
        public OnThePhonePanel DialPage;
        public Text PhoneText;
        public GameObject NullHintGo;
        public GameObject SetOffIconGo;
        public GameObject SetPageGo;
        public Button SetMaskButton;
        public Button SetButton;
        public GameObject AllowAllGo;
        public GameObject OnlyContactsGo;

        #region 控件
        Button _deleteBt;
        Button _callBt;
        Button _allowAllButton;
        Button _onlyContactsButton;
        CanvasGroup _nullhintImg;
        CanvasGroup _setpageCG;

        #endregion
        NetMsg.CallerSetup SetType
        {
            get { return Player.Instance.Phone.CallerSetup; }
            set { Player.Instance.Phone.SetCallerSetupReq(value); }
        }

        private void Awake()
        {
            base.Awake();
            // PhoneText is replaced by child 1 even if set in the inspector, and the call button
            // is child 2, so the pad's child order must keep these indexes.
            PhoneText = transform.GetChildComponent<Text>(1);
            _callBt = transform.GetChildComponent<Button>(2);
            _nullhintImg = NullHintGo.GetComponent<CanvasGroup>();
            _setpageCG = SetPageGo.GetComponent<CanvasGroup>();
            _allowAllButton = SetPageGo.GetChildComponent<Button>(0);
            _onlyContactsButton = SetPageGo.GetChildComponent<Button>(1);
            _callBt.onClick.AddListener(OnCallButtonClick);
            _allowAllButton.onClick.AddListener(OnAllowAllClick);
            _onlyContactsButton.onClick.AddListener(OnOnlyContactsClick);
            SetMaskButton.onClick.AddListener(OnSetMaskClick);
            SetButton.onClick.AddListener(OnSetClick);

            // Bound by child index, so reordering the keys under the first child moves this
            // binding.
            var trans = transform.GetChild(0).transform;
            //删除键
            trans.GetChildComponent<Button>(10).AddListener(OnDeleteButtonClick);
        }
        protected override void OnDisable()
        {
            base.OnDisable();
            // Cleared on disable, so the pad opens empty the next time.
            PhoneText.text = string.Empty;
        }
        void OnDeleteButtonClick()
        {
            var playerId = PhoneText.text;

            if (playerId.Length <= 0)
                return;
            // Example: "1234" becomes "123".
            PhoneText.text = playerId.Remove(playerId.Length - 1);
        }

        void OnCallButtonClick()
        {
            if (PhoneText.text == string.Empty)
            {
                NullHintGo.SetActive(true);
                // The hint holds for 2 seconds and fades over 1 second. NullHintHide then restores
                // its alpha and hides it, so the next show starts opaque.
                _nullhintImg.DOFade(0f, 1f).OnComplete(NullHintHide).SetDelay(2f);
                return;
            }
            DialPage.Call(PhoneText.text);
            Hide();
        }
        void OnAllowAllClick()
        {
            // Both marks are set so only the chosen one is visible.
            OnlyContactsGo.SetActive(false);
            AllowAllGo.SetActive(true);
            SetType = NetMsg.CallerSetup.AllowAll;
        }
        void OnOnlyContactsClick()
        {
            OnlyContactsGo.SetActive(true);
            AllowAllGo.SetActive(false);
            SetType = NetMsg.CallerSetup.OnlyContacts;
        }
        void OnSetClick()
        {
            // A setting other than these two turns on neither mark.
            switch (Player.Instance.Phone.CallerSetup)
            {
                case NetMsg.CallerSetup.AllowAll:
                    AllowAllGo.SetActive(true);
                    break;
                case NetMsg.CallerSetup.OnlyContacts:
                    OnlyContactsGo.SetActive(true);
                    break;
            }
            SetButton.gameObject.SetActive(false);
            SetOffIconGo.SetActive(true);
            SetPageGo.SetActive(true);
            SetMaskButton.gameObject.SetActive(true);
        }
        void OnSetMaskClick()
        {
            // The page fades out over 1 second before SetUiReset hides it.
            _setpageCG.DOFade(0f, 1f).OnComplete(SetUiReset);
        }
        void NullHintHide()
        {
            _nullhintImg.DOFade(1f, 0f);
            NullHintGo.SetActive(false);
        }
        void SetUiReset()
        {
            SetMaskButton.gameObject.SetActive(false);
            SetButton.gameObject.SetActive(true);
            SetOffIconGo.SetActive(false);
            SetPageGo.SetActive(false);
            // Alpha is restored after hiding so the page is visible again when reopened.
            _setpageCG.DOFade(1f, 1f);
        }
        public void ShowPhoneNumber(string playerId)
        {
            PhoneText.text = playerId;
        }
    }
}
