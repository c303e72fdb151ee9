/*
 * Lets network messages and delay tuples be used with await. A message implementing
 * IServerCallbackable is awaited through the UnPackableAwaiter that UIRouter.Awaite returns for
 * its UnPackableId. SetResult later stores the reply and resumes the waiting method, whose
 * GetResult reads the reply, and then clears both fields.
 */
using System;
using Logics.Auxiliary;
using NetWorkMsg;

namespace Auxiliary.Awaiters
{
    public static class GetAwaiterExtend
    {
        public static UnPackableAwaiter GetAwaiter(this IServerCallbackable msg)
        {
            return UIRouter.Awaite(msg.UnPackableId);
        }

        public static AsyncTools.Awaiter GetAwaiter(this (float, System.Threading.CancellationTokenSource) delayWithCancell)
        {
            return new AsyncTools.DelayAwaiter(delayWithCancell.Item1, delayWithCancell.Item2.Token);
        }
    }

    public class UnPackableAwaiter : System.Runtime.CompilerServices.INotifyCompletion
    {
        private IUnPackable _result;
        private Action _continuation;
        public UnPackableAwaiter()
        {
            _result = null;
        }
        public bool IsCompleted => _result!=null;
        public void OnCompleted(Action action)
        {
            _continuation = action;
        }

        public void SetResult(IUnPackable unPackable)
        {
            _result = unPackable;
            // The result can be read only while this continuation runs, and OnCompleted must
            // already have registered one.
            _continuation();
            _result = null;
            _continuation = null;
        }

        public IUnPackable GetResult()
        {

            return _result;
        }
    }
}
