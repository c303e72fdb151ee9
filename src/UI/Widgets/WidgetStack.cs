/*
 * Stack of widgets where only the top one is shown: pushing hides the current top, and popping
 * hides the removed widget and shows the one beneath it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UI.Widgets
{
    public class WidgetStack
    {
        private readonly Stack<Widget> _stack;
        public WidgetStack()
        {
           _stack = new Stack<Widget>();
        }

        /// <summary>
        /// 压入窗口
        /// </summary>
        /// <param name="widget"></param>
        public void Push(Widget widget)
        {
            if (_stack.Count != 0)
            {
                _stack.Peek().Hide();
            }

            widget.Show();
            _stack.Push(widget);
        }

        /// <summary>
        /// 弹出窗口 
        /// </summary>
        public void Pop()
        {
            if (_stack.Count != 0)
            {
                _stack.Pop().Hide();
            }

            if (_stack.Count == 0) return;

            _stack.Peek().Show();
        }



        public void Clear()
        {
            // Drops the references without hiding anything, so the current top stays visible.
            _stack.Clear();
        }
    }
}
