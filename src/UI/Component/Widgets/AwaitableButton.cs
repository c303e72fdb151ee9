/*
 * Lets a button be awaited. The first GetAwaiter call creates one ActionAwaiter and adds a click
 * listener that invokes it, and later calls return the same awaiter.
 */
using Auxiliary.Awaiters;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UI.Component.Widgets
{
    public class AwaitableButton : Button
    {
        ActionAwaiter _awaiter;
        public ActionAwaiter GetAwaiter()
        {
            if (_awaiter == null)
            {
                _awaiter = new ActionAwaiter();
                onClick.AddListener(() =>
                {
                    _awaiter.Invoke();
                });
            }
            return _awaiter;
        }
    }
}
