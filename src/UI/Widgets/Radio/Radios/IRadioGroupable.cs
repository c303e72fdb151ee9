/*
 * Declares NotifySelected, through which a group is handed an IRadioItemable item.
 */
namespace UI.Widgets.Radio.Radios
{
    public interface IRadioGroupable
    {
        void NotifySelected(IRadioItemable item);
    }
}
