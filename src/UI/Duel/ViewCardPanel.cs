/*
 * Shows a quest's reward cards, one TutorialCardItem per entry. In view mode the toggles are
 * locked and the outlines hidden. In reward mode the player picks a card and back navigation is
 * blocked; confirming upgrades the chosen card through the player's card data and then leaves.
 * Awake caches each item's Toggle and its first child as the outline, so these arrays line up by
 * index with _cardItems.
 */
using Auxiliary.Attribute;
using Config.Script;
using Config.Untils;
using Extensions;
using Logics.Auxiliary.TimeUtils;
using Logics.Players;
using UI.Widgets;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Duel
{
    public class ViewCardPanel : Frame
    {
        [SerializeField, FieldName("标题文字")]
        private Text _titleText;

        [SerializeField, ListElement("卡牌")]
        private TutorialCardItem[] _cardItems;

        [SerializeField, FieldName("确定按钮")]
        private Button _confirmBtn;


        private Toggle[] _cardToggles;

        private GameObject[] _outlineObjs;

        private int[] _cards;

        private bool _isRewardMode;
        /// <summary>
        /// Changing the mode updates back-navigation blocking, toggle interactivity, outlines and
        /// the title together.
        /// </summary>
        private bool IsRewardMode
        {
            get => _isRewardMode;
            set
            {
                _isRewardMode = value;
                FrameStack.BlockBacktrack = value;
                for (int i = 0; i < _cardToggles.Length; i++)
                {
                    _cardToggles[i].interactable = value;
                    _outlineObjs[i].SetActive(value);
                }

                var cfg = DuelManager.Instance.StrCfg.Cont;
                _titleText.text = _isRewardMode ? cfg.GainCardTitle : cfg.ViewCardTitle;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            _cardToggles = new Toggle[_cardItems.Length];
            _outlineObjs = new GameObject[_cardItems.Length];
            for (int i = 0; i < _cardItems.Length; ++i)
            {
                _cardToggles[i] = _cardItems[i].transform.GetComponent<Toggle>();
                _outlineObjs[i] = _cardItems[i].transform.GetChild(0).gameObject;
            }

            _confirmBtn.AddListener(OnConfirmClick);
        }

        public void Display(int questId, bool isReward = false)
        {
            Show();

            Quest quest = DuelManager.Instance.DuelCfg.Cont.Quests[questId];
            _cards = quest.RewardCards;
            IsRewardMode = isReward;
            // Reads one reward id per card item, so RewardCards needs at least as many entries as
            // _cardItems.
            for (int i = 0; i < _cardItems.Length; i++)
            {
                _cardItems[i].Display(_cards[i]);
            }
        }

        private void OnConfirmClick()
        {
            if (IsRewardMode)
            {
                int ind = 0;
                // The first toggle that is on wins; if none is on, the first card is chosen.
                for (int i = 0; i < _cardToggles.Length; ++i)
                {
                    if (_cardToggles[i].isOn)
                    {
                        ind = i;
                        break;
                    }
                }
                int cardId = _cards[ind];
                Card card = Player.Instance.Card;
                //新手引导完成了 只有在这个界面才可以设置完成的标记
                card.CompletedTutorial = 0;
                // The upgrade call is not awaited, so the panel lifts the back block and leaves at
                // once.
                card.UpgradeCardTutoAsync(cardId);
                FrameStack.BlockBacktrack = false;
            }
            
            FrameStack.Backtrack();
        }
    }
}
