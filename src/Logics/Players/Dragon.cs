/*
 * Holds one dragon's level, experience, health, SP, attack, elemental defences and happiness and
 * friendship values on the client, built from a DragonInfo. The code treats the stored totals as
 * already including the worn gear: PutOnEquip, TakeOffEquip and EquipUpgrade add or remove gear
 * stats, and UpgradeReq rebuilds health and attack from base values plus gear. Methods ending in
 * Req send the matching request through Gate, some after changing local values; the others change
 * local values only. Gear with EquipId 0 counts as nothing worn.
 */
using System;
using System.Linq;
using Logics.Gates;
using UnityEngine;
using NetMsg;

namespace Logics.Players
{
    public class Dragon
    {
        /// <summary>
        /// Upper bound that ModifyHappy and ModifyFriendship clamp HappyExp and FriendExp to, with
        /// 0 as the lower bound.
        /// </summary>
        public const int MaxPropertyValue = 100;
        
        public int Level { get; private set; }
        public int NowExp { get; private set; }
        public int NowHp { get; private set; }
        public int HpMax { get; private set; }
        public int HpBase { get; private set; }
        public int NowSp { get; private set; }
        public int SpMax { get; private set; }
        public int Attack { get; private set; }
        public int AttackBase { get; private set; }
        public int FireDef { get; private set; }
        public int IceDef { get; private set; }
        public int StormDef { get; private set; }
        public int PoisonDef { get; private set; }
        public int HappyExp { get; private set; }
        public int GrowthExp { get; private set; }
        public int FriendExp { get; private set; }
        
        /// <summary>
        /// Worn gear; an EquipId of 0 means nothing is worn, and the totals above include its
        /// stats.
        /// </summary>
        public EquipInfo Equip;
        
        public readonly int Id;
        public readonly int CfgId;
        public readonly int CharacterId;
        
