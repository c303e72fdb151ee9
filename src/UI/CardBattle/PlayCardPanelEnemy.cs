using Extensions;
using Logics.Auxiliary.TimeUtils;
using UI.Widgets;
using UnityEngine;

namespace UI.CardBattle
{
    /// <summary>
    /// Shows the card the enemy played for a set time and then hides itself.
    /// </summary>
    public class PlayCardPanelEnemy: Widget
    {
        private CardNormal _carditem;

        /// <summary>
        /// base.Awake is not called here, unlike in the other panels.
        /// </summary>
        protected override void Awake()
        {
            _carditem = transform.GetChild(0).GetChildComponent<CardNormal>(0);
        }
        
        public void DisPlay(int cardid, float showtime = 1f)
        {
            Show();
            _carditem.Display(cardid, true);
            // The timer calls Hide after showtime seconds, one unless the caller says otherwise.
            TimerWheel.AddUiTimer(showtime, Hide, false);
        }
    }
}
