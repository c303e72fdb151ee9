/*
 * Chat window that owns the shared chat resources: the chat asset bundle, its configs and pools of
 * time and text tip items, all reached through the static Instance. Creator loads the window
 * prefab from the bundle, and Initialize wires the menu bar, the back button and the red notice
 * dots. OnDestroy disposes every pool, config and the bundle and then clears Instance, so nothing
 * may use Instance after the window is destroyed. Refresh, pause and resume show or hide the menu
 * bar, and helper methods turn head ids, asset names and timestamps into sprites and display
 * strings.
 */
using System;
using Auxiliary.Algorithm;
using Config;
using Config.Manager;
using Config.Script;
using Config.Untils;
using DG.Tweening;
using Extensions;
using Logics.Auxiliary;
using TimeUtils = Logics.Auxiliary.TimeUtils;
using Logics.Players;
using NetMsg;
using UI.Common;
using UI.Widgets;
using UI.Widgets.Radio.Tab;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Chats
{
    public class ChatManager : Window
    {
        /// <summary>
        /// Level of the App passed to the most recent OnRefresh.
        /// </summary>
        public int AppLevel
        {
            get; private set;
        }

        /// <summary>
        /// Set in Initialize and cleared in OnDestroy; other chat classes reach configs and sprites
        /// through it.
        /// </summary>
        public static ChatManager Instance;

        public LazyAssetBundle UIAsset { get; private set; }

        public TabBar MenuBar;
        public ChatNPC ChatNpc;
        public FriendChatPanel FriendChatPanel;
        public RoomChatPanel RoomChatPanel;
        public ChatTalverexServer TalverexServer;
        public ChatNotification Notification;
        public ContactsPanel ContactsPanel;

        public GameObject TitleArea;
        public Text Name;
        public Button RetureMainBt;
        [SerializeField]
        [Auxiliary.Attribute.FieldLabel("顶部数字")]
        [Tooltip("比如显示好友数量")]
        private Text _numberText;
        [Auxiliary.Attribute.FieldName("聊天提示框")]
        public ChatMessagePanel ChatMessagePanel;



        public LazyScriptCfg<NpcCfgs> NpcCfg { get; private set; }
        public LazyScriptCfg<SocialCfg> SocialCfg { get; private set; }
        public LazyScriptCfg<HeadCfgs> HeadConfig { get; private set; }
        public LazyScriptCfg<GroupHeadCfgs> GroupHeadConfig { get; private set; }
        public LazyScriptCfg<StringCfg> StrCfgs { get; private set; }
        public LazyScriptCfg<ChatCfg> ChatCfg { get; private set; }
        public LazyScriptCfg<ChatEmojiCfgs> EmojiCfgs { get; private set; }
        public LazyJsonCfg<ChatContentCfg> ChatContentCfg { get; private set; }


        public FreeUsedList<TextTipItem> TimeTipItem { get; private set; }
        public FreeUsedList<TextTipItem> TextTipItem { get; private set; }

        private Transform[] _redIconTransforms;

        public static Window Creator()
        {
            // The bundle is kept as UIAsset because it later also supplies tip item prefabs and
            // sprites, so it is disposed only in OnDestroy.
            var lab = new LazyAssetBundle("ui", "chat");
            var go = UnityEngine.Object.Instantiate(lab.LoadAsset<GameObject>("ChatManager"), UICanvasHelper.WindowsLayer, false);
            return go.GetComponent<ChatManager>().Initialize(lab);
        }

        ChatManager Initialize(LazyAssetBundle uiAsset)
        {
            Instance = this;

            UIAsset = uiAsset;
            // Zero-duration fades make the selected tab fully opaque at once and the others half
            // transparent.
            MenuBar.OnSelected = (item) =>
            {
                item.GetComponent<Image>().DOFade(1, 0);
            };
            MenuBar.OnUnSelected = (item) =>
            {
                item.GetComponent<Image>().DOFade(0.5f, 0);
            };
            RetureMainBt.onClick.AddListener(FrameStack.Backtrack);

            _redIconTransforms = new Transform[3];
            // Tabs 1 to 3 of the menu bar each keep their red dot as child 1, and child 0 of the
            // bar is skipped.
            for (int i = 0; i <= 2; i++)
            {
                _redIconTransforms[i] = MenuBar.transform.GetChild(i + 1).GetChild(1);
            }

            SocialCfg = new LazyScriptCfg<SocialCfg> { };
            StrCfgs = new LazyScriptCfg<StringCfg> { };
            ChatCfg = new LazyScriptCfg<ChatCfg> { };

            HeadConfig = new LazyScriptCfg<HeadCfgs> { };
            GroupHeadConfig = new LazyScriptCfg<GroupHeadCfgs>();

            NpcCfg = new LazyScriptCfg<NpcCfgs>();
            EmojiCfgs = new LazyScriptCfg<ChatEmojiCfgs>();
            ChatContentCfg = new LazyJsonCfg<ChatContentCfg>();

            // Each pool builds items on demand from its prefab in UIAsset.
            TimeTipItem = new FreeUsedList<TextTipItem>(CreateTimeTipItem);
            TextTipItem = new FreeUsedList<TextTipItem>(CreateTextTipItem);

            return this;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Pools and configs are disposed before the bundle their assets came from.
            TimeTipItem.Dispose();
            TextTipItem.Dispose();

            StrCfgs.Dispose();
            ChatCfg.Dispose();
            SocialCfg.Dispose();
            HeadConfig.Dispose();
            GroupHeadConfig.Dispose();
            NpcCfg.Dispose();
            EmojiCfgs.Dispose();
            ChatContentCfg.Dispose();
            UIAsset.Dispose();
            // Cleared last so other panels no longer reach a destroyed window.
            Instance = null;
        }

        protected override void OnRefresh(App app)
        {
            AppLevel = app.Level;
            // The fixed layer colour is reapplied from ChatCfg on every refresh.
            UICanvasHelper.SetFixedLayerColor(ChatCfg.Cont.FixedLayerColor);
            MenuBar.Show();
            MenuBar.RefreshDefault();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // The menu bar is cleared on disable, and OnRefresh selects its default tab again.
            MenuBar.Clear();
        }

        public override void OnPause()
        {
            MenuBar.Hide();
        }

        public override void OnResume()
        {
            MenuBar.Show();
        }

        TextTipItem CreateTimeTipItem()
        {
            var item = Instantiate(UIAsset.LoadAsset<GameObject>("TextTimeItem")).transform.GetComponent<TextTipItem>();
            item.Initialize();
            return item;
        }

        TextTipItem CreateTextTipItem()
        {
            var item = Instantiate(UIAsset.LoadAsset<GameObject>("TextTipItem")).transform.GetComponent<TextTipItem>();
            item.Initialize();
            return item;
        }

        #region 菜单界面接口      
        public void SetPanelTitle(string des)
        {
            Name.text = des;
        }

        public void ShowMenuBar(bool show, bool refreshDefault = false)
        {
            // Resets to the default tab first, whether the bar is then shown or hidden.
            if (refreshDefault)
            {
                MenuBar.RefreshDefault();
            }
            MenuBar.gameObject.SetActive(show);
        }

        public void SetMenuBarNotice(Notice type, bool isshow)
        {
            // Only NewChatInfo has a dot, the first tab's; other notice types are ignored.
            if (type == Notice.NewChatInfo)
            {
                _redIconTransforms[0].gameObject.SetActive(isshow);
            }
        }
        #endregion

        public void ShowTitleArea(bool show)
        {
            TitleArea.SetActive(show);
        }

        /// <summary>
        /// 好友聊天数字
        /// </summary>
        public void DisplayNumberText(string content, bool isshow = true)
        {
            _numberText.text = content;
            _numberText.gameObject.SetActive(isshow);
        }

        public string GetTime(long time)
        {
            var now = DateTime.Now;
            var dateTime = TimeUtils.TimerWheel.GetDateTime(time);
            // TimeSpan.Days truncates, so anything under two days old shows as HH:mm: 30 hours ago
            // gives Days 1 and a clock time, while 50 hours gives Days 2 and a MM-dd date. A
            // future time has negative days and also shows HH:mm.
            return dateTime.ToString((now - dateTime).Days <= 1 ? "HH:mm" : "MM-dd");
        }

        public Sprite GetHeadSprite(int headId)
        {
            return HeadConfig.Cont[headId].HeadIcon;
        }

        public Sprite GetGroupHeadSprite(int headId)
        {
            return GroupHeadConfig.Cont[headId].HeadIcon;
        }

        public Sprite GetSprite(string assetname)
        {
            // Sprites are loaded by asset name from the same chat bundle as the window.
            return UIAsset.LoadAsset<Sprite>(assetname);
        }

        private void NoticeNewTrendCallBack(NetWorkMsg.IUnPackable ipackable)
        {

        }

        private void NoticeNewNotieceCallBack(NetWorkMsg.IUnPackable ipackable)
        {

        }
    }

}