        public Dragon(DragonInfo info)
        {
            Id = (int) info.DragonId;
            CfgId = (int) info.CfgId;
            CharacterId = (int) info.CharacterId;
            Level = (int) info.Level;
            NowExp = (int) info.Exp;
            NowHp = (int) info.Hp;
            HpMax = (int) info.HpMax;
            HpBase = (int) info.HpBase;
            NowSp = (int) info.Sp;
            SpMax = (int) info.SpMax;
            Attack = (int) info.Attack;
            AttackBase = (int) info.AttackBase;
            FireDef = info.FireDef;
            IceDef = info.IceDef;
            StormDef = info.StormDef;
            PoisonDef = info.PoisonDef;
            HappyExp = (int) info.HappyExp;
            GrowthExp = (int) info.GrowthExp;
            FriendExp = (int) info.FriendExp;
            Equip = info.Equip;
        }
        /// <summary>
        /// Level rises first, and then health and attack are rebuilt. Example: HpBase 100,
        /// GrowthExp 30 and level 2 to 3 give 100 + 30 × 1 = 130, plus worn gear Health 20 for 150.
        /// Defences are not recomputed.
        /// </summary>
        public void UpgradeReq(int needExp)
        {
            var oldHpMax = HpMax;
            HpMax = Mathf.FloorToInt(HpBase + GrowthExp * (++Level / 3f)) + (Equip.EquipId != 0 ? (int) Equip.Health : 0);
            // Keeps the same share of health: 60 of 120 becomes 75 of 150. This assumes the old
            // HpMax is nonzero.
            NowHp = Mathf.FloorToInt(NowHp / (float)oldHpMax * HpMax);// 取整会有误差
            // Computed as ((GrowthExp / 4) × Level) / 3. Example: AttackBase 10, GrowthExp 30 and
            // Level 3 give 10 + 7.5 = 17.5, floored to 17, plus the gear's attack.
            Attack = Mathf.FloorToInt(AttackBase + GrowthExp / 4f * Level / 3f) + (Equip.EquipId != 0 ? (int) Equip.Attack : 0);
            NowExp -= needExp;
            Gate.Send(new DragonUpgradeQ {DragonId = (uint) Id});
        }
        /// <summary>
        /// TakeOffEquip removes the gear's bonuses before the gear is discarded.
        /// </summary>
        public void ResolveEquipReq()
        {
            TakeOffEquip();
            Equip = new EquipInfo();
            Gate.Send(new DragonEquipResolveQ {DragonId = (uint) Id});
        }
        public void UpgradeEquipReq()
        {
            Gate.Send(new DragonEquipUpgradeQ {DragonId = (uint) Id});
        }
        /// <summary>
        /// Only sends; the stats change when PutOnEquip is called with the gear.
        /// </summary>
        public void PutOnEquipReq(uint equipId)
        {
            Gate.Send(new PutEquipOnQ {DragonId = (uint) Id, EquipId = equipId});
        }
        public void UpdateHpReq(float hpRatio)
        {
            // The ratio applies to HpMax and is floored at 1: HpMax 150 with ratio 0.004 gives
            // 0.6, truncated to 0 and raised to 1.
            NowHp = Math.Max(1, (int) (HpMax * hpRatio));
            Gate.Send(new UpdateHpQ {DragonId = (uint) Id, Health = (uint) NowHp});
        }
        /// <summary>
        /// Adds the gear's stats on top of the current totals without removing gear already worn,
        /// so TakeOffEquip must come first or the bonuses stack.
        /// </summary>
        public void PutOnEquip(EquipInfo info)
        {
            Equip = info;
            NowHp += (int) Equip.Health;
            HpMax += (int) Equip.Health;
            Attack += (int) Equip.Attack;
            IceDef += (int) Equip.IceDef;
            FireDef += (int) Equip.FireDef;
            StormDef += (int) Equip.StormDef;
            PoisonDef += (int) Equip.PoisonDef;
        }
        public EquipInfo TakeOffEquip()
        {
            // Returns null when nothing is worn.
            if (Equip.EquipId == 0)
                return null;
            // Health and max health stop at 0 (NowHp 15 with gear Health 20 gives 0), but attack
            // and the defences below are subtracted without a floor.
            NowHp = Math.Max(0, NowHp - (int) Equip.Health);
            HpMax = Math.Max(0, HpMax - (int) Equip.Health);
            Attack -= (int) Equip.Attack;
            IceDef -= (int) Equip.IceDef;
            FireDef -= (int) Equip.FireDef;
            StormDef -= (int) Equip.StormDef;
            PoisonDef -= (int) Equip.PoisonDef;
            // Returns the taken-off gear with its id kept; Equip itself becomes empty.
            var takenOff = Equip;
            Equip = new EquipInfo();
            return takenOff;
        }
        public void ModifyExp(int val)
        {
            NowExp += val;
        }
        public void ModifyLevel(int val)
        {
            Level += val;
        }
        public void ModifyHealth(int val)
        {
            // Capped at HpMax; a negative val lowers health with no lower bound.
            NowHp = Math.Min(val + NowHp, HpMax);
        }
        public void ModifyHappy(int val)
        {
            // Example: HappyExp 95 plus 10 clamps to 100, and 5 minus 10 clamps to 0.
            HappyExp = Mathf.Clamp( val + HappyExp, 0, MaxPropertyValue);
        }
        public void ModifyFriendship(int val)
        {
            FriendExp = Mathf.Clamp(val + FriendExp, 0, MaxPropertyValue);
        }
        /// <summary>
        /// The gear's own stats rise; if the gear is worn, the dragon's totals rise with them.
        /// </summary>
        public void EquipUpgrade(UpgradeIncInfo incInfo)
        {
            Equip.Attack += incInfo.Attack;
            Equip.Health += incInfo.Health;
            Equip.IceDef += incInfo.IceDef;
            Equip.FireDef += incInfo.FireDef;
            Equip.StormDef += incInfo.StormDef;
            Equip.PoisonDef += incInfo.PoisonDef;
            // EquipId 0 is the same empty-slot test used by TakeOffEquip and UpgradeReq; the
            // gear's level rises either way.
            if (Equip.EquipId != 0)
            {
                NowHp += (int) incInfo.Health;
                HpMax += (int) incInfo.Health;
                Attack += (int) incInfo.Attack;
                IceDef += (int) incInfo.IceDef;
                FireDef += (int) incInfo.FireDef;
                StormDef += (int) incInfo.StormDef;
                PoisonDef += (int) incInfo.PoisonDef;
            }
            Equip.Level++;
        }
    }
}
