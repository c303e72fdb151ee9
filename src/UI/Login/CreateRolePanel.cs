/*
 * Runs the role-creation step of the login flow as a radio group. Display makes it the shown login
 * panel, then plays the closedown animation and selects the question panel for the account when
 * playback ends. While shown, it hides the shared login background.
 */
using Auxiliary.Attribute;
using Logics.Gates;
using NetMsg;
using UI.Widgets.Radio.Radios;
using UnityEngine;

namespace UI.Login
{
    public class CreateRolePanel : RadioGroup, IRadioItemable
    {
        [SerializeField,FieldName("关机动画")]
        private ClosedownFlash _closedownPanel;
        [SerializeField,FieldName("问答界面")]
        private CreateRoleChose _qAPanel;

        public void Display(string account)
        {
            AccountLogin.Instance.ShowRadioPanel(this);
            // The callback is set before the animation is selected so that the end of playback
            // always reaches it.
            _closedownPanel.onPlayEnd = () =>
            {
                _qAPanel.Refresh(account);
                NotifySelected(_qAPanel);
            };
            NotifySelected(_closedownPanel);
        }

        public override void Show()
        {
            base.Show();        
            AccountLogin.Instance.Background.SetActive(false);
        }

        public override void Hide()
        {
            base.Hide();
            AccountLogin.Instance.Background.SetActive(true);
        }

        /// <summary>
        /// Radio selection maps onto Show and Hide, which toggle the login background in the
        /// opposite direction.
        /// </summary>
        public void OnSelected()
        {
            Show();
        }

        public void OnUnSelected()
        {
            Hide();
        }
    }
}
