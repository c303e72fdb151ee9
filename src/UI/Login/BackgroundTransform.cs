/*
 * Moves a UI element vertically with DOTween. Start picks a start offset of minus two screen
 * heights for UP or plus two for Down. Normal first tweens from the current position to zero, then
 * jumps to that offset and loops. Special jumps there and loops at once. Disabling pauses the
 * looping tween and enabling resumes it.
 */
using DG.Tweening;
using UnityEngine;

namespace UI.Login
{
    public class BackgroundTransform : MonoBehaviour
    {
        public float MoveSpeed;
        public State MoveState = State.Down;
        public CaptionType Type;
        private float _startPos;
        private RectTransform _rT;
        private Tweener _tween;

        private void Start()
        {
            _rT = GetComponent<RectTransform>();
            switch (MoveState)
            {
                case State.UP:
                    _startPos = -Screen.height * 2;
                    break;
                case State.Down:
                    _startPos = Screen.height * 2;
                    break;
            }

            switch (Type)
            {
                case CaptionType.Normal:
                    StartPlay();
                    break;
                case CaptionType.Special:
                    _rT.DOAnchorPosY(_startPos, 0);
                    LoopPlay();
                    break;
            }
        }

        private void OnEnable()
        {
            // _tween is only assigned once LoopPlay runs, so it can still be null here.
            _tween?.Play();
        }

        private void OnDisable()
        {
            _tween.Pause();
        }

        private void StartPlay()
        {
            _rT.DOAnchorPosY(0, MoveSpeed).OnComplete(ChangePos).SetEase(Ease.Linear);
        }

        private void ChangePos()
        {
            _rT.DOAnchorPosY(_startPos, 0).OnComplete(LoopPlay);
        }

        private void LoopPlay()
        {
            // Each loop restarts at _startPos and lasts twice the first pass, so MoveSpeed is a
            // duration: with MoveSpeed 10, the first pass takes 10 and each loop 20.
            _tween = _rT.DOAnchorPosY(0, MoveSpeed * 2).SetLoops(-1).SetEase(Ease.Linear);
        }
    }
}
