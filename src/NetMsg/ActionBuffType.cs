/*
 * Two buff kinds: Card (0) and Position (1).
 */
namespace NetMsg {
    public enum ActionBuffType {
        Card,
        Position,
    }
}
