/*
 * Panel for writing and reading drift bottles. One Show overload opens an empty bottle for writing
 * with a random theme and a Send button. The other shows a received bottle read-only with the
 * sender's id and a Switch button that fetches another bottle. What the shared button does follows
 * SharedButtonState, whose setter redraws its label and the remaining-count text. Sending and
 * fetching go through ParallelWorldMessageListener.Instance, which must exist while the panel is
 * in use.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UI.Widgets;
using Config.Script;
using NetMsg;
using UI.Common;
using Extensions;
using Logics.Players;

namespace UI.ParallelWorld
{
    public class DriftBottlePanel : Frame
    {
        /// <summary>
        /// Look hides the shared button, Send posts the written bottle, and Switch fetches another
        /// bottle.
        /// </summary>
        private enum SharedButtonStateType
        {
            Look,
            Send,
            Switch,
        }

        /// <summary>
        /// Minimum text length, in characters, that SendDriftBottle accepts.
        /// </summary>
        public int MinContentSize;
        public Text TitleText;
        public InputField InputInfo;
        public GameObject PlayerIdObj;
        public Button PlayerIdButton;
        public Button CloseButton;
        public Button SwitchThemeButton;
        public Text SwitchCountText;
        public Button SharedButton;
        private int _themeIndex;
        private SharedButtonStateType _sharedButtonState;
        private SharedButtonStateType SharedButtonState
        {
            get { return _sharedButtonState; }
            // Every assignment triggers a refresh, even when the value is unchanged.
            set
            {
                _sharedButtonState = value;
                RefreshSharedButtonState();
            }
        }
        protected override void Awake()
        {
            SharedButton.onClick.AddListener(OnSharedButtonClick);
            SwitchThemeButton.onClick.AddListener(OnSwitchThemeClick);
            PlayerIdButton.onClick.AddListener(OnPlayerIdClick);
            CloseButton.onClick.AddListener(FrameStack.Backtrack);
        }

        /// <summary>
        /// True prepares writing: the input is editable, the theme switch controls show and the
        /// sender id is hidden. False is the read-only mode. SharedButton is re-enabled because
        /// RefreshLeftTimes may have disabled it earlier.
        /// </summary>
        private void Reset(bool isEmpty)
        {
            SharedButton.enabled = true;
            InputInfo.text = string.Empty;
            SwitchThemeButton.gameObject.SetActive(isEmpty);
            SwitchCountText.gameObject.SetActive(isEmpty);
            InputInfo.enabled = isEmpty;
            PlayerIdObj.SetActive(!isEmpty);
        }
        public void Show(ParallelWorldCfg cfg)
        {
            Show();
            Reset(true);
            // This index is both the title shown and the theme value later sent with the text.
            _themeIndex = cfg.Themes.GetRandomIndex();
            // Set after Reset, so Send mode's refresh fills SwitchCountText with the remaining
            // theme switches.
            SharedButtonState = SharedButtonStateType.Send;
            TitleText.text = cfg.Themes[_themeIndex];
        }
        public void Show(DriftBottleInfo driftBottleInfo,ParallelWorldCfg cfg)
        {
            Show();
            Reset(false);
            SharedButtonState = SharedButtonStateType.Switch;
            // The received theme value indexes the same Themes list used when sending.
            _themeIndex = (int)driftBottleInfo.Theme;
            TitleText.text = cfg.Themes[_themeIndex];
            PlayerIdButton.SetText(string.Format("{0}",driftBottleInfo.PlayerId));
            InputInfo.text = driftBottleInfo.Info;
        }

        private void OnPlayerIdClick()
        {
            // Closes this panel, then opens the phone app with the id text read from a Text
            // component on the id button's object.
            FrameStack.Backtrack();
            (WindowManager.Show(AppType.Phone) as UI.Phones.PhoneManager).ShowPhoneNumber(PlayerIdButton.GetComponent<Text>().text);
        }

        private void RefreshSharedButtonState()
        {
            var strs = ParallelWorldMessageListener.Instance.StrCfgs.Cont;
            switch (SharedButtonState)
            {
                case SharedButtonStateType.Look:
                    SharedButton.gameObject.SetActive(false);
                    break;
                case SharedButtonStateType.Send:
                    SharedButton.gameObject.SetActive(true);
                    SharedButton.SetText(strs.SendDriftBottle);
                    // In Send mode the count and the enabled flag apply to SwitchThemeButton. In
                    // Switch mode they show the drift bottle left times and gate SharedButton
                    // itself.
                    RefreshLeftTimes(GetCanChangeTimes(),SwitchThemeButton);
                    break;
                case SharedButtonStateType.Switch:
                    SharedButton.gameObject.SetActive(true);
                    SharedButton.SetText(strs.SwitchDriftBottle);
                    SwitchCountText.gameObject.SetActive(true);
                    RefreshLeftTimes(Player.Instance.ParallelWorld.DriftBottleLeftTimes,SharedButton);
                    break;
            }
        }

        private void OnSharedButtonClick()
        {
            switch (SharedButtonState)
            {
              case SharedButtonStateType.Send:
                SendDriftBottle();
                break;
              case SharedButtonStateType.Switch:
                 // Not awaited: the listener either shows the fetched bottle in this same panel or
                 // shows a message box.
                 ParallelWorldMessageListener.Instance.OnGetDriftBottleAsync();
                break;
            }
        }

        private async void SendDriftBottle()
        {
            ParallelWorldMessageListener manager = ParallelWorldMessageListener.Instance;
            // Too short input only shows a message and leaves the panel open: with MinContentSize
            // 10, seven characters are refused.
            if (InputInfo.text.Length < MinContentSize)
            {
               await MessageBox.ShowCommon(string.Format(manager.StrCfgs.Cont.DriftBottleMinCount,MinContentSize));
            }
            else
            {
                // The button is hidden and the panel closed before the send is awaited; the text
                // is still read from InputInfo afterwards.
                SharedButtonState = SharedButtonStateType.Look;
                FrameStack.Backtrack();
                await manager.SendDriftBottle(_themeIndex, InputInfo.text);
            }
        }

        private void OnSwitchThemeClick()
        {
            // The remaining count is read right after the request, so it shows whatever
            // ChangeThemeTimes holds at that moment.
            Player.Instance.ParallelWorld.ChangeThemeReq();
            RefreshLeftTimes(GetCanChangeTimes(),SwitchThemeButton);
            var cfg = ParallelWorldMessageListener.Instance.ParallelWorldCfg.Cont;
            _themeIndex = cfg.Themes.GetRandomIndex();
            TitleText.text = cfg.Themes[_themeIndex];
        }

        private void RefreshLeftTimes(int times,Button button)
        {
            SwitchCountText.text = string.Format(ParallelWorldMessageListener.Instance.StrCfgs.Cont.SwitchThemeCount,
            times);
            // Zero or negative counts stop the given button's clicks without hiding it.
            button.enabled = times >0;
        }

        private int GetCanChangeTimes()
        {
            var curTimes = Player.Instance.ParallelWorld.ChangeThemeTimes;
            var totalTimes = ParallelWorldMessageListener.Instance.GetChangeThemeTime();
            // Allowed switches for the app level minus switches used, clamped at zero: a total of
            // 3 with 5 used gives 0, not -2.
            return Mathf.Max(0,totalTimes - curTimes);
        }
    }
}
