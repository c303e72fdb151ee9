/*
 * Match entry panel with three buttons: the first opens the tutorial panel, the second opens deck
 * editing for a Sport match, and the third is kept disabled. The second button becomes usable once
 * the player's tutorial progress is no longer Base. Refresh reapplies these states on every enable
 * and after DuelManager syncs.
 */
using Auxiliary.Attribute;
using Extensions;
using Logics.Players;
using NetMsg;
using UI.Widgets;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Duel
{
    public class DuelMatch : Widget
    {
        [SerializeField, ListElement("标签按钮")]
        private Button[] _buttons;

        protected override void OnEnable()
        {
            base.OnEnable();
            Refresh();
        }

        protected override void Start()
        {
            base.Start();
            var manager = DuelManager.Instance;
            _buttons[0].AddListener(manager.TutorialPanel.Show);  //教学对战
            _buttons[1].AddListener(() => manager.DeckEditPanel.Display(MatchType.Sport)); //常规比赛
        }

        public void Refresh()
        {
            _buttons[1].interactable = Player.Instance.Card.TutorialProgress != TutorialProgress.Base;
            _buttons[2].interactable = false;
        }
    }
}
