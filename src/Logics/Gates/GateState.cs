/*
 * Connection states, with WaitConnect at zero.
 */
namespace Logics.Gates {
    public enum GateState {
        WaitConnect,
        Connecting,
        Connected,
        Lost,
        Closeing,
    }
}
