/*
 * Single-selection group that reports selection changes through the OnSelected and OnUnSelected
 * callbacks rather than by calling the items.
 */
using Auxiliary.Attribute;
using UnityEngine;
using UnityEngine.Events;

namespace UI.Widgets.Radio.Radios
{
    public class SharedRadioGroup<T> : Widget, ISharedRadioGroup where T : SharedSelectableRadioItem
    {
        protected T LastSelected; 
        public virtual void NotifySelected(T item)
        {
            if (LastSelected != null) OnUnSelected?.Invoke(LastSelected);
            OnSelected?.Invoke(item);
            LastSelected = item;
        }

        public void NotifySelected(SharedSelectableRadioItem item)
        {
            // The cast throws InvalidCastException if the item is not a T.
            NotifySelected((T)item);
        }


        public UnityAction<T> OnSelected;
        public UnityAction<T> OnUnSelected;
    }
}
