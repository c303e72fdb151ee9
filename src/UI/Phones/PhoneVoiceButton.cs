/*
 * Hold-to-record button. Pressing restarts a fill tween lasting _recordTime seconds and invokes
 * the start callback. Releasing before the bar fills, or the tween completing, resets the bar and
 * invokes the stop callback. Initialize must run before any pointer event because it builds the
 * tween and stores both callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Auxiliary.Attribute;
using DG.Tweening;

namespace UI.Phones
{
    public class PhoneVoiceButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField]
        [FieldName("进度条")]
        private Image _processImg;
        [SerializeField]
        [FieldName("录音时间")]
        [Range(1,30)]
        private float _recordTime;

        private Tweener _tween;
        private Action _start;
        private Action _stop;

        public void Initialize(Action startVoiceRecorder, Action stopVoiceRecorder)
        {
            _start = startVoiceRecorder;
            _stop = stopVoiceRecorder;

            _tween = _processImg.DOFillAmount(1, _recordTime)
                                        .Pause()
                                        .OnComplete(Stop);

            // Kept alive after completion so that Restart can replay the same tween on every
            // press.
            _tween.SetAutoKill(false);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            _tween.Restart();
            _start();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // If the bar already filled, OnComplete has run Stop, so the release does nothing and
            // the stop callback fires only once per press.
            if(_tween.IsPlaying())
                Stop();
        }

        private void OnDisable()
        {
            Clear();
        }

        private void OnDestroy()
        {
            _start = null;
            _stop = null;
        }

        private void Clear()
        {
            _processImg.fillAmount = 0;
            // Pausing without a kill leaves the tween reusable for the next Restart.
            _tween.Pause();
        }

        private void Stop()
        {
            Clear();
            _stop();
        }
    }
}
