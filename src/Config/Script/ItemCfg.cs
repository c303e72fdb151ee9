/*
 * Item categories, food kinds and food effects. FoodType passes its names as one comma-separated
 * string, while the others use one string per value.
 */
using Auxiliary.Attribute;

namespace Config.Script {
    // 物品类型
    [EnumElementName("蛋", "礼物", "食物", "装备")]
    public enum ItemType {
        Egg,
        Gift,
        Food,
        Equipment,
    }

    // 食物类型
    [EnumElementName("糖果, 蛋糕, 水果")]
    public enum FoodType {
        Sugar,
        Cake,
        Fruit,
    }

    // 食物效果
    [EnumElementName("血量百分比", "血量数", "等级", "等级经验百分比")]
    public enum FoodEffect {
        HealthPercent,
        HealthPoint,
        Level,
        LevelExp,
    }
}
