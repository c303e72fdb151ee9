/*
 * Widget base for exclusive frames: enabling one pushes it onto FrameStack, which pauses the
 * previous top frame. By default, pausing and backtracking hide the frame and resuming shows it
 * again.
 */
using Auxiliary.Algorithm;
using UnityEngine;

namespace UI.Widgets
{
    /// <summary>
    /// 独占式窗口，一个设备在当前时间只能显示出来一个独占式窗口
    /// </summary>
    public class Frame : Widget, IRecyclable
    {
        /// <summary>
        /// Set by FrameStack when the frame is pushed, and cleared when backtracking pops it.
        /// </summary>
        [HideInInspector]
        public bool IsInFrameStack;

        protected override void OnEnable()
        {
            base.OnEnable();
            FrameStack.PushFrame(this);
        }

        public virtual void OnBacktrack()
        {
            Hide();
        }


        public virtual void OnPause()
        {
            Hide();
        }

        public virtual void OnResume()
        {
            Show();
        }

        public virtual void Dispose()
        {
            
        }

        public void Recycle()
        {
            
        }
    }
}
