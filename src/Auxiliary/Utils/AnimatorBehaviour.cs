/*
 * Base component that caches the sibling Animator in Awake and offers overridable calls that set
 * fixed trigger and bool parameters, which must exist under those exact names in the animator
 * controller.
 */
using UnityEngine;

namespace Auxiliary.Utils
{
    public class AnimatorBehaviour : MonoBehaviour
    {
        protected Animator Animator { get; private set; }

        /// <summary>
        /// Subclasses that override Awake must call base.Awake, otherwise Animator stays null.
        /// </summary>
        protected virtual void Awake()
        {
            Animator = GetComponent<Animator>();
        }

        public virtual void PlayInteractAnimation()
        {
            Animator.SetTrigger("hudong");
        }

        public virtual void PlayLvlupAnimation()
        {
            Animator.SetTrigger("shengji");
        }

        protected virtual void PlayAttackAnimation()
        {
            Animator.SetTrigger("tuhuo");
        }

        public virtual void PlayFlyAnimation()
        {
            // Fly and death set their bools to true, and nothing here resets them.
            Animator.SetBool("fei",true);
        }

        public virtual void PlayBeHitAnimation()
        {
            Animator.SetTrigger("beiji");
        }
    
        protected virtual void PlayDeathAnimation()
        {
            Animator.SetBool("siwang",true);
        }

        protected virtual void TuHuo()
        {
        }

        protected virtual void TuHuoEnd()
        {
        }
    }
}
