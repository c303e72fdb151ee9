/*
 * A chat-bubble list item that sizes itself to its text. Init must run before Display: it caches
 * the bubble (third child) and its Text, then derives padding from the bubble's position and
 * sprite border. Display measures the string and grows the text, bubble and root rects outward in
 * that order. Recycle hides the object for reuse, and Dispose destroys it.
 */
using System;
using Auxiliary.Algorithm;
using Auxiliary.Utils;
using UI.Common;
using UnityEngine;
using UnityEngine.UI;

public class TalverexServerItem : MonoBehaviour, IRecyclable, IDisposable
{
    private Text _display;
    private RectTransform _rect;
    private RectTransform _bubbleRect;
    private RectTransform _textRect;
    private Vector2 _reserveOffset;
    private Vector2 _bubbleReserveOffset;

    public void Init()
    {
        _rect = GetComponent<RectTransform>();
        // Child index 2 must be the bubble Image, and its first child must hold the Text.
        Transform tf = transform.GetChild(2);
        _bubbleRect = tf.GetComponent<RectTransform>();
        _display = tf.GetChild(0).GetComponent<Text>();
        _textRect = _display.GetComponent<RectTransform>();

        Vector2 pos = tf.GetComponent<RectTransform>().anchoredPosition;
        // The absolute anchored position becomes the margin around the bubble; e.g. (-12, 8) gives
        // (12, 8).
        _reserveOffset = new Vector2(Mathf.Abs(pos.x), Mathf.Abs(pos.y));

        //Image头脚9Slice边框大小
        Vector4 border = tf.GetComponent<Image>().sprite.border;
        _textRect.anchoredPosition = new Vector2(border.x, -border.y);
        // The left plus right borders and the bottom plus top borders give the bubble padding. The
        // text is inset by the left (x) and bottom (y) border. E.g. border (10,6,14,4) gives
        // padding (24,10) and places the text at (10,-6).
        _bubbleReserveOffset = new Vector2(border.x + border.z, border.y + border.w);
    }

    public void Display(string display)
    {
        float width = 0f;
        float height = 0f;
        // Passes the screen width and the combined horizontal margin and padding to the
        // measurement, which writes width and height back by ref.
        TextHelper.CalculateSize(_display.font, _display.fontSize, _display.fontStyle, display,
            UICanvasHelper.ScreenWidth, _reserveOffset.x + _bubbleReserveOffset.x, ref width, ref height);
        _textRect.sizeDelta = new Vector2(width, height);
        _bubbleRect.sizeDelta = _textRect.sizeDelta + _bubbleReserveOffset;
        // Sizes nest outward: the text, plus bubble padding, plus the root margin.
        _rect.sizeDelta = _bubbleRect.sizeDelta + _reserveOffset;
        _display.text = display;
    }
    public void Dispose()
    {
        Destroy(gameObject);
    }

    public void Recycle()
    {
        gameObject.SetActive(false);
    }
}
