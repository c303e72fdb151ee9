/*
 * Service panel with three toggles, each showing one page of ServerGoList and fading the matching
 * CanvasGroup. As a chat message listener, it rebuilds the notice list under GridList[3] from the
 * player's chat data when a GetSystemNoticeP message arrives and the notice version has changed.
 * It then sends the newest notice to NoticeTextScroll. Start builds the CanvasGroup list in the
 * same order as ServerGoList and creates the item pool, so ChooseShow and notice handling depend
 * on Start having run.
 */
using System.Collections.Generic;
using Config.Script;
using UnityEngine;
using UnityEngine.UI;
using Auxiliary.Algorithm;
using UI.Widgets;
using UI.Common;
using Logics;
using NetMsg;
using NetWorkMsg;
using Logics.Players;
using DG.Tweening;


namespace UI.Chats
{
    public class ChatTalverexServer : Frame, IMessageListener
    {
        //最新回音按钮
        public Toggle JournalToggle;
        //维修公告按钮
        public Toggle SecurityToggle;
        //无怨问卷按钮
        public Toggle DoubtToggle;
        //小边框网格
        public List<Transform> GridList;
        //主画面网格组
        public List<GameObject> ServerGoList;

        //主画面CanvasGroupList
        private List<CanvasGroup> _serverCGList;
        //自由列表
        private FreeUsedList<TalverexServerItem> _freeList;
        //版本
        private int _version;
        //监听
        public NetMsg.MsgSetEnum MsgSetEnum
        {
            // Names the Chat message set as the one this listener takes.
            get { return NetMsg.MsgSetEnum.Chat; }
        }
        //字库引用
        private StringCfg _strCfg
        {
            get { return ChatManager.Instance.StrCfgs.Cont; }
        }

        protected override void Start()
        {
            base.Start();
            _serverCGList = new List<CanvasGroup>();
            // Kept in step with ServerGoList so ChooseShow can use one index for both lists.
            for (int i = 0; i < ServerGoList.Count; i++)
            {
                var serverGo = ServerGoList[i];
                _serverCGList.Add(serverGo.transform.GetComponent<CanvasGroup>());
            }
            //初始界面隐藏
            HideUI();

            JournalToggle.onValueChanged.AddListener(OnJournalToggleClick);
            SecurityToggle.onValueChanged.AddListener(OnSecurityToggleClick);
            DoubtToggle.onValueChanged.AddListener(OnDoubtToggleClick);

            // Pooled notice items are created on demand and parented under GridList[3].
            _freeList = new FreeUsedList<TalverexServerItem>(CreatServerItem);
        }

        public override void Show()
        {
            base.Show();
            ChatManager.Instance.SetPanelTitle(_strCfg.TalverexServer);
        }

        public void Display()
        {
            Show();
        }

        public void Refresh()
        {

        }


        private TalverexServerItem CreatServerItem()
        {
            var item = Instantiate(ChatManager.Instance.UIAsset.LoadAsset<GameObject>("TalverexServerItem"));
            // GridList[3] is the grid that holds the notice list; ResetList checks the same entry.
            item.transform.SetParent(GridList[3],false);
            var scanItem = item.GetComponent<TalverexServerItem>();
            scanItem.Init();
            return scanItem;
        }


        //重置列表
        private void ResetList()
        {
            var oldList = GridList[3].GetComponentsInChildren<TalverexServerItem>();
            // An empty grid means nothing was allocated, so recycling is skipped.
            if(oldList.Length==0)
            {
                return;
            }
            _freeList.Recycle();
        }
        //生成文字
        private void CreatTalverexServerText(Transform grid, string str)
        {
            var item = Instantiate(ChatManager.Instance.UIAsset.LoadAsset<GameObject>("TalverexServerBt"));
            item.transform.SetParent(grid, false);
            var chatTalverexServerText = item.transform.GetComponent<ChatTalverexServerText>();
            chatTalverexServerText.Init(str);

        }

        //显示
        private void ChooseShow(int id)
        {
            for (int i = 0; i < ServerGoList.Count; i++)
            {
                if (i == id)
                {
                    ServerGoList[i].SetActive(true);
                }
                else
                {
                    ServerGoList[i].SetActive(false);
                }
            }

            for (int i = 0; i < _serverCGList.Count; i++)
            {
                if (i == id)
                {
                    // The chosen page fades to full alpha over 0.3 seconds; the others are set to
                    // 0.5 at once (duration 0) and are also deactivated above.
                    _serverCGList[i].DOFade(1, 0.3f);
                }
                else
                {
                    _serverCGList[i].DOFade(0.5f, 0);
                }
            }
        }

        //回音的开关
        private void OnJournalToggleClick(bool value)
        {
            // A toggle also fires when it turns off; only the one turning on switches the page.
            // Journal maps to page 0, Security to 1 and Doubt to 2.
            if (!value)
            {
                return;
            }
            ChooseShow(0);
        }


        //维护公告的开关
        private void OnSecurityToggleClick(bool value)
        {
            if (!value)
            {
                return;
            }
            ChooseShow(1);
        }

        private void OnDoubtToggleClick(bool value)
        {
            if (!value)
            {
                return;
            }
            ChooseShow(2);
        }

        //关闭已有UI界面
        public void HideUI()
        {
            for (int i = 0; i < ServerGoList.Count; i++)
            {
                ServerGoList[i].SetActive(false);
            }
        }

        //系统公告
        private void OnSystemNoticeMsg()
        {
            var chat = Player.Instance.Chat;
            // The notice list is rebuilt only when the chat's notice version differs from the one
            // last shown; _version starts at 0.
            if (_version == chat.SystemNoticeVersion)
            {
                return;
            }
            _version = chat.SystemNoticeVersion;
            // Earlier items go back to the pool before the new notices are allocated, so the list
            // does not grow with each update.
            ResetList();
            var messages = chat.SystemNoticeInfos;
            for (int i = 0; i < messages.Count; i++)
            {
                var item = _freeList.Alloc();
                item.Display(messages[i].Notice);
                item.gameObject.SetActive(true);
                // Only the last notice in the list is sent to the scrolling ticker.
                if (i == messages.Count - 1)
                {
                    NoticeTextScroll.Instance.Refresh(messages[i].Notice);
                }
            }
        }

        //消息区分器
        public void Dispatch(NetMsg.MsgSetEnum a, uint messageTag, IUnPackable iUnPackable)
        {
            // Only GetSystemNoticeP is handled; other chat tags are ignored here.
            var type = (ChatEnum)messageTag;
            // The tag is cast to ChatEnum, and the message payload is not read; notice data comes
            // from Player.Instance.Chat.
            switch (type)
            {
                case ChatEnum.GetSystemNoticeP:
                    OnSystemNoticeMsg();
                    break;
            }
        }
    }
}
