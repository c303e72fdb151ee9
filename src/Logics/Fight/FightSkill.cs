/*
 * Holds one configured skill for one fight actor and decides whether and how it takes effect. The
 * Check* methods report which moments the skill config lists: enter, HP change or end. ApplyCheck
 * tests every configured condition against the actor's slot position and HP. ApplySkill then
 * changes either the fight manager's cooldown and reward or the actor's attack. UnApply acts only
 * on the Attack type, subtracting a percentage of the current attack.
 */
using System.Linq;

using Config.Script;
using UI.Fight;

namespace Logics.Fight
{
    public class FightSkill
    {
        readonly SkillCfg          _cfg;
        readonly FightActor        _actor;
        /// <summary>
        /// Slot the actor fights in for this skill; the position conditions compare it against
        /// Brunt or Support.
        /// </summary>
        readonly SkillFighterPos   _fighterPos;

        public FightSkill(FightActor actor, SkillCfg cfg, SkillFighterPos fighterPos)
        {
            _actor        = actor;
            _cfg          = cfg;
            _fighterPos   = fighterPos;
        }

        // 检查技能是否拥有进入机制
        public bool CheckEnter()
        {
            // True if any entry in the config's check-time list is Enter; duplicate entries make
            // no difference.
            return _cfg.CheckTime.Any(x => x == SkillCheckTime.Enter);
        }
        
        // 检查技能是否拥有血量变化机制
        public bool CheckHpChange()
        {
            return _cfg.CheckTime.Any(x => x == SkillCheckTime.HpChange);
        }

        // 检查技能是否拥有结束机制
        public bool CheckEnd()
        {
            return _cfg.CheckTime.Any(x => x == SkillCheckTime.End);
        }
        
/// <summary>
/// 检查单项技能是否允许
/// </summary>
        bool CheckCondition(SkillApplyCondition condition)
        {
            switch (condition)
            {
                case SkillApplyCondition.InBrunt:
                    return _fighterPos == SkillFighterPos.Brunt;
                case SkillApplyCondition.InSupport:
                    return _fighterPos == SkillFighterPos.Support;
                case SkillApplyCondition.HPBelow:
                {
                    // Threshold conditions read their percent from Parameters[1], while ApplySkill
                    // reads its amount from Parameters[0].
                    int percent = _cfg.Parameters[1];
                    // Integer percentage of remaining HP, truncated: Hp 45 of HpMax 200 gives 4500
                    // / 200 = 22, so a configured threshold of 25 passes here.
                    return _actor.Hp * 100 / _actor.HpMax <= percent;
                }
                case SkillApplyCondition.HPEql:
                {
                    int percent = _cfg.Parameters[1];
                    // Uses the same truncated percentage, so Hp 45 of 200 matches a configured 22
                    // exactly.
                    return _actor.Hp * 100 / _actor.HpMax == percent;
                }
                // Win, NoSupport and any unlisted condition never block the skill.
                case SkillApplyCondition.Win:
                    return true;
                case SkillApplyCondition.NoSupport:
                default:
                    return true;
            }
        }
/// <summary>
/// 检查技能是否生效，全部满足才生效
/// </summary>
        public bool ApplyCheck()
        {
            // All stops at the first failing condition and returns true for an empty condition
            // list, so a skill with no conditions always passes.
            return _cfg.Conditions.All(CheckCondition);
        }

        // 应用技能
        public void ApplySkill()
        {
            var context = Loader.Instance.Manager;
            switch (_cfg.ApplyType)
            {
                case SkillApplyType.FightTime:                  // 可战斗次数刷新
                    // Each case takes its amount from Parameters[0]. Rewards and cooldown live on
                    // the shared fight manager, while attack lives on this actor.
                    context.ModifyCoolDown(_cfg.Parameters[0]);
                    break;
                case SkillApplyType.GoldGain:                   // 金币加成
                    var reward1 = context.Reward;
                    // Adds a percentage of the current gold: Gold 200 with parameter 15 becomes
                    // 200 + 200 * 15 / 100 = 230.
                    reward1.Gold += reward1.Gold * _cfg.Parameters[0] / 100;
                    break;
                case SkillApplyType.ExpGain:                    // 经验加成
                    var reward2 = context.Reward;
                    reward2.Exp  += reward2.Exp * _cfg.Parameters[0] / 100;
                    break;
                case SkillApplyType.RewardGain:                 // 获取到额外的随机奖励
                    context.Reward.AddExtraRewardNumber(_cfg.Parameters[0]);
                    break;
                case SkillApplyType.Attack:                     // 攻击力上升
                    // The boost is computed from the attack at the moment of applying.
                    _actor.ModifyAttack(_actor.Attack * _cfg.Parameters[0]/ 100);
                    break;
                case SkillApplyType.ExpGainBaseCurr:            // 根据当前坐骑经验加成
                    var player                = Players.Player.Instance;
                    // Takes the experience base from the centre fighter of the map lineup.
                    uint id                    = player.Map.Info.Fighters[(int) NetMsg.FighterPos.Centre];
                    var dragon               = player.Dragons.GetDragon(id);
                    // Adds a percentage of that dragon's current experience, not of the reward's
                    // own experience.
                    context.Reward.Exp += dragon.NowExp * _cfg.Parameters[0] / 100;
                    break;
            }
        }

        public void UnApply()
        {
            switch (_cfg.ApplyType)
            {
                case SkillApplyType.Attack:                     // 攻击力上升
                    // Attack is the only type with an undo step. It subtracts the percentage of
                    // the attack current at the time of this call; every other type is left
                    // unchanged.
                    _actor.ModifyAttack(-_actor.Attack * _cfg.Parameters[0]/ 100);
                    break;
            }
        }
    }
}
