/*
 * Two player states: WaitSync at zero, then Done.
 */
namespace Logics.Players {
    public enum PlayerState {
        WaitSync,
        Done,
    }
}
