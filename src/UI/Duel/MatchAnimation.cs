/*
 * Chained DOTween effect for the matching screen, timed by the inspector values. After DelayTime
 * the first element moves to MovePos, and its completion moves the second and third elements there
 * too. Two timer cycles then start, and nothing in this class stops them. In the first, the third
 * element repeatedly flies toward FontPos and snaps back. In the second, the tree image blinks and
 * hides on a fixed cycle.
 */
using System.Collections.Generic;
using DG.Tweening;
using Logics.Auxiliary.TimeUtils;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Duel
{
    public class MatchAnimation : MonoBehaviour
    {
        //动画参数配置
        public List<RectTransform> EffectRTList;

        public Image EffectTreeCG;
        /// <summary> 动画延时 </summary>
        public float DelayTime;
        /// <summary> 文字下落时间 </summary>
        public float OneSpeed;
        /// <summary> 底部灰色条出现的时间 </summary>
        public float TwoSpeed;
        /// <summary> 文字浮动的第二次停顿时间 </summary>
        public float TwoSpeed2;
        /// <summary> 底部灰色条闪烁的时间 </summary>
        public float TreeSpeed;
        /// <summary> 起飞时间 </summary>
        public float FontSpeed;
        /// <summary> 起飞延时时间 </summary>
        public float FontDelaySpeed;
        /// <summary> X移动大小 </summary>
        public float FontMoveX;
        /// <summary> 底部灰色条位置 </summary>
        public Vector3 MovePos;
        /// <summary> 文字起飞配置 </summary>
        public Vector3 FontPos;

        void Start()
        {
            // The tree image starts fully transparent; the first move's completion triggers
            // EffectTwoMove.
            EffectTreeCG.DOFade(0f, 0f);

            EffectRTList[0].DOLocalMove(MovePos, OneSpeed).OnComplete(EffectTwoMove).SetDelay(DelayTime);

        }

        void EffectTwoMove()
        {
            EffectRTList[2].DOLocalMove(MovePos, FontSpeed).OnComplete(FontMove).SetDelay(TwoSpeed2 * 2);
            EffectRTList[1].DOLocalMove(MovePos, TwoSpeed).OnComplete(EffectTreeShow).SetDelay(TwoSpeed2).SetEase(Ease.Linear);
        }
        void FontMove()
        {
            // Two loops in the default restart mode play the move toward FontPos twice. FontHide
            // then snaps the element back to MovePos and calls FontMove again, FontDelaySpeed
            // seconds later.
            EffectRTList[2].DOLocalMove( FontPos, FontSpeed).SetLoops(2);
            TimerWheel.AddUiTimer(FontDelaySpeed, FontHide);
        }
        void FontHide()
        {
            EffectRTList[2].DOLocalMove( MovePos, 0f).OnComplete(FontMove);
        }
        public void EffectTreeShow()
        {
            // Fades in over 0.1 s twice, then hides again after 0.5 s. Hide re-enters this method
            // after TreeSpeed, so the blink repeats every 0.5 + TreeSpeed seconds.
            EffectTreeCG.DOFade(1f, 0.1f).SetLoops(2);
            TimerWheel.AddUiTimer(0.5f, EffEctTreeHide);
        }
        void EffEctTreeHide(){
            EffectTreeCG.DOFade(0f, 0f);
            TimerWheel.AddUiTimer(TreeSpeed, Hide);
        }
        void Hide()
        {
            EffectTreeShow();
        }
    }
}
