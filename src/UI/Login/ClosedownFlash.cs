/*
 * Plays a closing transition: two black panels slide to minus and plus half the screen height with
 * an InQuart ease over Duration. When the second panel arrives, the light image is shown.
 */
using System;
using DG.Tweening;
using UI.Common;
using UI.Widgets.Radio;
using UnityEngine;

namespace UI.Login
{
    public class ClosedownFlash : MutexShowItem
    {
        public RectTransform BlackOne;
        public RectTransform BlackTwo;
        public GameObject LightImage;
        public float Duration;
        public Action onPlayEnd;

        protected override void Start()
        {
            base.Start();
            var distance = Screen.height / 2;
            BlackOne.DOAnchorPosY(-distance, Duration).SetEase(Ease.InQuart);
            BlackTwo.DOAnchorPosY(distance, Duration).OnComplete(() =>
            {
                LightImage.SetActive(true);
            }).SetEase(Ease.InQuart);

            // onPlayEnd is copied once at Start, so it must be assigned before then to reach the
            // FrameAnimation.
            LightImage.GetComponent<FrameAnimation>().onPlayEnd = onPlayEnd;
        }
    }
}
