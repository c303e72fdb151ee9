/*
 * Pulses the child transforms with a shared curve while enabled, each child sampling it slightly
 * later than the one before, so a wave runs across them. The animation starts on every enable and
 * stops when Stop is called.
 */
using UnityEngine;
using Auxiliary.Attribute;

namespace UI.Phones
{
    public class VopiceInputAnimation : MonoBehaviour
    {
        [SerializeField]
        [FieldName("动画曲线")]
        private AnimationCurve _curve;
        [SerializeField]
        private Transform[] _animationChilds;

        private Coroutine _animationCoroutine;
        private float _factor;

        private void Awake()
        {
            // Time offset between neighbouring children; for example, 4 children give 0.25
            // seconds.
            _factor = 1.0f / _animationChilds.Length;
        }

        private void OnEnable()
        {
            PlayAnimation();
        }

        private void PlayAnimation()
        {
            _animationCoroutine = StartCoroutine(Play());
        }

        public void Stop()
        {
            if (_animationCoroutine != null)
            {
                StopCoroutine(_animationCoroutine);
                _animationCoroutine = null;
            }
        }

        private System.Collections.IEnumerator Play()
        {
            while (true)
            {
                // Yields first, so the scales update starting from the next frame.
                yield return null;
                Vector3 size = Vector3.one;
                for (var i = 0; i < _animationChilds.Length; i++)
                    _animationChilds[i].localScale = size * _curve.Evaluate(Time.time - i * _factor);
            }
        }
    }
}
