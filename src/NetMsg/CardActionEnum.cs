using NetWorkMsg;

namespace NetMsg
{
    public enum CardActionEnum
    {
        /// <summary>
        /// These values are sent as message IDs, so the explicit numbers must stay stable.
        /// </summary>
        ActionEnterBattlefieldP = 0, //登场
        //计时
        ActionBeginPickP       = 1, //开始选择
        ActionPickUpEndP       = 2, //选择卡片结束
        ActionTurnBeginP       = 3, //攻击回合开始
        ActionTurnBeginEndP    = 4, //编队完成，攻击回合计时开始
        ActionEnterTurnP       = 5, //进入攻击
        ActionAutoFightP       = 6, //自动战斗
        ActionAutoFightEndP    = 7, //自动战斗结束


        /// <summary>
        /// From here on, values are per-card actions; values 0 to 7 drive timing.
        /// </summary>
        ActionPickUpSP                   = 8,  // 选择卡片 开始
        ActionPickUpEP                   = 9,  // 选择卡片 结束
        ActionPutOnP                     = 10, // 放置卡片位置
        ActionAttackP                    = 11, // 攻击
        ActionPropertyChangeP            = 12, // 卡片参数变化(生命&攻击力)
        ActionSetPropertyP               = 13, // 设置卡片参数(生命&攻击力)
        ActionDeadP                      = 14, // 卡片死亡
        ActionReviveSP                   = 15, // 卡片复苏 开始
        ActionReviveEP                   = 16, // 卡片复苏 结束
        ActionBackP                      = 17, // 撤退
        ActionMoveP                      = 18, // 移动
        ActionModifyStaminaLimitP        = 19, // 临时修改体力上线
        ActionModifyStaminaP             = 20, // 临时修改体力
        ActionUseSkillP                  = 21, // 使用技能
        ActionAddBuffP                   = 22, // 添加buff
        ActionTriggerBuffP               = 23, // 触发buff
        ActionRmvBuffP                   = 24, // 删除buff
        ActionMatchOverP                 = 25, // 比赛结束
    }
}
