/*
 * Caches the equipment bag and the material count. Both stay unset until a GetEquipBagP reply is
 * dispatched, and until then Dispatch drops every other message. Upgrade and resolve requests are
 * sent without waiting for an answer. Local state is changed by separate calls (Upgrade,
 * RemoveItem, Replace, CheckDeductMaterial), not by the replies.
 */
using Logics.Gates;
using NetMsg;
using NetWorkMsg;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Logics.Players
{
    public class Equip : IServerModule
    {
        #region Fields
        /// <summary>
        /// Set once the first bag reply is applied. CheckSynchronized asks the server only while it
        /// is false.
        /// </summary>
        private bool _isInited;
        #endregion

        #region Properties
        public Dictionary<uint, EquipInfo> EquipDict { get; private set; }
        public int Materials { get; private set; }
        #endregion

        #region Constructors
        public Equip()
        {
            _isInited = false;
            EquipDict = new Dictionary<uint, EquipInfo>();
        }
        #endregion

        #region Methods
        public EquipInfo GetEquipInfo(uint equipId)
        {
            EquipInfo equipInfo;
            EquipDict.TryGetValue(equipId, out equipInfo);

            return equipInfo;
        }

        public void DayRefresh()
        {
        }

        public async Task CheckSynchronized()
        {
            if (!_isInited)
            {
                var rsp = await Gate.SendAsync(new GetEquipBagQ(), true);
            }
        }

        public void UpgradeReq(uint equipId)
        {
            Gate.Send(new UpgradeQ { EquipId = equipId });           
        }

        public void ResolveReq(uint equipId)
        {
            // The item is removed locally before the request is sent.
            EquipDict.Remove(equipId);

            Gate.Send(new ResolveQ { EquipId = equipId });
        }

        public void ModifyMaterial(int material)
        {
            Materials += material;
        }

        public void Upgrade(uint equipId, UpgradeIncInfo incInfo)
        {
            // Throws KeyNotFoundException when the id is not in the bag. Each increment is added
            // to the entry's fields and Level rises by one.
            EquipInfo equipInfo = EquipDict[equipId];
            equipInfo.Attack += incInfo.Attack;
            equipInfo.Health += incInfo.Health;
            equipInfo.IceDef += incInfo.IceDef;
            equipInfo.FireDef += incInfo.FireDef;
            equipInfo.StormDef += incInfo.StormDef;
            equipInfo.PoisonDef += incInfo.PoisonDef;
            equipInfo.Level += 1;
        }

        public bool CheckDeductMaterial(int val)
        {
            // Example: with 10 materials, a cost of 15 returns false and changes nothing, while a
            // cost of 4 leaves 6.
            if (Materials < val)
                return false;

            Materials -= val;
            return true;
        }

        public void RemoveItem(uint id)
        {
            EquipDict.Remove(id);
        }

        public void Replace(EquipInfo toAdd, EquipInfo toRemove)
        {
            EquipDict.Remove(toRemove.EquipId);
            // Add throws if toAdd's id is already present, so removing toRemove first matters when
            // both share an id.
            EquipDict.Add(toAdd.EquipId, toAdd);
        }

        public void Dispatch(EquipEnum tag, IUnPackable unPackable)
        {
            // Messages other than the bag reply are ignored until the bag has been loaded.
            if ((tag != EquipEnum.GetEquipBagP) && !_isInited)
                return;

            if (tag == EquipEnum.GetEquipBagP)
            {
                var msg = (GetEquipBagP)unPackable;
                var equips = msg.Equips;
                // The material count is replaced, not added to. Bag entries are added or
                // overwritten by id, and old ones are not cleared.
                Materials = (int)msg.Material;
                for (int i = 0; i < equips.Count; ++i)
                {
                    var equip = equips[i];
                    EquipDict[equip.EquipId] = equips[i];
                }
                _isInited = true;
            }
        }
        #endregion
    }
}
