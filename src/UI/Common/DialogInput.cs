/*
 * A dialog entry that shows a head sprite and a name. Its height, padding and side come from
 * Inspector fields. A dialog list reads these values through IDialogItem and places the entry by
 * setting the anchors, pivot and anchored position of its RectTransform.
 */
using UI.Dialog;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Common
{
    public class DialogInput : MonoBehaviour, IDialogItem
    {
        public float Padding;
        public float Height;
        public DialogItemPos Pos;
        public Image Head;
        public Text Name;

        public void Init(Sprite head,string name)
        {
            Head.sprite = head;
            Name.text = name;
        }

        public float GetHeight()
        {
            return Height;
        }

        public DialogItemPos GetItemPos()
        {
            return Pos;
        }

        public float GetPadding()
        {
            return Padding;
        }

        public Transform GetTransform()
        {
            return transform;
        }

        public void SetPosition(float xPos, float yPos)
        {
            // The RectTransform is not cached, so it is looked up again on every layout call.
            GetComponent<RectTransform>().anchoredPosition = new Vector2(xPos, yPos);
        }

        public void SetRectTransform(Vector2 min, Vector2 max, Vector2 pivot)
        {
            var trans = GetComponent<RectTransform>();
            trans.anchorMin = min;
            trans.anchorMax = max;
            trans.pivot = pivot;
        }
    }
}
