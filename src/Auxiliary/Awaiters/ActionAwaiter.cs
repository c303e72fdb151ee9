/*
 * Makes an async method wait until Invoke is called: IsCompleted is always false, so await stores
 * the continuation, and Invoke resumes it once.
 */
using System;
using static AsyncTools;

namespace Auxiliary.Awaiters
{
    /// <summary>
    /// 强制暂停等待，仅作用在异步方法中
    /// </summary>
    public class ActionAwaiter:Awaiter
    {
        private Action _continuation;
        public override bool IsCompleted => false;

        public override void OnCompleted(Action action)
        {
            _continuation = action;
        }

        public void Invoke()
        {
            _continuation?.Invoke();
            _continuation = null;    //防止此方法被多次调用
        }

    }
}
