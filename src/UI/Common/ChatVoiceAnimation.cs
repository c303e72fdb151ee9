/*
 * Animates the child images as a voice indicator. Each image's alpha follows the same curve,
 * delayed by 0.3 seconds per index, so a pulse travels along the row. PlayAnimation turns the
 * images white and starts a looping coroutine. StopAnimation, which OnDisable also calls, stops
 * that coroutine and sets every image to half-transparent black.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Common
{
    public class ChatVoiceAnimation : MonoBehaviour
    {
        private Image[] _images;
        private Coroutine _coroutine;
        private WaitForEndOfFrame _wait;

        private float _factor;
        public AnimationCurve Curve;

        private void Awake()
        {
            _images = transform.GetComponentsInChildren<Image>();
            _factor = 1f / _images.Length;
            _wait = new WaitForEndOfFrame();
        }

        private void OnDisable()
        {
            StopAnimation();
        }

        public void StopAnimation()
        {
            // Returns early when Awake has not yet filled the array, for example when this is
            // called on an object that has never been active.
            if (_images == null) return;
            if (_coroutine != null)
            {
                StopCoroutine(_coroutine);
            }
            Color color = new Color(0f, 0f, 0f, 0.5f);
            for (int i = 0; i < _images.Length; i++)
            {
                _images[i].color = color;
            }
        }

        public void PlayAnimation()
        {
            for (int i = 0; i < _images.Length; i++)
            {
                _images[i].color = Color.white;
            }
            _coroutine = StartCoroutine(VoiceAnimation());
        }

        private IEnumerator VoiceAnimation()
        {
            float time = 0f;
            while (true)
            {
                var col = Color.white;
                for (int i = 0; i < _images.Length; i++)
                {
                    // Image i lags by i * 0.3 seconds. At time 1.0, image 0 reads the curve at 1.0
                    // and image 2 reads it at 0.4.
                    col.a = Curve.Evaluate(time - (i * 0.3f));
                    _images[i].color = col;
                }
                yield return _wait;
                // Time advances by the frame's deltaTime after each end-of-frame wait, so the
                // first frame samples the curve at 0.
                time += Time.deltaTime;
            }
        }
    }
}
