/*
 * Drives the draw animation through Animator parameters. DrawCard opens the pile, triggers one
 * drawing, and returns an ActionAwaiter that PlayPileIn invokes once all draws are done.
 */
using Auxiliary.Awaiters;
using UI.CardBattle;
using UnityEngine;

namespace UI.CardBattle
{
    public class DrawAnimController : MonoBehaviour
    {
        protected Animator Animator;
        protected int NeedDrawtimes;
        protected ActionAwaiter _actionAwaiter;

        protected virtual void Awake()
        {
            Animator        = GetComponent<Animator>();
            _actionAwaiter  = new ActionAwaiter();
        }

        public ActionAwaiter DrawCard(int drawnum)
        {
            NeedDrawtimes = drawnum;
            PlayPileOut();
            PlayFirstDrawing();
            return _actionAwaiter;
        }

        protected void PlayPileOut()
        {
            Animator.SetBool("drawstate", true);
        }

        protected virtual void PlayPileIn()
        {
            Animator.SetBool("drawstate", false);
            _actionAwaiter.Invoke();
        }

        protected void PlayFirstDrawing()
        {
            Animator.SetTrigger("drawing");
        }

        /// <summary>
        /// 检查
        /// </summary>
        protected virtual void CheckDrawTimes()
        {
            // Counts down the draws still owed. DrawCard(3) triggers one drawing; later calls here
            // leave 2 and then 1 and trigger again each time, and 0 closes the pile. DrawCard(0)
            // still plays one drawing, since -1 is not above 0.
            NeedDrawtimes--;
            if (NeedDrawtimes > 0)
            {
                PlayFirstDrawing();
                return;
            }
            PlayPileIn();
        }

        protected ActionAwaiter GetAwaiter()
        {
            return _actionAwaiter;
        }
    }

}
