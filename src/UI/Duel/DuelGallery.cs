/*
 * Scrolls the gallery to its leftmost position when the widget starts, after the base start logic
 * runs.
 */
using UI.Widgets;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Duel
{
    /// <summary>
    /// 龙殿研究所画廊
    /// </summary>
    public class DuelGallery : Widget
    {
        public ScrollRect Scroll;

        private void Start()
        {
            base.Start();
            Scroll.horizontalNormalizedPosition = 0;
        }
    }
}
