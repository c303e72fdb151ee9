/*
 * Tab strip where each TabItem owns a panel widget: selecting a tab hides the previous panel,
 * shows the new one and fires the base callbacks. Enabling the bar either reselects the default
 * tab or reshows the last panel, and disabling the bar hides that panel.
 */
using Auxiliary.Attribute;
using UI.Widgets.Radio.Radios;
using UnityEngine;

namespace UI.Widgets.Radio.Tab
{
    public class TabBar : SharedRadioGroup<TabItem>
    {
        [FieldName("是否自动刷新到默认勾选")]
        public bool IsAutoRefreshDefault;

        public override void NotifySelected(TabItem item)
        {
            LastSelected?.Widget.Hide();
            item.Widget.Show();
            base.NotifySelected(item);
        }
        

        protected override void OnEnable()
        {
            base.OnEnable();
            if (IsAutoRefreshDefault)
            {
                RefreshDefault();
            }
            else
            {
                if (LastSelected != null && !LastSelected.Widget.IsVisible)
                {
                    LastSelected.Widget.Show();
                }
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (LastSelected != null && LastSelected.Widget.IsVisible)
            {
                LastSelected.Widget.Hide();
            }
        }

        public void RefreshDefault()
        {
            // Scans direct children in order and picks the first one with IsDefaultOn; if none has
            // it, the selection is unchanged.
            for (int i = 0; i < transform.childCount; i++)
            {
                TabItem item = transform.GetChild(i).GetComponent<TabItem>();
                if (item.IsDefaultOn)
                {
                    NotifySelected(item);
                    LastSelected = item;
                    return;
                }
            }
        }


        public void Clear()
        {
            // The panel is hidden and listeners are told of the deselection.
            if (LastSelected != null)
            {
                LastSelected.Widget.Hide();
                OnUnSelected?.Invoke(LastSelected);
            }
            // Cleared so the next selection neither hides this panel nor reports it as deselected
            // again.
            LastSelected = null;
        }
    }
}
