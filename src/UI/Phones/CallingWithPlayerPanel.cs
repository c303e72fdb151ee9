/*
 * Runs the in-call screen. CallIn and CallingWith set the peer's head icon and show the panel;
 * when the peer is not a contact, they also start the quiz as answerer or questioner. Holding the
 * voice button records audio, pauses background music, notifies the server and adds a right-side
 * bubble that is filled or removed on release. Phone messages from the server drive the left-side
 * bubbles and remote hang-up. Four pools are built in Awake, returned on disable and disposed on
 * destroy. A coroutine ticks the mm:ss timer, and disabling the panel sends the hang-up request.
 */
using Auxiliary.Algorithm;
using Auxiliary.Utils;
using Logics;
using Logics.Auxiliary.Audios;
using Logics.Players;
using System;
using System.Collections;
using System.Collections.Generic;
using UI.Chats;
using UI.Common;
using UI.Dialog;
using UI.Widgets;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Phones
{
    public class CallingWithPlayerPanel : Frame, IMessageListener
    {
        public Text CallTime;
        public Image Head;
        public DialogScrollRect Scroll;
        public PhoneVoiceButton VoiceButton;
        public Button HangUpButton;

        [SerializeField, Auxiliary.Attribute.FieldName("快问快答")]
        LightningRound _lightningRound;

        /// <summary>
        /// The bubble currently being filled for each side. It is set by the matching InputShow
        /// method and completed or freed by the matching VoiceShow method.
        /// </summary>
        PlayerDialogVoiceItem _leftVoiceItem; //左 语音
        PlayerDialogVoiceItem _rightVoiceItem; //右 语音
        VoiceRecorder _voiceRecorder;
        FreeUsedList<PlayerDialogVoiceItem> _leftVoiceList;
        FreeUsedList<PlayerDialogVoiceItem> _rightVoiceList;

        /// <summary>
        /// Read through the phone manager on every use rather than stored.
        /// </summary>
        Config.Script.StringCfg _strCfg
        {
            get
            {
                return PhoneManager.Instance.StrCfgs.Cont;
            }
        }

        public FreeUsedList<TextDialogItem> LeftTextList { get; private set; }
        public FreeUsedList<TextDialogItem> RightTextList { get; private set; }

        /// <summary>
        /// The pools are built here because OnDisable recycles all four and OnDestroy disposes
        /// them, so they must exist before either runs.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            _voiceRecorder = new VoiceRecorder();
            _leftVoiceList = new FreeUsedList<PlayerDialogVoiceItem>(CreateLeftVoiceItem);
            _rightVoiceList = new FreeUsedList<PlayerDialogVoiceItem>(CreateRightVoiceItem);

            LeftTextList = new FreeUsedList<TextDialogItem>(CreateLeftTextItem);
            RightTextList = new FreeUsedList<TextDialogItem>(CreateRightTextItem);

            HangUpButton.onClick.AddListener(OnHangUpCall);

            // Press and release of the voice button map to starting and stopping the recorder.
            VoiceButton.Initialize(StartVoiceRecorder, StopVoiceRecorder);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            StopAllCoroutines();

            _leftVoiceList.Dispose();
            LeftTextList.Dispose();

            _rightVoiceList.Dispose();
            RightTextList.Dispose();
        }
        protected override void OnEnable()
        {
            base.OnEnable();

            CallTime.color = new Color(255, 255, 255, 255);
            // Each enable resets the display and starts a fresh count from zero.
            CallTime.text = "00:00";

            StartCoroutine(CalculateCallTime());
        }
        protected override void OnDisable()
        {
            base.OnDisable();

            // Disabling the panel by any route sends the hang-up request, empties the scroll and
            // stops any recording in progress.
            Player.Instance.Phone.HangUpPhoneReq();
            Scroll.Clear();
            _voiceRecorder.Stop();

            _leftVoiceList.Recycle();
            _rightVoiceList.Recycle();
            LeftTextList.Recycle();
            RightTextList.Recycle();
        }

        public void CallIn(long playerId, Sprite headSprite)
        {
            SetPlayerHeadIcon(playerId, headSprite);
            Display(playerId, LightningRound.RoleType.Answerer);
        }
        public void CallingWith(long playerId, Sprite headSprite = null)
        {
            SetPlayerHeadIcon(playerId, headSprite);
            Display(playerId, LightningRound.RoleType.Questioner);
        }
        /// <summary>
        /// Show runs at once, and the quiz check resumes only after the contact lookup completes.
        /// The quiz opens only for a peer whose id is not among the contacts.
        /// </summary>
        async void Display(long playerId, LightningRound.RoleType type)
        {
            Show();

            var contacts = await Player.Instance.Phone.GetContactInfosAsync(true);
            if (!contacts.ContainsKey(playerId))
                _lightningRound.Display(type);
        }

        PlayerDialogVoiceItem CreateLeftVoiceItem()
        {
            return GameObject.Instantiate(
                PhoneManager.Instance.Asset
                .LoadAsset<GameObject>("LeftPlayDialogVoice"))
                .transform.GetComponent<PlayerDialogVoiceItem>();
        }
        PlayerDialogVoiceItem CreateRightVoiceItem()
        {
            return GameObject.Instantiate(
                PhoneManager.Instance.Asset
                .LoadAsset<GameObject>("RightPlayDialogVoice"))
                .transform.GetComponent<PlayerDialogVoiceItem>();
        }
        TextDialogItem CreateLeftTextItem()
        {
            // Text items get Initialize once at creation; voice items need no such step.
            var item = GameObject.Instantiate(PhoneManager.Instance.Asset.LoadAsset<GameObject>("LeftTextDialogItem")).transform.GetComponent<TextDialogItem>();
            item.Initialize();
            return item;
        }
        TextDialogItem CreateRightTextItem()
        {
            var item = GameObject.Instantiate(PhoneManager.Instance.Asset.LoadAsset<GameObject>("RightTextDialogItem")).transform.GetComponent<TextDialogItem>();
            item.Initialize();
            return item;
        }
        /// <summary>
        /// Adds a placeholder bubble that plays an input animation while the local player records;
        /// its content arrives in RightVoiceShow.
        /// </summary>
        void RightVoiceInputShow()
        {
            _rightVoiceItem = _rightVoiceList.Alloc();
            _rightVoiceItem.DisplayInputAnimation();
            _rightVoiceItem.gameObject.SetActive(true);
            Scroll.AddNewItem(_rightVoiceItem);
        }
        /// <summary>
        /// A null sample array frees the placeholder and restores the scroll's previous height.
        /// Otherwise the bubble takes the samples and the scroll resizes its last item to fit.
        /// </summary>
        void RightVoiceShow(float[] info)
        {
            if (info == null)
            {
                _rightVoiceList.Free(_rightVoiceItem);
                Scroll.ResetToLastHeight();
                return;
            }
            _rightVoiceItem.SetData(info);
            Scroll.ResizeLastItem(_rightVoiceItem);
        }
        void LeftVoiceInputShow()
        {
            _leftVoiceItem = _leftVoiceList.Alloc();
            _leftVoiceItem.DisplayInputAnimation();
            _leftVoiceItem.gameObject.SetActive(true);
            Scroll.AddNewItem(_leftVoiceItem);
        }
        /// <summary>
        /// Mirrors RightVoiceShow for the remote side, except that an empty array, rather than
        /// null, removes the placeholder.
        /// </summary>
        void LeftVoiceShow(float[] info)
        {
            if (info.Length == 0)
            {
                _leftVoiceList.Free(_leftVoiceItem);
                Scroll.ResetToLastHeight();
                return;
            }
            _leftVoiceItem.SetData(info);
            Scroll.ResizeLastItem(_leftVoiceItem);
        }
        void StartVoiceRecorder()
        {
            // Background audio stays paused for the length of the recording and resumes in
            // StopVoiceRecorder.
            Logic.Instance.AudioManager.Pause(AudioChannelType.Background);

            Player.Instance.Phone.BeginSpeakReq();
            _voiceRecorder.Start();

            RightVoiceInputShow();
        }
        void StopVoiceRecorder()
        {
            Logic.Instance.AudioManager.Play(AudioChannelType.Background);

            // The samples returned here are converted to a buffer for the server and then shown in
            // the local bubble.
            var info = _voiceRecorder.Stop();

            if (info == null)
            {
                MessageBox.ShowCommon(_strCfg.RecordHint, 0f);
            }
            var buffer = _voiceRecorder.DataToBuffer(info);
            Player.Instance.Phone.VoiceInfoReq(buffer);

            RightVoiceShow(info);
        }
        async void SetPlayerHeadIcon(long playerId, Sprite headSprite)
        {
            // Without a given sprite, the head is looked up among contacts; a non-contact falls
            // back to head index 0.
            if (headSprite == null)
            {
                var allContacts = await Player.Instance.Phone.GetContactInfosAsync(true);
                int albumIndex = 0;
                if (allContacts.TryGetValue(playerId, out var contactInfo))
                {
                    albumIndex = contactInfo.HeadIndex;
                }

                headSprite = PhoneManager.Instance.GetHeadSprite(albumIndex);
            }
            Head.sprite = headSprite;
        }
        void OnHangUpCall()
        {
            StopAllCoroutines(); // the call timer would overwrite the stop text
            CallTime.color = new Color(195, 0, 0, 255);
            CallTime.text = _strCfg.Stop;

            _lightningRound.Hide();

            // The stop text stays for one second, after which a UI timer returns to the previous
            // frame.
            Logics.Auxiliary.TimeUtils.TimerWheel.AddUiTimer(1f, FrameStack.Backtrack, false);
        }
        void OnVoiceInfoMsg(NetMsg.NoticeVoiceInfoP msg)
        {
            // Bytes from the server are converted back into samples for the left bubble.
            var info = _voiceRecorder.ByteToData(msg.Info);
            LeftVoiceShow(info);
        }
        IEnumerator CalculateCallTime()
        {
            // Elapsed time is measured from the moment the coroutine started, with one update per
            // second.
            var time = Time.time;
            var wait = new WaitForSeconds(1f);
            while (true)
            {
                yield return wait;
                // Example: started at 10.4, checked at 85.4, so 85 - 10.4 = 74.6. The minutes are
                // (int)(74.6/60) = 1 and the seconds are (int)(74.6%60) = 14, giving "01:14".
                float detaltime = (int)Time.time - time;
                CallTime.text = string.Format("{0:D2}:{1:D2}", (int)(detaltime / 60), (int)(detaltime % 60));
            }
        }

        /// <summary>
        /// Listens to the phone message set; Dispatch acts on three tags and ignores every other
        /// tag.
        /// </summary>
        public NetMsg.MsgSetEnum MsgSetEnum => NetMsg.MsgSetEnum.Phone;
        public void Dispatch(NetMsg.MsgSetEnum a, uint messageTag, NetWorkMsg.IUnPackable iUnPackable)
        {
            switch ((NetMsg.PhoneEnum)messageTag)
            {
                case NetMsg.PhoneEnum.NoticeHangUpP:
                    // Only during a call: a caller hanging up before the pick-up is the call-in panel's.
                    if (IsVisible)
                        OnHangUpCall();
                    break;
                case NetMsg.PhoneEnum.NoticeSpeakP:
                    // The remote side started speaking, so its placeholder bubble appears before
                    // the voice data arrives.
                    LeftVoiceInputShow();
                    break;
                case NetMsg.PhoneEnum.NoticeVoiceInfoP:
                    OnVoiceInfoMsg((NetMsg.NoticeVoiceInfoP)iUnPackable);
                    break;
            }
        }
    }
}
