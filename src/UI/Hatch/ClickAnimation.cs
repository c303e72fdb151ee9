/*
 * Plays a staged pop-in effect on a UI image. Play resets the element to zero scale and opaque
 * white, then chained DOTween tweens grow it in steps, pulse its alpha and finally fade it out.
 * Each stage starts from the previous tween's OnComplete callback, so the stages run in order.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Hatch
{
    public class ClickAnimation : MonoBehaviour
    {
        /// <summary>
        /// Duration of every scale and fade step except the final 0.2 s fade; with 0.1 the whole
        /// effect lasts 6 × 0.1 + 0.2 = 0.8 s.
        /// </summary>
        public float ScaleTime;

        private RectTransform _rectTrans;

        private Image _img;

        /// <summary>
        /// 其他组件被激活前初始化
        /// </summary>
        private void Awake()
        {
            _rectTrans = GetComponent<RectTransform>();
            _img = GetComponent<Image>();
        }

        public void Play()
        {
            FirstStage();
        }

        private void FirstStage()
        {
            _rectTrans.localScale = Vector3.zero;
            _img.color = Color.white;
            _rectTrans.DOScale(0.2f, ScaleTime).SetEase(Ease.Linear).OnComplete(() => 
            {
                _rectTrans.DOScale(0.3f, ScaleTime).SetEase(Ease.Linear).OnComplete(() =>
                {
                    _rectTrans.DOScale(0.6f, ScaleTime).SetEase(Ease.Linear).OnComplete(() =>
                    {
                        _rectTrans.DOScale(0.8f, ScaleTime).SetEase(Ease.Linear).OnComplete(SecondStage);
                    });
                });
            });
        }

        private void SecondStage()
        {
            _rectTrans.DOScale(0.9f, ScaleTime).SetEase(Ease.Linear);
            _img.DOFade(0.5f, ScaleTime).SetEase(Ease.Linear).OnComplete(ThirdStage);
        }

        private void ThirdStage()
        {
            _rectTrans.DOScale(1f, ScaleTime).SetEase(Ease.Linear);
            _img.DOFade(1f, ScaleTime).SetEase(Ease.Linear).OnComplete(() => 
            {
                _img.DOFade(0, 0.2f);
            });
        }
    }
}
