/*
 * Enums that describe skills: when they are checked, what condition enables them, and whether they
 * are used manually or automatically. They also cover the phase a skill triggers in, what it
 * changes, and which cards, positions or columns it targets, along with property and mark effects.
 * Values are positional, so reordering one changes its number and shifts its EnumElementName
 * label.
 */
using Auxiliary.Attribute;
using UnityEngine;


namespace Config.Script {
    // 技能触发时机
    [EnumElementName("登场", "生命改变", "战斗结束")]
    public enum SkillCheckTime {
        Enter,
        HpChange,
        End,
    }
    
    // 技能发动条件类型
    [EnumElementName("无支援", "主站状态", "支援状态", "生命低于", "生命等于", "获胜")]
    public enum SkillApplyCondition {
        NoSupport = 0,
        InBrunt,
        InSupport,
        HPBelow,
        HPEql,
        Win,
    }
    
    // 技能发动方式
    [EnumElementName("手动, 自动")]
    public enum SkillUseType {
        Manual, // 手动
        Auto,   // 自动
    }
    
    // 技能触发的阶段
    [EnumElementName("入场, 每回合, 我方回合, 死亡")]
    public enum SkillUseTime {
        Admission,   // 入场
        EachRound,   // 每回合　
        SelfRound,   // 我方回合
        Death,       // 死亡
        // The skill is cast right as the card enters the board.
        Immediate = Admission,
        /// <summary>
        /// Immediate and InstantOperation have the same value as Admission, so all three compare
        /// equal.
        /// </summary>
        InstantOperation = Admission,
    }
    
    // 技能结算效果
    [EnumElementName("金币获得量", "经验获得量", "奖品获得量", "攻击力", "战斗时间", "相对于当前值的经验获得量")]
    public enum SkillApplyType {
        GoldGain,
        ExpGain,
        RewardGain,
        Attack,
        FightTime,
        ExpGainBaseCurr,
    }
    
    // 结算作用目标
    [EnumElementName("指定一张卡", "我方一张卡", "敌方一张卡", "此卡所在竖排敌方的卡", "指定位置", "我方位置", "敌方位置", "指定一列", "我方一列", "敌方一列")]
    public enum SkillSelectType {
        /// <summary>
        /// The first four values pick cards, the next three pick positions and the last three pick
        /// columns, each as any side, own side or enemy side.
        /// </summary>
        AllCard,
        SelfCard,
        EnemyCard,
        EnemyColCard,
        AllPos,
        SelfPos,
        EnemyPos,
        AllCol,
        SelfCol,
        EnemyCol,
    }
    
    //用于技能效果，指示是主战方还是支援方
    public enum SkillFighterPos
    {
        /// <summary>
        /// Brunt is pinned to 0, so Support is 1.
        /// </summary>
        Brunt = 0, 
        Support,   
    } 

    // 属性增减类型
    [EnumElementName("生命", "攻击")]
    public enum AddPropertyType {
        Health,
        Attack,
    }

    // 标记效果
    [EnumElementName("无", "沉默,禁用技能", "缴械,不能攻击", "单卡破坏")]
    public enum MarkEffect {
        None,
        Silent,
        Disarm,
        DeathLink,
    }
}
