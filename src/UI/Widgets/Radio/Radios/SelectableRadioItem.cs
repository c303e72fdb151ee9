/*
 * A Selectable that, on pointer down, reports itself to the nearest RadioGroup among its parents,
 * which is found on first use and cached. OnSelected and OnUnSelected are empty virtual hooks for
 * subclasses.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace UI.Widgets.Radio.Radios
{
    public class SelectableRadioItem : Selectable, IRadioItemable
    {
        private RadioGroup _group;
        protected RadioGroup Group
        {
            get
            {
                if (_group == null) _group = GetComponentInParent<RadioGroup>();
                return _group;
            }
        }
        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            Group.NotifySelected(this);
        }
        public virtual void OnSelected()
        {
        }

        public virtual void OnUnSelected()
        {
        }
    }
}
