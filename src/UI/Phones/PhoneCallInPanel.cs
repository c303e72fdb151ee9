/*
 * Shows the incoming-call popup as a lazily built singleton. The first CallIn loads the phone
 * bundle, instantiates the prefab on top of the canvas and wires the buttons; later calls reuse
 * that instance. Each call fills in the caller, loops the call-in ring and logs a received call.
 * Picking up sends an accept and opens the phone app's player-call panel, while any backtrack
 * without a pick-up sends a reject. When resumed, the panel backtracks and arms a 180-second timer
 * that destroys it, re-arming while it is still in the frame stack.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Logics;
using Logics.Players;
using Config.Manager;
using Logics.Auxiliary.Audios;
using Logics.Auxiliary.TimeUtils;
using NetMsg;
using UI.Widgets;
using UI.Common;
using Config.Script;
using Config.Untils;

namespace UI.Phones
{
    public class PhoneCallInPanel : Frame, IMessageListener
    {
        public Text Name;
        public Text PhoneNumber;
        public Image Head;
        public Button PickUpButton;
        public Button HangUpButton;

        private LazyScriptCfg<PhoneCfg> _SpecialNumCfg;
        private LazyScriptCfg<HeadCfgs> _headCfg;
        private LazyAssetBundle _phoneAsset;

        /// <summary>
        /// Reset to false by each CallIn and set to true only by a pick-up; OnBacktrack reads it to
        /// decide whether to send a reject.
        /// </summary>
        private bool _hasChoose;

        private static PhoneCallInPanel _instance;
        private const float _cacheTime = 180f;
        //缓存3分钟的关闭时处理
        private RemoveableTimerIndex _cacheTimerIndex;
        private static PhoneCallInPanel Instance
        {
            get
            {
                // Unity's overloaded null check is also true after the object is destroyed, so the
                // next call rebuilds the panel.
                if (_instance == null)
                {
                    var asset = new LazyAssetBundle("ui", "phone");
                    var prefab = UnityEngine.Object.Instantiate(asset.LoadAsset<GameObject>("PhoneCallInPanel"), UICanvasHelper.Canvas.transform, false);
                    // Moved to the last sibling so the popup draws above the other canvas
                    // children.
                    prefab.transform.SetAsLastSibling();
                    _instance = prefab.GetComponent<PhoneCallInPanel>();
                    // The bundle handle passes to the instance, which disposes it in OnDestroy.
                    _instance.Initialize(asset);
                }

                return _instance;
            }
        }

        private void Initialize(LazyAssetBundle asset)
        {
            _phoneAsset = asset;

            _SpecialNumCfg = new LazyScriptCfg<PhoneCfg>();
            _headCfg = new LazyScriptCfg<HeadCfgs>();

            PickUpButton.onClick.AddListener(OnPickUpClick);
            HangUpButton.onClick.AddListener(FrameStack.Backtrack);
        }

        public override void OnResume()
        {
            base.OnResume();

            // Returning to this panel closes it and starts the countdown to destruction.
            FrameStack.Backtrack();
            StartTimer();

        }

        public override void OnBacktrack()
        {
            base.OnBacktrack();

            // Covers both the hang-up button and a remote hang-up notice; after a pick-up no
            // reject is sent.
            if (_hasChoose == false)
                Player.Instance.Phone.ReplyCallReq(false);

            Logic.Instance.AudioManager.Stop(AudioChannelType.Mutex);

        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Cancels a pending timer so that Clear is not left scheduled against this destroyed
            // panel.
            ClearTimer();

            // Clears the static so the Instance getter builds a fresh panel next time.
            _instance = null;

            _SpecialNumCfg.Dispose();
            _headCfg.Dispose();

            _phoneAsset.Dispose();
        }

        public static void CallIn(PlayerSummary summary)
        {
            Instance.InnerCallIn(summary);
        }

        private void InnerCallIn(PlayerSummary summary)
        {
            // A new call arriving during the countdown cancels it, so the reused panel is not
            // destroyed mid-ring.
            ClearTimer();

            Name.text = summary.Name;
            PhoneNumber.text = summary.PlayerId.ToString();
            // HeadIndex is used directly as the key into the head config.
            Head.sprite = _headCfg.Cont[(int)summary.HeadIndex].HeadIcon;
            Show();

            _hasChoose = false;

            // Not awaited; the ring loops until a pick-up or OnBacktrack stops the Mutex channel.
            Logic.Instance.AudioManager.Play(AudioChannelType.Mutex, _SpecialNumCfg.Cont.CallIn, true);

            Player.Instance.Phone.AddCallRecord(summary.Name, summary.PlayerId, summary.HeadIndex, TrafficRecordType.Recved);
        }

        private void OnPickUpClick()
        {
            Logic.Instance.AudioManager.Stop(AudioChannelType.Mutex);

            // Set before the reply goes out so the later OnBacktrack does not also send a reject.
            _hasChoose = true;
            Player.Instance.Phone.ReplyCallReq(true);

            // The caller id is read back from the displayed number.
            long id = long.Parse(PhoneNumber.text);
            // The window returned for the phone app is cast to PhoneManager; the cast throws if it
            // is any other type.
            var wind = (PhoneManager)WindowManager.Show(AppType.Phone);
            wind.CallingWithPlayerPanel.CallIn(id, Head.sprite);
        }

        private void StartTimer()
        {
            // One-shot timer that calls Clear; the stored index lets ClearTimer cancel it.
            _cacheTimerIndex = TimerWheel.AddRemoveableTimer(_cacheTime, Clear, false);
        }

        private void ClearTimer()
        {
            if (_cacheTimerIndex == null) return;
            TimerWheel.RemoveableTimer(_cacheTimerIndex);
            _cacheTimerIndex = null;
        }

        private void Clear()
        {
            // A panel still in the frame stack can come back, so the timer is re-armed instead;
            // one still stacked at 180 s is checked again at 360 s.
            if (IsInFrameStack)
            {
                _cacheTimerIndex = TimerWheel.AddRemoveableTimer(_cacheTime, Clear, false);
                return;
            }

            Destroy(gameObject);
        }

        /// <summary>
        /// 监听消息结果
        /// </summary>
        public MsgSetEnum MsgSetEnum
        {
            get { return MsgSetEnum.Phone; }
        }
        /// <summary>
        /// 收到消息
        /// </summary>
        public void Dispatch(MsgSetEnum a, uint messageTag, NetWorkMsg.IUnPackable iUnPackable)
        {
            PhoneEnum tag = (PhoneEnum)messageTag;
            switch (tag)
            {
                // 对方挂断电话
                case (PhoneEnum.NoticeHangUpP):
                    // Only while it rings: after a pick-up, the live call panel ends the call.
                    if (IsVisible)
                        FrameStack.Backtrack();
                    break;
            }
        }
    }
}
