/*
 * Runs a lamp-then-star flash each time the object is enabled: OnEnable hides both images, fades
 * the lamp to half and then full alpha, and then blinks the star on its first child in and out.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Hatch
{
    public class FlickerLamp : MonoBehaviour
    {
        private Image _lampImg;

        private Image _starImg;

        private const float _time = 0.8f;

        private const float _time01 = 0.5f;

        private const float _time02 = 0.2f;

        /// <summary>
        /// 当前界面被显示时执行
        /// </summary>
        private void OnEnable()
        {
            _lampImg = GetComponent<Image>();
            _starImg = transform.GetChild(0).GetComponent<Image>();
            // Only the alpha of 0 matters for the sequence here, so both images start invisible
            // before the fades raise it.
            Color color = new Color(255, 255, 255, 0);
            _lampImg.color = color;
            _starImg.color = color;
            LampHalfFade();
        }

        /// <summary>
        /// Activating the object re-runs OnEnable, which restarts the sequence from invisible; one
        /// run lasts 0.8 + 0.5 + 0.2 + 0.2 = 1.7 s.
        /// </summary>
        public void Show(bool show)
        {
            gameObject.SetActive(show);
        }

        /// <summary>
        /// 灯光亮度一半效果
        /// </summary>
        private void LampHalfFade()
        {
            _lampImg.DOFade(0.5f, _time).OnComplete(LampFade);
        }

        /// <summary>
        /// 灯光完全效果
        /// </summary>
        private void LampFade()
        {
            _lampImg.DOFade(1f, _time01).OnComplete(StarFlash);
        }

        /// <summary>
        /// 星星闪烁效果
        /// </summary>
        private void StarFlash()
        {
            _starImg.DOFade(1f, _time02).OnComplete(() => 
            {
                _starImg.DOFade(0f, _time02);
            });
        }
    }
}
