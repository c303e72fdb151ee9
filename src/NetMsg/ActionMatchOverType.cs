/*
 * Match-end reasons, numbered 0 to 2 in the order shown.
 */
namespace NetMsg {
    public enum ActionMatchOverType {
        Tied,             //平局
        TargetLost,       //对方输了(娘娘死亡或其它情况导致的对方输了)
        TargetSurrender,  //对方认输
    }
}
