namespace UI.Widgets.Radio.Radios
{
    /// <summary>
    /// Selection callbacks; the group guarantees one selected item by calling OnUnSelected on the
    /// others.
    /// </summary>
    public interface IRadioItemable
    {
        /// <summary>
        /// Called when an item is selected by clicking onto the toggle component
        /// </summary>
        void OnSelected();

        /// <summary>
        /// Called when an item is not selected because other radio in the same group is selected.
        /// </summary>
        void OnUnSelected();
    }
}
