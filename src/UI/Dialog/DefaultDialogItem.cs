/*
 * A dialog entry with no content of its own. Its height, padding and side come directly from
 * Inspector fields, and the IDialogItem layout calls are applied to its RectTransform.
 */
using UnityEngine;

namespace UI.Dialog
{
    public class DefaultDialogItem : MonoBehaviour, IDialogItem
    {
        public float Padding;
        public float Height;
        public DialogItemPos Pos;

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
            // The RectTransform is fetched on every call rather than cached.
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
