/*
 * Animates the fill of every child Image each frame from one shared curve. Each bar samples the
 * curve at an offset of its index times 1/count, so the bars move out of phase. Enabling shuffles
 * the bar order, so the phase pattern changes each time the window is shown. Play and stop keep at
 * most one running coroutine.
 */
using Auxiliary.Attribute;
using Extensions;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Music
{
	public class MusicWaveAnim : MonoBehaviour
	{
		[FieldName("动画曲线")] public AnimationCurve Curve;

		private Image[] _images;
		private float _factor;
		private Coroutine _coroutine;

		private void Awake()
		{
			_images = GetComponentsInChildren<Image>();
			// Example: 4 bars give 0.25, so their curve phases are 0, 0.25, 0.5 and 0.75.
			_factor = 1f / _images.Length;
		}

		private void OnEnable()
		{
			_images.Shuffle();
			// Clears the handle so that PlayAnimation can start a fresh coroutine after the object
			// is re-enabled.
			_coroutine = null;
		}

		public void PlayAnimation()
		{
			if (_coroutine != null) return;
			_coroutine = StartCoroutine(DBoring());
		}

		public void StopAnimation()
		{
			if (_coroutine == null) return;
			StopCoroutine(_coroutine);
			_coroutine = null;
		}

		private IEnumerator DBoring()
		{
			while (true)
			{
				for (var i = 0; i < _images.Length; i++)
				{
					// The input is time plus phase and is not wrapped, so the curve's wrap mode
					// decides what happens past its last key.
					_images[i].fillAmount = Curve.Evaluate(
						(Time.time + i * _factor));
				}

				yield return null;
			}
		}
	}
}
