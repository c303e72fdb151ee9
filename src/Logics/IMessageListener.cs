/*
 * A listener that exposes a MsgSetEnum and receives messages with their set, tag and payload.
 */
using NetMsg;
using NetWorkMsg;

namespace Logics {
    public interface IMessageListener {
        MsgSetEnum MsgSetEnum { get; }
        void Dispatch(MsgSetEnum setTag, uint messageTag, IUnPackable iUnPackable);
    }
}
