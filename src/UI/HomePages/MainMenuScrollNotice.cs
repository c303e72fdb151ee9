/*
 * Forwards ScrollRect drag events to the home page: a drag start requests Slide, and a drag end
 * snaps to the nearest page.
 */
using UI.Widgets;
using UnityEngine;
using UnityEngine.EventSystems;


namespace UI.HomePages
{
    public class MainMenuScrollNotice : MonoBehaviour, IBeginDragHandler, IEndDragHandler
    {
        public void OnBeginDrag(PointerEventData eventData)
        {
            // ChangeState refuses this change while the home page is in OnDrag.
            WindowManager.HomePage.ChangeState(HomePage.MenuState.Slide);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            WindowManager.HomePage.OnEndDragSp(eventData);
        }
    }
}
