/*
 * Moves the dragon around a loop in linear legs of MoveSpeed seconds each: start to center, center
 * to right, back to center, then back to start. Each leg's OnComplete starts the next leg. The
 * rotation snaps to zero on the outward half and to Rotate on the return. Meanwhile the line yoyos
 * toward LinePos forever and fades in on center-bound legs and out on outward ones.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Random = System.Random;

namespace UI.HomePages
{
    public class CloudAnimation : MonoBehaviour
    {
        public RectTransform LineTransform;
        public CanvasGroup LineCG;
        public RectTransform DragonTransform;
        public float MoveSpeed;
        public Vector2 CenterPos;
        public Vector2 StartPos;
        public Vector2 RightPos;
        public Vector3 Rotate;
        public Vector2 LinePos;

        private void Start()
        {
            DragonStartMove();
            LineTransform.DOAnchorPos(LinePos, MoveSpeed * 2).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
            // Hides the line at once. The fade-in queued by DragonStartMove is delayed 2 seconds.
            LineCG.DOFade(0, 0);
        }

        private void DragonStartMove()
        {
            // A zero duration snaps the rotation instead of animating it.
            DragonTransform.DORotate(Vector3.zero, 0);
            DragonTransform.DOAnchorPos(CenterPos, MoveSpeed).OnComplete(DragonRightMove).SetEase(Ease.Linear);
            // The fade delays are fixed seconds and do not scale with MoveSpeed.
            LineCG.DOFade(1, 1).SetDelay(2);
        }

        private void DragonRightMove()
        {
            DragonTransform.DOAnchorPos(RightPos, MoveSpeed).OnComplete(DragonCenterMove).SetEase(Ease.Linear);
            LineCG.DOFade(0, 1).SetDelay(3);
        }

        private void DragonCenterMove()
        {
            DragonTransform.DORotate(Rotate, 0);
            DragonTransform.DOAnchorPos(CenterPos, MoveSpeed).OnComplete(DragonLeftMove).SetEase(Ease.Linear);
            LineCG.DOFade(1, 1).SetDelay(2);
        }

        private void DragonLeftMove()
        {
            DragonTransform.DOAnchorPos(StartPos, MoveSpeed).OnComplete(DragonStartMove).SetEase(Ease.Linear);
            LineCG.DOFade(0, 1).SetDelay(3);
        }
    }
}
