/*
 * Like IRadioGroupable, but NotifySelected takes the concrete SharedSelectableRadioItem type.
 */
namespace UI.Widgets.Radio.Radios
{
    public interface ISharedRadioGroup
    {
        void NotifySelected(SharedSelectableRadioItem item);
    }
}
