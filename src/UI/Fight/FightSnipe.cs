/*
 * Plays a short aiming loop on crosshair frames, with a counter limiting it to three rounds. Each
 * round resets the frames, shrinks FrameOne to 0.3 and fades FrameImgTwo, then fades FrameImgOne
 * three times before starting the next round. StopAnimation only zeroes the counter, so running
 * tweens finish and the next round check ends the chain.
 */
using DG.Tweening;
using Logics.Players;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Fight
{
    ///<summary>
    /// 狙击瞄准动画.
    ///</summary >
    public class FightSnipe : MonoBehaviour
    {
        public RectTransform FrameOne;
        public Image FrameImgOne;
        public Image FrameImgTwo;
        public Image FrameImgThree;
        public float Speed;
        public float SpeedTwo;
        private int _nowCount;
        private const int LoopTimes = 3;

        public void PlayAnimation()
        {
            // A positive counter means a run is already in progress, so repeated calls from the
            // indicator do not restart it.
            if (_nowCount > 0) return;
            _nowCount = LoopTimes;
            AnimLoopBegin();
        }

        public void StopAnimation()
        {
            _nowCount = 0;
        }
     
        private void AnimLoopBegin()
        {
            if (_nowCount <= 0) return;
            _nowCount--;
            
            Reset();
            FrameOne.DOScale(0.3f, Speed)
                .OnComplete(AnimLoopEnd);
            FrameImgTwo.DOFade(0, SpeedTwo)
                .SetDelay(0.1f);
        }
        
        private void AnimLoopEnd()
        {
            FrameImgOne.DOFade(0, SpeedTwo).SetLoops(LoopTimes).OnComplete(AnimLoopBegin);

            FrameImgThree.DOFade(1, SpeedTwo);
        }

        private void Reset()
        {
            FrameOne.DOScale(1, 0f);
            FrameImgOne.DOFade(1,0);          
 
            FrameImgTwo.DOFade(1, 0);
            FrameImgThree.DOFade(1,0);
        }
    }
}
