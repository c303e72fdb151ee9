/*
 * Drives the outgoing-call screen. Call parses the dialed digits and looks them up among NPC chats
 * first; if there is no match, it treats them as a player id. The panel then fills the name, head
 * and number fields and plays tones on the Mutex audio channel. An NPC call hands off to NpcPanel
 * when the last chosen question id is valid. A player call is logged, checked against self-dial
 * and offline contacts, and then requested from the server. Dispatch later routes
 * NoticeReplyCallP, which either opens PlayerDialog with the number read back from PhoneText or
 * plays the off tone and backtracks.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using Logics;
using UI.Widgets;
using Logics.Auxiliary.Audios;
using Logics.Players;
using Config.Script;
using NetMsg;
using Config.Untils;

namespace UI.Phones
{
    public class OnThePhonePanel : Frame, IMessageListener
    {
        public CallingWithNpcPanel NpcPanel;
        public CallingWithPlayerPanel PlayerDialog;
        public Text PhoneText;
        public Text NameText;
        public Image HeadImg;
        public Button HangupBt;

        /// <summary>
        /// Supplies the CallOut and Off clips; it is created in Awake and disposed in OnDestroy.
        /// </summary>
        private LazyScriptCfg<PhoneCfg> _phoneCfg;

        protected override void Awake()
        {
            base.Awake();
            HangupBt.onClick.AddListener(OnHangupBt);
            _phoneCfg = new LazyScriptCfg<PhoneCfg>();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _phoneCfg.Dispose();
        }

        public override void OnResume()
        {
            // Coming back to this panel after something stacked above it closes it at once instead
            // of showing a stale call screen.
            FrameStack.Backtrack();
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            // Any ring, busy tone or voice left on the Mutex channel is stopped whenever the panel
            // goes inactive, which includes every Backtrack out of it.
            Logic.Instance.AudioManager.Stop(AudioChannelType.Mutex);
        }

        public async void Call(string phoneNumber)
        {
            Player player = Player.Instance;
            // Hangup stays disabled until a path enables it. CallNpc enables it at once;
            // CallPlayerAsync enables it only after the call request returns.
            HangupBt.interactable = false;

            // Throws on empty or non-digit text, so the dial display must hold digits only.
            long number = long.Parse(phoneNumber);
            var npcChats = await player.Chat.GetNpcChatInfoAsync();
            // NPC numbers take priority. The lookup uses the number cast to int, while the contact
            // lookup keeps the long; a number found in npcChats never triggers a contact fetch.
            if (npcChats.TryGetValue((int)number, out ChatNpcInfo npcInfo))
                await CallNpc(npcInfo);
            else
            {
                // Numbers that are not contacts still dial, with an empty name and head id 0, so
                // GetHeadSprite(0) must resolve.
                string playerName = string.Empty;
                int headId = 0;
                var contacts = await player.Phone.GetContactInfosAsync(true);
                if (contacts.TryGetValue(number, out ContactInfos cinfo))
                {
                    playerName = cinfo.Name;
                    headId = (int)cinfo.HeadIndex;
                }

                var headSprite = PhoneManager.Instance.GetHeadSprite(headId);
                await CallPlayerAsync(number, playerName, headSprite, headId);
            }
        }

        async Task CallNpc(ChatNpcInfo info)
        {
            Show();
            HangupBt.interactable = true;
            // 显示电话对方名字跟头像
            var manager = PhoneManager.Instance;
            // PhoneText shows the NPC config's Id rather than the dialed string.
            var cfg = manager.NpcCfgs.Cont[(int)info.NpcId];
            NameText.text = cfg.Name;
            HeadImg.sprite = manager.GetHeadSprite(cfg.Head);
            PhoneText.text = cfg.Id.ToString();

            var npcChatInfos = manager.ChatContentCfg.Cont[(int)info.NpcId];
            // The call connects only if the last recorded choice's question id is valid in this
            // NPC's chat content; otherwise the off tone plays once and the panel backtracks.
            // Last() throws on an empty Choses list.
            if (npcChatInfos.IsValidId(info.Choses.Last().QuestionId))
            {
                // Awaited with loop false, so NpcPanel starts the conversation only after the
                // call-out clip ends.
                await Logic.Instance.AudioManager.Play(AudioChannelType.Mutex, _phoneCfg.Cont.CallOut, false);
                NpcPanel.CallingWith(info);
            }
            else
            {
                await Logic.Instance.AudioManager.Play(AudioChannelType.Mutex, _phoneCfg.Cont.Off, false);
                FrameStack.Backtrack();
            }
        }

        public async Task CallPlayerAsync(long playerId, string playerName, Sprite headSprite, int headId)
        {
            Show();
            //显示正在拨号
            NameText.text = playerName;
            HeadImg.sprite = headSprite;
            PhoneText.text = playerId.ToString();

            AudioManager audioManager = Logic.Instance.AudioManager;
            // The ringback loops without being awaited, so the checks below run while it plays;
            // OnNoticeReplyCallMsg stops it when the call is accepted.
            audioManager.PlayNoWait(AudioChannelType.Mutex, _phoneCfg.Cont.CallOut, true);

            Player player = Player.Instance;
            // Dialing your own id plays the off tone and returns before any call record or request
            // is made.
            if (player.PlayerId == playerId)
            {
                await audioManager.Play(AudioChannelType.Mutex, _phoneCfg.Cont.Off, false);
                FrameStack.Backtrack();
                return;
            }
            // The record is added before the online check, so calls to offline contacts still
            // appear in the history.
            player.Phone.AddCallRecord(playerName, (ulong)playerId, (uint)headId, TrafficRecordType.Sended);

            var dict = await player.Phone.GetContactInfosAsync(true);
            // Only known contacts flagged offline are rejected locally; ids missing from the
            // contact list still go to the server.
            if (dict.TryGetValue(playerId, out ContactInfos info) && info.IsOnline == false)
            {
                await audioManager.Play(AudioChannelType.Mutex, _phoneCfg.Cont.Off, false);
                FrameStack.Backtrack();
                return;
            }

            // A Success result only keeps the panel open; the outcome of the call itself arrives
            // later as NoticeReplyCallP.
            CallPlayerP p = await player.Phone.CallPlayerAsync(playerId);

            HangupBt.interactable = true;
            if (p.Result != CallPlayerR.Success)
            {
                await audioManager.Play(AudioChannelType.Mutex, _phoneCfg.Cont.Off, false);
                FrameStack.Backtrack();
            }
        }

        //电话拨号界面显示的是对方的名字+头像+电话号码
        //点击挂电话，结束拨号
        private void OnHangupBt()
        {
            var player = Player.Instance;
            // The hang-up request goes out before the panel pops, and OnDisable then stops the
            // ringback.
            player.Phone.HangUpPhoneReq();

            FrameStack.Backtrack();
        }

        async void OnNoticeReplyCallMsg(NoticeReplyCallP msg)
        {
            // 接通了
            if (msg.Accept)
            {
                Logic.Instance.AudioManager.Stop(AudioChannelType.Mutex);
                // Recovers the callee id from the number CallPlayerAsync wrote into PhoneText, so
                // that text must still hold the id.
                long id = long.Parse(PhoneText.text);
                PlayerDialog.CallingWith(id, HeadImg.sprite);
            }
            else
            {
                await Logic.Instance.AudioManager.Play(AudioChannelType.Mutex, _phoneCfg.Cont.Off, false);

                FrameStack.Backtrack();
            }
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
            // Only NoticeReplyCallP is handled; other tags in the Phone set are ignored.
            PhoneEnum tag = (PhoneEnum)messageTag;

            switch (tag)
            {
                // 对方接听通话
                case (PhoneEnum.NoticeReplyCallP):
                    OnNoticeReplyCallMsg((NoticeReplyCallP)iUnPackable);
                    break;
            }
        }
    }
}
