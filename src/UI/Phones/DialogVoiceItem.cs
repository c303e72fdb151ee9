/*
 * A pooled voice bubble for a dialog scroll. It reports a fixed inspector-set height, padding and
 * side to the scroll layout, and lets the layout place it by anchors, pivot and anchored position.
 * Play and stop calls are forwarded to its voice animation. Recycle hides and detaches it, while
 * Dispose destroys it.
 */
using Auxiliary.Algorithm;
using System;
using UI.Common;
using UI.Dialog;
using UnityEngine;
using Auxiliary.Attribute;

namespace UI.Phones
{
    public class DialogVoiceItem : MonoBehaviour, IDialogItem, IRecyclable, IDisposable
    {
        public float Padding;
        public float Height;

        public DialogItemPos Pos;

        [SerializeField, FieldName("播放动画")] ChatVoiceAnimation _voiceAnimation;

        public void PlayAnimation()
        {
            _voiceAnimation.PlayAnimation();
        }

        public void StopAnimation()
        {
            _voiceAnimation.StopAnimation();
        }

        #region IDialogItem
        /// <summary>
        /// The height is the fixed inspector value, not measured from content.
        /// </summary>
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
        /// <summary>
        /// The anchored position is relative to the anchors, so SetRectTransform must run first for
        /// the coordinates to land where the layout expects.
        /// </summary>
        public void SetPosition(float xPos, float yPos)
        {
            var rectTrans = GetComponent<RectTransform>();
            rectTrans.anchoredPosition = new Vector2(xPos, yPos);
        }
        public void SetRectTransform(Vector2 min, Vector2 max, Vector2 pivot)
        {
            var rectTrans = GetComponent<RectTransform>();
            rectTrans.anchorMin = min;
            rectTrans.anchorMax = max;
            rectTrans.pivot = pivot;
        }
        #endregion

        public void Dispose()
        {
            Destroy(gameObject);
        }
        public void Recycle()
        {
            gameObject.SetActive(false);
            transform.SetParent(null, false);
        }
    }
}
