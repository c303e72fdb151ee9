using Auxiliary.Algorithm;

namespace UI.Widgets
{
    /// <summary>
    /// 窗口堆栈
    /// </summary>
    public static class FrameStack
    {
        /// <summary>
        /// 禁止回退
        /// </summary>
        public static bool BlockBacktrack = false;

        private static readonly SingleLinkedList<Frame> _frames = new SingleLinkedList<Frame>();

        /// <summary>
        /// 压入一个框
        /// </summary>
        /// <param name="frame"></param>
        public static void PushFrame(Frame frame)
        {
            var head = _frames.Head;

            if (head != null)
            {
                // Re-enabling the frame already on top does not push it a second time, nor one
                // already in the stack while the top is closing (the window under the camera
                // scanner comes back with the canvas before the scanner is popped).
                if (head.Value == frame || frame.IsInFrameStack && !head.Value.IsVisible) return;
                
                head.Value.OnPause();
            }

            _frames.AddFirst(frame);
            frame.IsInFrameStack = true;
        }

        /// <summary>
        /// 执行回退
        /// </summary>
        public static void Backtrack()
        {
            if (BlockBacktrack) return;


            var head = _frames.Head;
            if (head == null) return;

            head.Value.OnBacktrack();

            // The bottom frame gets OnBacktrack but is never popped, so the stack never becomes
            // empty after the first push.
            if (_frames.Count == 1) return;
            
            // IsInFrameStack is cleared so that WindowManager may destroy the frame later.
            _frames.TakeFirst().IsInFrameStack = false;
            _frames.Head?.Value.OnResume();
        }

        /// <summary>
        /// 获取当前帧
        /// </summary>
        /// <returns></returns>
        public static Frame Peak()
        {
            // Throws if nothing has been pushed yet.
            return _frames.Head.Value;
        }


        //清空
        public static void Clear()
        {
            _frames.Dispose();
        }
    }
}
