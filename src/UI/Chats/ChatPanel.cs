/*
 * Base chat frame that wires the emoji, send and more buttons and keeps pools of head dialog
 * items, one pool for each side of the conversation, plus a pool of emoji items. Subclasses call
 * SetDialogItemInfo or SetSelfDailogItemInfo to fill a pooled dialog with a head sprite, name,
 * text and crown flag and append it to Scroll. ShowMessage reuses the shared MessageBox and
 * restyles it only when another caller last tagged it. OnDisable returns the dialog items to their
 * pools, and OnDestroy disposes of every pool.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Auxiliary.Algorithm;
using Config.Script;
using Config.Manager;
using UI.Widgets;
using UI.Dialog;
using DG.Tweening;
using Logics.Players;
using NetMsg;
using UI.Common;

namespace UI.Chats
{
    public class ChatPanel : Frame
    {
        /// <summary>
        /// Duration passed to MessageBox.Show in ShowMessage, the same for every warning.
        /// </summary>
        const float _timer = 3;
        //自由集合
        protected FreeUsedList<HeadDialogItem>[] FreeList;
        //表情按钮
        public Button EnojiBt;
        //输入栏
        public InputField Input;
        //更多
        public Button MoreBt;
        //对话父对象
        public Transform Parent;
        //主容器
        public DialogScrollRect Scroll;
        //发送按钮
        public Button SendBt;

        public ChatEmojiPanel ChatEmojiPanel;
        //Emoji自由集合
        public FreeUsedList<EmojiItem> EmojiFreeList;
        //消息背景框大小
        protected readonly Vector2 MessageBackground = new Vector2(700, 360);
        protected readonly Vector2 MessageButton = new Vector2(160, 80);

        protected StringCfg StrCfg
        {
            // Read from ChatManager on every access rather than cached, so it follows whatever
            // string config ChatManager currently holds.
            get { return ChatManager.Instance.StrCfgs.Cont;}
        }

        protected override void Awake()
        {
            base.Awake();
            EnojiBt.onClick.AddListener(OnEmojiClick);
            SendBt.onClick.AddListener(OnSendClick);
            MoreBt.onClick.AddListener(OnMoreClick);

            // Index 0 builds Friend items from the left prefab and index 1 builds Me items from
            // the right one, so callers pick a pool by this order.
            FreeList = new[]
            {
                new FreeUsedList<HeadDialogItem>(() => CreatDialogItem(DialogItemType.Friend)),
                new FreeUsedList<HeadDialogItem>(() => CreatDialogItem(DialogItemType.Me))
            };

            EmojiFreeList = new FreeUsedList<EmojiItem>(CreateEmojiItem);
        }
        //关闭界面
        protected override void OnDisable()
        {
            base.OnDisable();
            // With no children under Parent no dialog is on screen, so recycling is skipped.
            if (Parent.childCount == 0)
            {
                return;
            }

            Array.ForEach(FreeList, x => x.Recycle());
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Array.ForEach(FreeList, x => x.Dispose());
            EmojiFreeList.Dispose();
        }


        //初始化对话
        protected void SetDialogItemInfo(HeadDialogItem dialog, int headId, string roleName, string des, bool showCrown = false)
        {
            var sprite = ChatManager.Instance.GetHeadSprite(headId);
            dialog.SetRoleInfo(sprite, roleName);
            dialog.Display(des);
            dialog.ShowCrown(showCrown);
            // The dialog is added to Scroll only after its content is set.
            Scroll.AddNewItem(dialog);
        }

        //初始化自身对话
        protected void SetSelfDailogItemInfo(HeadDialogItem dialog, string des, bool showCrown = false)
        {
            // Own dialogs take head and name from the local Player instead of from parameters.
            var self = Player.Instance;
            var sprite = ChatManager.Instance.GetHeadSprite(self.Head);
            dialog.SetRoleInfo(sprite, self.Name);
            dialog.Display(des);
            dialog.ShowCrown(showCrown);
            Scroll.AddNewItem(dialog);
        }

        private HeadDialogItem CreatDialogItem(DialogItemType type)
        {
            // Me gets "HeadDialogItemR" and every other type gets "HeadDialogItemL"; the pooled
            // item is initialized once, at creation.
            var s = type == DialogItemType.Me ? "HeadDialogItemR" : "HeadDialogItemL";
            var item = Instantiate(ChatManager.Instance.UIAsset.LoadAsset<GameObject>(s));
            var dialogitem = item.transform.GetComponent<HeadDialogItem>();
            dialogitem.Initialize();
            return dialogitem;
        }

        private EmojiItem CreateEmojiItem()
        {
            var item = Instantiate(ChatManager.Instance.UIAsset.LoadAsset<GameObject>("EmojiItem"));
            var emojoItem = item.GetComponent<EmojiItem>();
            // Each new emoji item is given this panel at creation.
            emojoItem.Initialize(this);
            return emojoItem;
        }

        protected virtual void OnEmojiClick()
        {

        }

        //更多按钮
        private void OnMoreClick()
        {

        }

        //发送按钮
        protected virtual void OnSendClick()
        {
            // An empty input only shows a warning and does not return, so the emoji panel is
            // hidden in both cases; overriding subclasses decide what sending does.
            if (Input.text == string.Empty)
            {
                ShowMessage(StrCfg.InputInfoNull);
            }
            ChatEmojiPanel.Hide();
        }

        protected void ShowMessage(string des)
        {
            var m = MessageBox.Instance;

            m.SetText(des, MessageBackground.x);
            m.SetTextColor(Color.black);
            // MessageBox is a shared instance, so style, background and picture are reloaded only
            // when another caller last set a different tag; text and color are set on every call
            // because they change per message.
            if (m.Tag != "ChatAddFriend")
            {
                var asset = ChatManager.Instance.UIAsset;
                m.SetStyle(MessageBoxStyle.Picture | MessageBoxStyle.Text);
                var sp = asset.LoadAsset<Sprite>("c_button_30");
                var pic = asset.LoadAsset<Sprite>("caution");
                m.SetBackground(sp, MessageBackground);
                m.SetPicture(pic, pic.rect.size);
                m.Tag = "ChatAddFriend";
            }
            m.Show(_timer);
        }
    }
}
