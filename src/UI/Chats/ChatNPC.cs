/*
 * Runs a scripted phone-style chat between the player and one NPC, driven by the NPC's chat record
 * and a content config keyed by question id. Display fetches the record and shows the frame, and
 * OnEnable then replays the stored history and offers the current left/right choice. A pick goes
 * to the server, and on success the NPC's next lines play out with typing delays and optional
 * offline pauses. Bubbles come from two pools, one for each side. _lastChatInfo tracks the newest
 * line and is saved when the frame is disabled, and the pending delays are cancelled at that
 * point.
 */
using System.Collections.Generic;
using Auxiliary.Algorithm;
using Auxiliary.Awaiters;
using Config.Script;
using Config.Untils;
using DG.Tweening;
using DataBases;
using DataBases.Defines;
using Logics;
using Logics.Auxiliary;
using Logics.Players;
using NetMsg;
using Extensions;
using Logics.Auxiliary.Audios;
using Logics.Gates;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using NetWorkMsg;
using UI.Common;
using UI.Widgets;
using UI.Widgets.Radio.Radios;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Chats
{
    /// <summary>
    /// Acts as a radio group for its items and as a listener for task messages, which it turns into
    /// reminder pop-ups.
    /// </summary>
    public class ChatNPC : Frame, IRadioGroupable,IMessageListener
    {
        public IRadioItemable LastSelected { get; private set; }
        public GameObject PictureObj;
        public RectTransform ChooseBarRT;
        public UI.Dialog.DialogScrollRect ScrollRect;
        /// <summary>
        /// Awake uses fixed slots here: index 0 is the choice bar, index 1 the gift button, and
        /// index 2 the object OnGiftClick reveals.
        /// </summary>
        public List<GameObject> GoList;
        public Phones.ChooseButton ChooseBtL;
        public Phones.ChooseButton ChooseBtR;

        private Config.Script.StringCfg _strCfg => ChatManager.Instance.StrCfgs.Cont;
        private RectTransform _chooseBarRT;
        /// <summary>
        /// Holds the canvas groups of GoList[1] onward, so _cgList[0] belongs to the gift button
        /// and _cgList[1] to GoList[2].
        /// </summary>
        private List<CanvasGroup> _cgList;
        private Button _giftBt;
        private Button _pictureButton;

        private NpcChatContent _contentCfg;
        private NetMsg.ChatNpcInfo _chatNpcInfo;
        private LazyScriptCfg<TaskCfgs> _taskCfg;
        private FreeUsedList<NpcChatHeadDialogItem> _npcFreeUsedList;
        private FreeUsedList<NpcChatHeadDialogItem> _playerFreeUsedList;
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Holds the newest line shown in this session, the NPC's name and head, and the time;
        /// OnDisable writes it to the database.
        /// </summary>
        private LastChatInfo _lastChatInfo;
        /// <summary>
        /// Used as the pause before each NPC line and after a successful choice.
        /// </summary>
        private float _speakingInterval;

        protected override void Awake()
        {
            base.Awake();
            var mgr = ChatManager.Instance;
            _cgList = new List<CanvasGroup>();
            _chooseBarRT = GoList[0].transform.GetComponent<RectTransform>();
            _giftBt = GoList[1].transform.GetComponent<Button>();
            _pictureButton = PictureObj.GetComponent<Button>();
            for (int i = 1; i < GoList.Count; i++)
            {
                _cgList.Add(GoList[i].transform.GetComponent<CanvasGroup>());
            }

            // Fades every group to zero at once and deactivates all GoList objects, so the gift UI
            // starts hidden.
            HideCg();
            _giftBt.onClick.AddListener(OnGiftClick);
            // Clicking the full-size picture closes it.
            _pictureButton.onClick.AddListener(() => { PictureObj.SetActive(false); });
            _taskCfg = new LazyScriptCfg<TaskCfgs>();
            // Each pool gets its own factory, so NPC bubbles use the left prefab and player
            // bubbles the right prefab.
            _npcFreeUsedList = new FreeUsedList<NpcChatHeadDialogItem>(CreateNpcDialogItem);
            _playerFreeUsedList = new FreeUsedList<NpcChatHeadDialogItem>(CreatePlayerDialogItem);
            _lastChatInfo = new LastChatInfo();
            _speakingInterval = mgr.ChatCfg.Cont.SpeakingInterval;
        }

        protected override async void OnEnable()
        {
            base.OnEnable();
            // Reads _chatNpcInfo, so Display must already have assigned it before the frame is
            // enabled.
            Player.Instance.Chat.ChattingWith(ChatType.Npc, _chatNpcInfo.NpcId);
            _contentCfg = ChatManager.Instance.ChatContentCfg.Cont[(int)_chatNpcInfo.NpcId];
            // A fresh token source each session; the awaited delays use it, and OnDisable cancels
            // it so that pending waits stop.
            _cancellationTokenSource = new CancellationTokenSource();
            // Rebuilds the history first and then offers the current choice.
            await InitDialogueAsync();
        }



        protected override void OnDisable()
        {
            base.OnDisable();
            Player.Instance.Chat.ExitChatting();
            _npcFreeUsedList.Recycle();
            _playerFreeUsedList.Recycle();
            ChatManager.Instance.TextTipItem.Recycle();
            ScrollRect.Clear();
            // Cancelling stops the waits in any NPC reply or offline pause that is still running.
            _cancellationTokenSource.Cancel();
            Logic.Instance.AudioManager.Stop(AudioChannelType.Mutex);

            // Stays empty when nothing new was shown, for example when only replayed history
            // without an update happened, so nothing is saved or broadcast.
            if (_lastChatInfo.Content != string.Empty)
            {
                DataBase.UpdateLastChatInfo(_lastChatInfo);
                Notifier.Dispatch(Notice.NewChatInfo);
                // The next chat starts with nothing to save.
                _lastChatInfo.Content = string.Empty;
            }
        }

        public override void Show()
        {
            base.Show();
            var mgr = ChatManager.Instance;
            var typeId = (int)_chatNpcInfo.NpcId;
            var cfg = mgr.NpcCfg.Cont[typeId];
            mgr.SetPanelTitle(cfg.Name);

            _lastChatInfo.Name = cfg.Name;
            // Packs the chat type and NPC type id into one key for the stored last-chat entry.
            _lastChatInfo.TypeId = LastChatInfo.MakeTypeId(ChatType.Npc, typeId);
            _lastChatInfo.Head = cfg.Head;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _npcFreeUsedList.Dispose();
            _playerFreeUsedList.Dispose();
            _taskCfg.Dispose();
        }

        public async void Display(int id)
        {
            // _chatNpcInfo is assigned before Show, so the record is in place for OnEnable.
            var chatList = await Player.Instance.Chat.GetNpcChatInfoAsync();
            _chatNpcInfo = chatList[id];
            Show();
        }

        private async Task InitDialogueAsync()
        {
            // Replays every stored exchange in order, passing the last index so the final entries
            // can act differently.
            for (int i = 0; i < _chatNpcInfo.Choses.Count; i++)
            {
                var chatInfo = _chatNpcInfo.Choses[i];
                await LoadChatInfo(chatInfo, i, _chatNpcInfo.Choses.Count - 1);
            }
            // The last stored question is still open, so its choices are offered after the replay.
            DisplayPlayerDialogue();
        }

        private async Task CheckRestring()
        {
            // Restring holds an absolute server time when the NPC comes back. If it is still
            // ahead, the offline notice waits out the rest; otherwise both notices are shown at
            // once.
            if (_chatNpcInfo.Restring != 0 && _chatNpcInfo.Restring > Gate.ServerTime)
            {
                // updateCache is false because Restring already holds the return time.
                await ShowOfflineMessage((int)(_chatNpcInfo.Restring - Gate.ServerTime), false);
            }
            else
            {
                ShowOnlineStateRecord();
            }
        }

        private async Task DisplayNpcDialogueAsync()
        {
            // The newest stored choice carries the question the NPC is now answering; an id
            // missing from the config ends the reply quietly.
            var id = _chatNpcInfo.Choses.Last().QuestionId;
            if (!_contentCfg.IsValidId(id))
            {
                return;
            }

            var content = _contentCfg[id];
            var contentInfos = content.Infos;
            for (int i = 0; i < contentInfos.Length; i++)
            {
                // Each line first appears as a typing bubble, waits the speaking interval, then
                // shows its content and is resized to fit.
                var item = GetNpcDialogItem(true);
                var info = contentInfos[i];
                await (_speakingInterval, _cancellationTokenSource);
                item.StopInputAnimation();
                SetNpcChatInfo(item, info);
                ScrollRect.ResizeLastItem(item);
            }

            if (content.OfflineTime != 0)
            {
                // ShowOfflineMessage stores the return time, so a chat reopened during the pause
                // resumes the wait through CheckRestring.
                await ShowOfflineMessage(content.OfflineTime);
            }

            DisplayPlayerDialogue();
        }

        private void DisplayPlayerDialogue()
        {
            var lastChoose = _chatNpcInfo.Choses.Last();
            var id = lastChoose.QuestionId;
            if (!_contentCfg.IsValidId(id))
            {
                return;
            }

            var content = _contentCfg[id];
            // The player's bubble is added now with a typing animation and is filled in once a
            // choice is made.
            var item = GetPlayerDialogItem();
            // The choice buttons are re-enabled with each question's bubble, pooled or new.
            ChooseBtL.SetEnable(true);
            ChooseBtR.SetEnable(true);
            ChooseBarRT.gameObject.SetActive(true);
            ChooseBarRT.anchoredPosition = Vector2.zero;
            ChooseBarRT.DOAnchorPosY(0, 1);
            // Both callbacks capture the same waiting bubble and question content, so either
            // button fills that bubble.
            ChooseBtL.Refresh(NpcChatChoseType.Left, content.Left, async (info, type) => { await PlayerChose(item, info, type, content); });
            ChooseBtR.Refresh(NpcChatChoseType.Right, content.Right, async (info, type) => { await PlayerChose(item, info, type, content); });
            // With isPlay and isUp both true, the tween plays backwards.
            PlayChooseBarAnimation(true, true);
        }

        private async Task PlayerChose(NpcChatHeadDialogItem item, string content, NpcChatChoseType type, ChatContent chatContent)
        {
            // Slides the bar down by its own height and disables both buttons, so no second choice
            // can be sent while the request is pending.
            var barSizeY = ChooseBarRT.sizeDelta.y;
            ChooseBarRT.DOAnchorPosY(-barSizeY, 1);
            ChooseBtL.SetEnable(false);
            ChooseBtR.SetEnable(false);
            SetPlayerDialogDes(item, content);
            UpdateLastChatInfo(content);
            // The bubble and the last-chat info are updated before the server answers.
            var result = await Player.Instance.Chat.MakeChoseAsync(_chatNpcInfo.NpcId, type);
            switch (result.Result)
            {
                case NpcChatChoseResult.Success:
                    // The local record is updated with the next question only on success, so
                    // DisplayNpcDialogueAsync reads the new last choice.
                    Player.Instance.Chat.ApplyChoseReq(_chatNpcInfo.NpcId, result.Next, type);
                    await (_speakingInterval, _cancellationTokenSource);
                    if (chatContent.OfflineTimeAfterChose != 0)
                    {
                        await ShowOfflineMessage(chatContent.OfflineTimeAfterChose);
                    }

                    await DisplayNpcDialogueAsync();
                    break;
                // For the non-success results a message box is shown, and the buttons stay
                // disabled.
                case NpcChatChoseResult.NotOnline:
                    await MessageBox.ShowCommon(_strCfg.NotOnline);
                    break;
                case NpcChatChoseResult.NotFriend:
                    await MessageBox.ShowCommon(_strCfg.NotFriend);
                    break;
                case NpcChatChoseResult.End:
                    await MessageBox.ShowCommon(_strCfg.End);
                    break;
            }
        }

        private void UpdateLastChatInfo(string content, bool donotUpdate = false)
        {
            // Used during history replay so older lines never overwrite the newest entry.
            if (donotUpdate)
            {
                return;
            }

            _lastChatInfo.Content = content;
            _lastChatInfo.Time = Gate.ServerTime;
        }

        public void PlayChooseBarAnimation(bool isPlay, bool isUp)
        {
            // A new 0.3 s tween to y = -1075 is built on each call. Auto-kill is off, so it can be
            // played either way: forward when isPlay is true and isUp is false, backwards when
            // both are true. With isPlay false it switches to the gift button instead.
            var tweener = _chooseBarRT.DOMoveY(-1075f, 0.3f);
            tweener.SetAutoKill(false);
            if (isPlay && !isUp)
            {
                tweener.PlayForward();
            }
            else if (isPlay)
            {
                tweener.PlayBackwards();
            }
            else
                PlayGiftAnimation();
        }

        //打开礼物按钮
        void PlayGiftAnimation()
        {
            // Swaps the choice bar for the gift button and fades the button's group in.
            GoList[0].SetActive(false);
            GoList[1].SetActive(true);
            _cgList[0].DOFade(1, 0.3f);
        }

        void HideCg()
        {
            _cgList.ForEach(x => { x.DOFade(0, 0); });
            GoList.ForEach(x => { x.SetActive(false); });
        }

        void OnGiftClick()
        {
            // Shows the third GoList object and fades its canvas group, _cgList[1], in.
            GoList[2].SetActive(true);
            _cgList[1].DOFade(1, 0.3f);
        }

        //创建礼物按钮
        void CreatGiftButton(int id, Sprite icon, string name)
        {
            Object.Instantiate(ChatManager.Instance.UIAsset.LoadAsset<GameObject>("Gift")).transform
                .GetComponent<ChatGiftButton>().Init(this, id, icon, name);
        }

        void CreatTipsTimeGo(string str)
        {
            Object.Instantiate(ChatManager.Instance.UIAsset.LoadAsset<GameObject>("Tips_Time")).transform.GetChild(1)
                .GetComponent<UnityEngine.UI.Text>().text = str;
        }

        /// <summary>
        /// Pool factory for player bubbles.
        /// </summary>
        NpcChatHeadDialogItem CreatePlayerDialogItem()
        {
            // A player bubble gets the player's head and name once, when it is created.
            var mgr = ChatManager.Instance;
            var player = Player.Instance;
            var item = Object.Instantiate(mgr.UIAsset.LoadAsset<GameObject>("NpcChatHeadDialogItemR"))
                .GetComponent<NpcChatHeadDialogItem>();
            var headSprite = mgr.GetHeadSprite(player.Head);
            item.Initialize(this, headSprite, player.Name);
            return item;
        }

        NpcChatHeadDialogItem CreateNpcDialogItem()
        {
            var mgr = ChatManager.Instance;
            var item = Object.Instantiate(mgr.UIAsset.LoadAsset<GameObject>("NpcChatHeadDialogItemL"))
                .GetComponent<NpcChatHeadDialogItem>();
            // Sets the head and name of the NPC current at creation time; GetNpcDialogItem resets
            // them on every allocation.
            var cfg = mgr.NpcCfg.Cont[(int)_chatNpcInfo.NpcId];
            var headSprite = mgr.GetHeadSprite(cfg.Head);
            item.Initialize(this, headSprite, cfg.Name);
            return item;
        }

        void CreatGiftTips(string des)
        {
            Object.Instantiate(ChatManager.Instance.UIAsset.LoadAsset<GameObject>("Tips_Gift")).transform.GetChild(1)
                .GetComponent<UnityEngine.UI.Text>().text = des;
        }


        NpcChatHeadDialogItem GetNpcDialogItem(bool isNotInLoad = true)
        {
            var item = _npcFreeUsedList.Alloc();
            var cfg = ChatManager.Instance.NpcCfg.Cont[(int)_chatNpcInfo.NpcId];
            // A recycled NPC bubble may have been made for another NPC, so its head and name are
            // refreshed every time.
            item.SetRoleInfo(ChatManager.Instance.GetHeadSprite(cfg.Head), cfg.Name);
            item.gameObject.SetActive(true);
            // Live lines start at half scale, are added to the scroll view, grow to full size in
            // 0.2 s, are resized when the growth ends, and show the typing animation. In replay
            // (false) the caller adds the item without animation.
            if (isNotInLoad)
            {
                var rtf = item.GetComponent<RectTransform>();
                rtf.localScale = Vector3.one * 0.5f;
                ScrollRect.AddNewItem(item);
                rtf.DOScale(1, 0.2f).OnComplete(() => { ScrollRect.ResizeLastItem(item); });
                item.DisplayInputAnimation();
            }
            return item;
        }

        NpcChatHeadDialogItem GetPlayerDialogItem(bool isNotInLoad = true)
        {
            // Player bubbles keep the head and name set by CreatePlayerDialogItem and are not
            // refreshed.
            var item = _playerFreeUsedList.Alloc();
            item.gameObject.SetActive(true);
            if (isNotInLoad)
            {
                var rtf = item.GetComponent<RectTransform>();
                rtf.localScale = Vector3.one * 0.5f;

                ScrollRect.AddNewItem(item);
                rtf.DOScale(1, 0.2f).OnComplete(() => { ScrollRect.ResizeLastItem(item); });
                item.DisplayInputAnimation();
            }

            return item;
        }

        private void SetPlayerDialogDes(NpcChatHeadDialogItem item, string content)
        {
            // Ends the typing animation, shows the chosen text and resizes the bubble to fit.
            item.StopInputAnimation();
            item.Display(content);
            ScrollRect.ResizeLastItem(item);
        }

        public void DisplayPicture(Sprite picture)
        {
            PictureObj.SetActive(true);
            // The picture goes into the first child's Image; the click listener set in Awake hides
            // it again.
            PictureObj.GetChildComponent<Image>(0).sprite = picture;
        }

        void SetNpcChatInfo(NpcChatHeadDialogItem item, ContentInfo info, bool donotUpdate = false)
        {
            var mgr = ChatManager.Instance;
            // Text and URL lines are stored as their own text; voice and picture lines store a
            // placeholder string from the config instead. Video and Animation show nothing and
            // leave the last-chat info unchanged.
            switch (info.Type)
            {
                case ContentType.Text:
                    UpdateLastChatInfo(info.Info, donotUpdate);
                    item.Display(info.Type, info.Info);

                    break;
                case ContentType.Voice:
                    UpdateLastChatInfo(mgr.ChatCfg.Cont.Str.VoiceContent, donotUpdate);
                    item.DisplayVoice(info.Type, info.Info);

                    break;
                case ContentType.Picture:
                    UpdateLastChatInfo(mgr.ChatCfg.Cont.Str.PictureContent, donotUpdate);
                    // The picture is loaded from the UI asset bundle by the name held in the
                    // line's Info.
                    var picture = mgr.UIAsset.LoadAsset<Sprite>(info.Info);
                    item.DisplayPicture(info.Type, picture);
                    break;
                case ContentType.URL:
                    UpdateLastChatInfo(info.Info, donotUpdate);
                    item.Display(info.Type, info.Info);
                    item.Display(info.Type, info.Info);

                    break;
                case ContentType.Video:
                case ContentType.Animation:
                    break;
            }
        }

        private async Task LoadChatInfo(NpcChatChose chatInfos, int index, int end)
        {
            // Question ids missing from the content config are skipped, so their NPC lines and the
            // player reply are both left out.
            if (!_contentCfg.IsValidId(chatInfos.QuestionId))
            {
                return;
            }

            var infos = _contentCfg[chatInfos.QuestionId];
            await LoadNpcChatInfo(chatInfos.QuestionId, index, end);
            await LoadPlayerChatInfo(chatInfos, infos, index, end);
        }

        private async Task LoadNpcChatInfo(uint cfgId, int index, int end)
        {
            var content = _contentCfg[cfgId];
            for (int i = 0; i < content.Infos.Length; i++)
            {
                var info = content.Infos[i];
                var item = GetNpcDialogItem(false);
                // Only lines of the final entry (index == end) update the last-chat info.
                SetNpcChatInfo(item, info, index != end);
                ScrollRect.AddNewItem(item);
            }

            // Earlier offline pauses are shown as an instant offline/online notice pair. Example
            // with three entries (end = 2): index 0 gets the pair, index 1 gets nothing, index 2
            // goes through CheckRestring.
            if (index < end - 1 && content.OfflineTime != 0)
            {
                ShowOnlineStateRecord();
            }

            if (index == end && content.OfflineTime != 0)
            {
                await CheckRestring();
            }
        }

        private async Task LoadPlayerChatInfo(NpcChatChose chatInfos, ChatContent infos, int index, int end)
        {
            NpcChatHeadDialogItem item = null;
            // Each stored pick is replayed with the text of its side. With None, nothing is added,
            // and neither are offline notices.
            switch (chatInfos.Chose)
            {
                case NpcChatChoseType.Left:
                    item = GetPlayerDialogItem(false);
                    item.Display(infos.Left);
                    break;
                case NpcChatChoseType.Right:
                    item = GetPlayerDialogItem(false);
                    item.Display(infos.Right);
                    break;
                case NpcChatChoseType.None:
                    return;
            }

            ScrollRect.AddNewItem(item);
            // Offline pauses after a choice are offset by one from the NPC's. With end = 2: index
            // 0 gets the instant pair, index 1 goes through CheckRestring, index 2 gets nothing.
            if (index <= end - 2 && infos.OfflineTimeAfterChose != 0)
            {
                ShowOnlineStateRecord();
            }

            if (index == end - 1 && infos.OfflineTimeAfterChose != 0)
            {
                await CheckRestring();
            }
        }

        private void ShowOnlineStateTip(string context)
        {
            // Notice items come from a pool shared through ChatManager, which OnDisable recycles.
            var item = ChatManager.Instance.TextTipItem.Alloc();
            item.Display(context);
            ScrollRect.AddNewItem(item);
        }

        private async Task ShowOfflineMessage(int time, bool updateCache = true)
        {
            var mgr = ChatManager.Instance;
            var strCfg = mgr.ChatCfg.Cont.Str;
            var npcName = mgr.NpcCfg.Cont[(int)_chatNpcInfo.NpcId].Name;
            if (updateCache)
            {
                // Stores the absolute return time (server time plus time), so a later visit can
                // resume the rest of the wait.
                _chatNpcInfo.Restring = (uint)(Gate.ServerTime + time);
            }

            ShowOnlineStateTip(string.Format(strCfg.OfflieMessage, npcName));
            // Waits the full offline time, in the same units as Gate.ServerTime; the wait stops
            // when OnDisable cancels the token source.
            await ((float)time, _cancellationTokenSource);
            ShowOnlineStateTip(string.Format(strCfg.LoginMessage, npcName));
        }

        private void ShowOnlineStateRecord()
        {
            // Shows the same two notices as ShowOfflineMessage but with no wait, for pauses that
            // are already over.
            var mgr = ChatManager.Instance;
            var strCfg = mgr.ChatCfg.Cont.Str;
            string npcName = mgr.NpcCfg.Cont[(int)_chatNpcInfo.NpcId].Name;
            ShowOnlineStateTip(string.Format(strCfg.OfflieMessage, npcName));
            ShowOnlineStateTip(string.Format(strCfg.LoginMessage, npcName));
        }

        private void OnNewTaskMsg()
        {
            var cfg = _taskCfg.Cont;
            TaskReminder.Instance.ShowMessage(cfg.NewTaskTopTip, cfg.NewTaskBotTip);
        }

        private void OnCompleteTaskMsg(CompleteTaskP msg)
        {
            var cfg = _taskCfg.Cont;
            // Takes the task's name from its config entry, looked up by the message's config id,
            // and puts it into the top line of the reminder.
            var taskCfg = cfg[(int)msg.CfgId];
            TaskReminder.Instance.ShowMessage(string.Format(cfg.CompleteTaskTopTip, taskCfg.Name), cfg.CompleteTaskBotTip);
        }

        public void NotifySelected(IRadioItemable item)
        {

            // LastSelected is null before the first selection, so nothing is unselected then.
            LastSelected?.OnUnSelected();
            item.OnSelected();
            LastSelected = item;
        }

        #region IMessageListener

        /// <summary>
        /// Only messages in the Task set are passed to Dispatch.
        /// </summary>
        public MsgSetEnum MsgSetEnum => MsgSetEnum.Task;

        public void Dispatch(MsgSetEnum setEnum, uint messageTag, IUnPackable iUnPackable)
        {
            // Only the new-task and complete-task tags are handled; any other tag does nothing.
            switch ((TaskEnum)messageTag)
            {
                case TaskEnum.NewTaskP:
                    OnNewTaskMsg();
                    
                    break;
                case TaskEnum.CompleteTaskP:
                    OnCompleteTaskMsg((CompleteTaskP)iUnPackable);
                    break;
            }
        }
        #endregion
    }
}
