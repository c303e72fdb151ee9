/*
 * Radio item that shows its GameObject when selected and hides it when deselected.
 */
using UI.Widgets.Radio.Radios;
using UnityEngine;

namespace UI.Widgets.Radio
{
    public class MutexShowItem:Widget,IRadioItemable
    {
        protected RadioGroup Group;
        protected override void Awake()
        {
            base.Awake();
            // Found on this item's own GameObject, not on a parent.
            Group = gameObject.GetComponent<RadioGroup>();
        }

        public virtual void OnSelected()
        {
            gameObject.SetActive(true);
        }

        public virtual void OnUnSelected()
        {
            gameObject.SetActive(false);
        }
    }
}
