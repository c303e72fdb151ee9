/*
 * Searches for a player by typed id and offers to add them as a contact. A RadioGroup on the same
 * object switches between the search button, a no-result view and the found player's add button.
 * Typing selects the search button once per entry or per search, and a search selects one of the
 * other two. The search result is cached for the add step, and add failures or adding oneself open
 * the shared MessageBox with text from the chat string config.
 */
using Config.Script;
using Extensions;
using Logics.Players;
using NetMsg;
using UI.Common;
using UI.Widgets;
using UI.Widgets.Radio;
using UI.Widgets.Radio.Radios;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

namespace UI.Chats
{
    public class FindFriend : Frame
    {
        public InputField FindIdInput;

        public MutexShowItem FriendGo;

        public MutexShowItem NoResultGo;

        public MutexShowItem AddFriendButton;

        public Image Head;

        public Text Name;

        public Text ID;

        private RadioGroup _radioGroup;
        //SearchById
        private SearchByIdP _cacheMsg;

        /// <summary>
        /// Sizes passed to the message box for its background and OK button; the background width
        /// is also passed to SetText.
        /// </summary>
        private Vector2 _messageBackground = new Vector2(700, 360);
        private Vector2 _messageButton = new Vector2(160, 80);

        /// <summary>
        /// Set on enable and after each search. While it is set, the next input change selects the
        /// search button and clears the flag.
        /// </summary>
        private bool _isNewEnter;
        private StringCfg _strCfg => ChatManager.Instance.StrCfgs.Cont;
        protected override void Awake()
        {
            base.Awake();

            _radioGroup = GetComponent<RadioGroup>();
            ID.text = string.Format(_strCfg.ID, Player.Instance.PlayerId);

            FindIdInput.onValueChanged.AddListener(OnInput);
            FriendGo.GetComponent<Button>().AddListener(OnFindClick);
            AddFriendButton.GetComponentInChildren<Button>(true).AddListener(OnAddFriendClick);
        }

        public override void Show()
        {
            base.Show();

            ChatManager.Instance.SetPanelTitle(_strCfg.FindFriend);
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            _isNewEnter = true;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            //清理文本信息
            FindIdInput.text = string.Empty;
        }

        private async void OnFindClick()
        { 
            _radioGroup.Clear();
            // Clearing first deselects whichever state was shown before the server answers; the
            // typed text is parsed as the player id.
            var searchMsg = await Player.Instance.Phone.SearchByIdAsync(long.Parse(FindIdInput.text));
            if (searchMsg.Has)
            {
                // Kept so that a successful add can record the found player's head and name
                // without another lookup.
                _cacheMsg = searchMsg;
                _radioGroup.NotifySelected(AddFriendButton);
                Head.sprite = ChatManager.Instance.GetHeadSprite((int)searchMsg.Head);
                Name.text = searchMsg.Name;
            }
            else
            {
                _radioGroup.NotifySelected(NoResultGo);
            }

            // Lets the next edit of the id field return the group to the search button.
            _isNewEnter = true;
        }

        private async void OnAddFriendClick()
        {
            var phone = Player.Instance.Phone;
            var playerId = long.Parse(FindIdInput.text);
            // Adding oneself is refused locally, before any server request.
            if (playerId == Player.Instance.PlayerId)
            {
                MessageShow(_strCfg.AddSelf);
                return;
            }
            var contactMsg = await phone.AddContactAsync(playerId);
            switch (contactMsg.Result)
            {
                case AddContactR.Success:
                    // Setting the text raises onValueChanged, so OnInput runs and, with
                    // _isNewEnter still set from the search, shows the search button again.
                    FindIdInput.text = string.Empty;
                    // Records the contact with the head and name from the last search.
                    phone.AddContactAddRep((int)_cacheMsg.Head, _cacheMsg.Name, playerId);
                    break;
                case AddContactR.Limit:
                    MessageShow(_strCfg.AddLimit);
                    break;
                case AddContactR.Already:
                    MessageShow(_strCfg.AddAlready);
                    break;
                case AddContactR.TargetInBlackList:
                    MessageShow(_strCfg.CPRTargetInBlackList);
                    break;
                case AddContactR.InBlackList:
                    MessageShow(_strCfg.InBlack);
                    break;
                case AddContactR.Again:
                    MessageShow(_strCfg.ACRRAgain);
                    break;
                case AddContactR.NotExists:
                    MessageShow(_strCfg.NotExists);
                    break;
            }
        }

        private void MessageShow(string des)
        {
            var messagebox = MessageBox.Instance;
            messagebox.SetText(des, _messageBackground.x);
            messagebox.SetTextColor(Color.black);

            // The MessageBox is shared, and Tag records who styled it last. Style, sprites and
            // button are rebuilt only when another caller has changed them, while the text and
            // colour are set every time.
            if (messagebox.Tag != "AddFriend")
            {
                var chatManager = ChatManager.Instance;
                var chatUiasset = chatManager.UIAsset;
                messagebox.SetStyle(MessageBoxStyle.Picture | MessageBoxStyle.Text | MessageBoxStyle.Ok);

                var messageboxSp = chatUiasset.LoadAsset<Sprite>("c_button_30");
                var okbtSp = chatUiasset.LoadAsset<Sprite>("c_button_10_02");
                var picSp = chatUiasset.LoadAsset<Sprite>("caution");

                messagebox.SetBackground(messageboxSp, _messageBackground);
                messagebox.SetPicture(picSp, picSp.rect.size);
                messagebox.SetButton(okbtSp, _messageButton, Color.grey, _strCfg.Ok, "");
                messagebox.Tag = "AddFriend";
            }

            messagebox.Show(0f);
        }
        private void OnInput(string msg)
        {
            if (!_isNewEnter)
            {
                return;
            }
            //因为任何切换都会导致组切换,为了规避这个问题,只能在刚进来做处理.
            _radioGroup.NotifySelected(FriendGo);
            _isNewEnter = false;
        }
    }
}
