/*
 * Tab entry that carries the panel it shows and whether it starts selected.
 */
using Auxiliary.Attribute;
using UI.Widgets.Radio.Radios;
using UI.Widgets.Radio.Tab;

namespace UI.Widgets.Radio.Tab
{
    public class TabItem:SharedSelectableRadioItem
    {
        public Widget Widget;

        public bool IsDefaultOn;
    }
}
