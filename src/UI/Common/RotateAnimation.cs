/*
 * Spins a UI element once around its z axis every RotateTime seconds, for as long as it is
 * enabled, with a linear, endlessly looping tween. The tween is built on the first enable, resumed
 * on later enables and paused on disable. RotateTime is read only when the tween is built, so
 * later changes have no effect.
 */
using UnityEngine;
using DG.Tweening;

namespace UI.Common
{
    public class RotateAnimation : MonoBehaviour
    {
        public float RotateTime;
        private Tweener _tweener;

        private void OnEnable()
        {
            if (_tweener == null)
            {
                var rectTransform = GetComponent<RectTransform>();
                _tweener = rectTransform.DOLocalRotate(new Vector3(0f, 0f, 360f), RotateTime, RotateMode.FastBeyond360)
                       .SetLoops(-1).SetEase(Ease.Linear);
            }
            _tweener.Play();
        }

        public void OnStopAnim()
        {
            _tweener.Pause();
        }

        private void OnDisable()
        {
            OnStopAnim();
        }
    }
}
