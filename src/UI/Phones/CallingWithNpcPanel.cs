/*
 * Plays a scripted phone call with an NPC: CallingWith stores the chat info and shows the frame,
 * and OnEnable loads that NPC's chat content, starts the call clock and begins talking. Each turn
 * adds an NPC voice bubble, plays its audio, then offers a left and a right answer. Picking one
 * adds the player's text bubble and sends the choice; the result either schedules the next NPC
 * reply or ends the call. Bubbles come from two pools that are recycled when the frame is
 * disabled.
 */
using Auxiliary.Algorithm;
using Config.Script;
using DG.Tweening;
using Logics;
using Logics.Auxiliary.Audios;
using Logics.Players;
using NetMsg;
using System.Collections;
using UI.Common;
using UI.Dialog;
using UI.Widgets;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Phones
{
    public class CallingWithNpcPanel : Frame
    {
        public DialogScrollRect Scroll;
        public Text Times;

        public RectTransform AnswerRT;
        public ChooseButton LeftChose;
        public ChooseButton RightChose;
        public Text PhoneText;

        private NpcChatContent _content;
        private ChatNpcInfo _npcInfo;

        private FreeUsedList<DialogVoiceItem> _npcFuList;
        private FreeUsedList<TextDialogItem> _textFuList;
        private DialogVoiceItem _lastDialogVoiceItem;

        /// <summary>
        /// Reads the question id of the last entry in Choses, so Choses must hold at least one
        /// entry.
        /// </summary>
        private uint _currQId
        {
            get { return _npcInfo.Choses[_npcInfo.Choses.Count - 1].QuestionId; }
        }
        private StringCfg _strCfg
        {
            get { return PhoneManager.Instance.StrCfgs.Cont; }
        }
        private Config.Untils.LazyJsonCfg<ChatContentCfg> _chatContentCfg
        {
            get { return PhoneManager.Instance.ChatContentCfg; }
        }

        protected override void Awake()
        {
            base.Awake();
            _npcFuList = new FreeUsedList<DialogVoiceItem>(CreateVoiceItem);
            _textFuList = new FreeUsedList<TextDialogItem>(CreateTextItem);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _npcFuList.Dispose();
            _textFuList.Dispose();
        }

        /// <summary>
        /// Stops the call audio, empties both pools and the scroll, and turns the answer panel back
        /// to 180 degrees. That is the hidden pose RefreshChooseButton rotates away from.
        /// </summary>
        protected override void OnDisable()
        {
            base.OnDisable();
            Logic.Instance.AudioManager.Stop(AudioChannelType.Mutex);
            _npcFuList.Recycle();
            _textFuList.Recycle();
            Scroll.Clear();
            AnswerRT.localRotation = Quaternion.Euler(0f, 0f, 180f);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // _npcInfo must already be set by CallingWith when the panel is enabled; its NpcId
            // selects the chat content.
            _content = _chatContentCfg.Cont[(int)_npcInfo.NpcId];
            Times.text = "00:00";
            Times.color = new Color(255f, 255f, 255f, 255f);
            PhoneText.text = _npcInfo.NpcId.ToString();
            StartCoroutine(TimeTicker());
            BeginTalking();
        }

        public void CallingWith(ChatNpcInfo info)
        {
            _npcInfo = info;
            Show();
        }

        private void BeginTalking()
        {
            var currId = _currQId;
            // A question id with no content ends the call at once instead of playing a first line.
            if (_content.IsValidId(currId))
            {
                AddVoiceItem(_content[currId].Infos[0].Info);
            }
            else
            {
                EndConversation();
            }
        }

        /// <summary>
        /// The choice buttons are refreshed only after the voice clip's playback task completes.
        /// </summary>
        private async void AddVoiceItem(string voiceName)
        {
            var voiceItem = _npcFuList.Alloc();
            voiceItem.gameObject.SetActive(true);
            voiceItem.PlayAnimation();
            Scroll.AddNewItem(voiceItem);
            _lastDialogVoiceItem = voiceItem;
            await Logic.Instance.AudioManager.Play(AudioChannelType.Mutex, voiceName);

            RefreshChooseButton();
        }

        private void AddTextItem(string voiceName)
        {
            var textItem = _textFuList.Alloc();
            textItem.Display(voiceName);
            textItem.gameObject.SetActive(true);
            Scroll.AddNewItem(textItem);
        }

        private void RefreshChooseButton()
        {
            _lastDialogVoiceItem.StopAnimation();
            var chat = _content[_currQId];
            // If either answer text is empty, no choice is offered and the call ends.
            if (chat.Left == string.Empty || chat.Right == string.Empty)
            {
                EndConversation();
                return;
            }
            LeftChose.Refresh(NpcChatChoseType.Left, chat.Left, MakeChoose);
            RightChose.Refresh(NpcChatChoseType.Right, chat.Right, MakeChoose);

            // Rotates the answer panel from 180 to 360 degrees over half a second to reveal the
            // choices; MakeChoose turns it back.
            AnswerRT.DOLocalRotate(new Vector3(0f, 0f, 360f), 0.5f, RotateMode.Fast);
        }

        private async void MakeChoose(string answer, NpcChatChoseType type)
        {
            AnswerRT.DOLocalRotate(new Vector3(0f, 0f, 180f), 0.5f, RotateMode.Fast);
            AddTextItem(answer);
            var chat = Player.Instance.Chat;
            var choseInfo = await chat.MakeChoseAsync(_npcInfo.NpcId, type);
            chat.ApplyChoseReq(_npcInfo.NpcId, choseInfo.Next, type);
            switch (choseInfo.Result)
            {
                case NpcChatChoseResult.Success:
                    // The pause before the NPC replies scales at six characters per second, capped
                    // at 1.5 s. A 6-character answer waits 1 s; a 12-character answer waits 1.5 s
                    // instead of 2.
                    var time = Mathf.Min(answer.Length / 6f, 1.5f);
                    IEnumerator ReplyAfterAnswer()
                    {
                        //等待玩家自己说完
                        yield return new WaitForSeconds(time);
                        AddVoiceItem(_content[_currQId].Infos[0].Info);
                    }
                    StartCoroutine(ReplyAfterAnswer());
                    break;
                case NpcChatChoseResult.NotOnline:
                    await MessageBox.ShowCommon(_strCfg.CPROffline);
                    EndConversation();
                    break;
                case NpcChatChoseResult.NotFriend:
                    await MessageBox.ShowCommon(_strCfg.NotFriend);
                    EndConversation();
                    break;
                case NpcChatChoseResult.End:
                    await MessageBox.ShowCommon(_strCfg.NpcEnd);
                    EndConversation();
                    break;

            }

        }

        private void EndConversation()
        {
            // Stops the clock and any pending reply coroutine so nothing is added after the call
            // ends. Wait then backs out of the frame one second later.
            StopAllCoroutines();
            Times.color = new Color(195f, 0f, 0f, 255f);
            Times.text = _strCfg.Stop;
            StartCoroutine(Wait());
        }

        /// <summary>
        /// Updates the clock once per second from the time since start; 125 seconds shows 02:05,
        /// and minutes keep counting past 59. The loop never exits on its own and is stopped by
        /// StopAllCoroutines.
        /// </summary>
        IEnumerator TimeTicker()
        {
            var beginTime = Time.time;
            var wait = new WaitForSeconds(1f);
            for (int i = 0; ; i++)
            {
                yield return wait;
                var time = (int)(Time.time - beginTime);
                Times.text = string.Format("{0:D2}:{1:D2}", time / 60, time % 60);
            }
        }

        private static IEnumerator Wait()
        {
            yield return new WaitForSeconds(1f);
            FrameStack.Backtrack();
        }

        /// <summary>
        /// Pool factories that load the bubble prefabs from the phone manager's bundle. Text items
        /// are initialized once, on creation.
        /// </summary>
        private DialogVoiceItem CreateVoiceItem()
        {
            return Object.Instantiate(PhoneManager.Instance.Asset.LoadAsset<GameObject>("DialogVoiceItem")).GetComponent<DialogVoiceItem>();
        }

        private TextDialogItem CreateTextItem()
        {
            var item = Object.Instantiate(PhoneManager.Instance.Asset.LoadAsset<GameObject>("RightTextDialogItem")).GetComponent<TextDialogItem>();
            item.Initialize();
            return item;
        }
    }
}
