/*
 * Action target kinds numbered Card 0 and Crystal 1.
 */
namespace NetMsg {
    public enum ActionTargetType {
        Card,    //目标为卡牌
        Crystal, //目标为娘娘
    }
}
