/*
 * Skill target kinds numbered Card 0 and Position 1.
 */
namespace NetMsg {
    public enum ActionSkillType {
        Card,     //作用于卡牌
        Position, //作用于位置
    }
}
