/*
 * Pairs a three-way item position with IDialogItem, whose getters report size and whose setters
 * take Unity Vector2 values for placement.
 */
using UnityEngine;

namespace UI.Dialog
{
    public enum DialogItemPos
    {
        Left = 0,
        Right = 1,
        Central = 2,
    }

    public interface IDialogItem
    {
        float GetHeight();
        float GetPadding();
        Transform GetTransform();
        void SetRectTransform(Vector2 min, Vector2 max, Vector2 pivot);
        void SetPosition(float xPos, float yPos);
        DialogItemPos GetItemPos();
    }
}
