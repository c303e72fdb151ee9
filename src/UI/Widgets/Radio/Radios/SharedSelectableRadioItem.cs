/*
 * A Selectable that, after the base pointer-down handling, reports itself to the nearest
 * ISharedRadioGroup among its parents, which is found on the first press and then cached.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace UI.Widgets.Radio.Radios
{
    public class SharedSelectableRadioItem : Selectable
    {
        private ISharedRadioGroup _group;
        private ISharedRadioGroup Group
        {
            get { return _group ?? (_group = GetComponentInParent<ISharedRadioGroup>()); }
        }
        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            Group.NotifySelected(this);
        }
    }
}
