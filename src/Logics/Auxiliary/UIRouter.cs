/*
 * Hands each server message to the waiter registered for its id and to every listener whose
 * MsgSetEnum shares a bit with the message's route set. Awaiters are pooled: Dispatch removes the
 * waiter, completes it and pushes it onto the free list for a later Awaite.
 */
using System.Collections.Generic;
using Auxiliary.Awaiters;

namespace Logics.Auxiliary {
    public static class UIRouter {
        private static readonly List<IMessageListener> _managers = new List<IMessageListener>();

        private static readonly Dictionary<uint, UnPackableAwaiter> _awaiters = new Dictionary<uint, UnPackableAwaiter>();

        private static readonly Stack<UnPackableAwaiter> _freeList = new Stack<UnPackableAwaiter>();

        public static UnPackableAwaiter Awaite(uint id) {
            var awaiter = _freeList.Count > 0 ? _freeList.Pop() : new UnPackableAwaiter();
            // A second wait on the same id replaces the earlier waiter in the table, and that
            // earlier waiter then gets no result from Dispatch.
            _awaiters[id] = awaiter;
            return awaiter;
        }

        public static void Register(IMessageListener manager) {
            _managers.Add(manager);
        }

        public static void UnRegister(IMessageListener messageListener) {
            _managers.Remove(messageListener);
        }

        public static void Dispatch(ServerMsgInfo info) {
            if (_awaiters.TryGetValue(info.Id, out UnPackableAwaiter awaiter)) {
                _awaiters.Remove(info.Id);
                awaiter.SetResult(info.Msg);
                _freeList.Push(awaiter);
            }

            // A copy, since a listener may register another (a panel it creates) meanwhile.
            new List<IMessageListener>(_managers).ForEach(manager => {
                if ((manager.MsgSetEnum & info.Route.Set) != 0) {
                    manager.Dispatch(info.Route.Set, info.Route.MsgEnum, info.Msg);
                }
            });
        }

        public static void Clear() {
            _managers.Clear();
            _awaiters.Clear();
            _freeList.Clear();
        }
    }
}
