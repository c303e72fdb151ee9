/*
 * Shows the end-of-battle panel: it sets the player's portrait, passes the result to the animator,
 * animates the duel-coin reward text, and fills in experience items taken from a pool. Show and
 * Hide switch FrameStack.BlockBacktrack on and off, so back navigation stays locked while the
 * panel is visible. Awake caches the animator, the battle manager and the pool, so it must run
 * before either display method is called.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UI.CardBattle
{
    using Auxiliary.Algorithm;
    using Extensions;
    using Logics.Players;
    using Widgets;
    using Auxiliary.Attribute;

    public class BattleOverPanel : Widget
    {
        [SerializeField, FieldName("玩家头像")]
        Image _portrait = null;

        [SerializeField, FieldName("决斗币数量")]
        Text _duelCoinText = null;

        [SerializeField, FieldName("经验物体锚点")]
        Transform _expItemParent = null;

        [SerializeField, FieldName("继续按钮")]
        Button _continueButton = null;

        Animator _animator;
        CardBattle _manager;
        FreeUsedList<CardExpItem> _freeUsedList;

        protected override void Awake()
        {
            base.Awake();
            _animator = transform.GetComponent<Animator>();
            _manager = CardBattle.Instance;
            // CreateCardExpItem is passed in as the factory the pool uses to build new items.
            _freeUsedList = new FreeUsedList<CardExpItem>(CreateCardExpItem);
            _continueButton.AddListener(OnContuineClick);
        }

        public override void Show()
        {
            base.Show();
            FrameStack.BlockBacktrack = true;
        }

        public override void Hide()
        {
            base.Hide();
            FrameStack.BlockBacktrack = false;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _freeUsedList.Dispose();
        }

        /// <summary>
        /// Index 0 of battleRwdAmount is the coin amount and each later entry becomes one exp item.
        /// For example, {50, 10, 20} shows "+50" and two items at slots 0 and 1. An empty list
        /// throws at index 0.
        /// </summary>
        public void Display(BattleResult result, System.Collections.Generic.List<int> battleRwdAmount)
        {
            Show();

            _portrait.sprite = _manager.GetPortraitSprite(Player.Instance.Head);
            _animator.SetInteger("Result", (int)result);
            _duelCoinText.DOText(string.Format("+{0}", battleRwdAmount[0]), 0.5f, false, ScrambleMode.Numerals);
            for (int i = 1; i < battleRwdAmount.Count; i++)
            {
                var item = _freeUsedList.Alloc();
                item.Display(CardAttribute.CardExp, battleRwdAmount[i], i - 1);
            }
        }


        public void DisplayTutoWin()
        {
            Show();

            _portrait.sprite = _manager.GetPortraitSprite(Player.Instance.Head);
            _animator.SetInteger("Result", (int)BattleResult.Win);
            var duelCoinRoot = _duelCoinText.transform.parent;
            duelCoinRoot.gameObject.SetActive(false);
            Card card = Player.Instance.Card;
            int questId = CardBattle.TutorialQuestId;
            // The quest id is cleared once it has been read.
            CardBattle.TutorialQuestId = 0;
            // Returns early if tutorial progress is already past this quest. Only quest 1 spawns
            // the reward object and upgrades the card.
            if ((int) card.TutorialProgress > questId)
                return;
            if (questId == 1)
            {
                Instantiate(_manager.GetTutoAsset<GameObject>("TutoReward"), duelCoinRoot.parent, false);
                card.UpgradeCardTutoAsync(0);
            }
            card.CompletedTutorial = questId;
        }

        void OnContuineClick()
        {
            Hide();
            // Passes false to ShowSurrenderHint for the player before the main scene loads.
            _manager.ShowSurrenderHint(FighterType.Player, false);
            LoadScene.Load(LoadScene.MainScene);
        }

        CardExpItem CreateCardExpItem()
        {
            var clone = Instantiate(CardBattle.Instance.GetBattleAsset<GameObject>("CardExpItem"));
            return clone.GetComponent<CardExpItem>().Initialize();
        }
    }
}
