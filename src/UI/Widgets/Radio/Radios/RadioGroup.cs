/*
 * Single-selection group that deselects the previously selected item before selecting the new one.
 */
namespace UI.Widgets.Radio.Radios
{
    public class RadioGroup:Widget,IRadioGroupable
    {
        public IRadioItemable LastSelected { get; protected set; }

        public virtual void NotifySelected(IRadioItemable item)
        {
            LastSelected?.OnUnSelected();
            item.OnSelected();
            LastSelected = item;
        }

        public virtual void Clear()
        {
            // Deselects the item but leaves LastSelected set.
            LastSelected?.OnUnSelected();
        }
    }
}
