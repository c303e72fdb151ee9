/*
 * Forwards the end of a drag on this scroll area to FindGroup, which may load the next page.
 */
using UI.Widgets;
using UnityEngine.EventSystems;

namespace UI.Chats
{
	public class FindGroupScrollRect:Widget,IEndDragHandler
	{
		public FindGroup FindGroup;
		public void OnEndDrag(PointerEventData eventData)
		{
			FindGroup.OnEndDrag(eventData);
		}
	}
}
