/*
 * Keeps the client's cache of owned dragons, keyed by dragon id. Only Dispatch fills it, from
 * either a full dragon list or a single new dragon. The two check methods request the full list
 * when the cache looks out of date: either an id is missing, or the count differs from the number
 * of Breed apps in AppSets. Uninstalling removes a dragon from both this cache and AppSets, but
 * only after the server reports success. Feeding sends the request and then takes one unit of food
 * from the Food module without waiting for a reply.
 */
using Logics.Gates;
using NetMsg;
using NetWorkMsg;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Logics.Players
{
    public class Dragons : IServerModule
    {
        #region Properties
        public Dictionary<uint, Dragon> DragonDict { get; private set; }
        #endregion

        #region Constructors
        public Dragons()
        {
            DragonDict = new Dictionary<uint, Dragon>();
        }
        #endregion

        #region Methods
        public void DayRefresh()
        {
        }

        /// <summary>
        /// The reply is discarded. The dictionary changes only if Dispatch receives GetDragonsP.
        /// </summary>
        public async Task CheckDragonSynchronized(uint dragonId)
        {
            if (!DragonDict.ContainsKey(dragonId))
            {
                var rsp = await Gate.SendAsync(new GetDragonsQ(), true);
            }
        }

        public async Task CheckDragonSynchronized()
        {
            // Example: three Breed apps but only two cached dragons triggers a full reload.
            if (Player.Instance.AppSets.GetAppNumByType(AppType.Breed) != DragonDict.Count)
            {
                var rsp = await Gate.SendAsync(new GetDragonsQ(), true);
            }
        }

        public async Task<UnInstallDragonP> UninstallReq(uint dragonId)
        {
            var rsp = (UnInstallDragonP)await Gate.SendAsync(new UnInstallDragonQ { DragonId = dragonId }, true);
            if (rsp.Result == UnInstallDragonResult.Success)
            {
                // A failed result leaves both the dragon cache and AppSets as they were.
                RemoveDragon(dragonId);
            }
            return rsp;
        }

        public void PutEquip(uint dragonId, uint equipId)
        {
        }

        public void DragonEvolutionde(uint dragonId, uint equipId)
        {
            Gate.Send(new DragonEvolutionQ { DragonId = dragonId, EquipId = equipId });
        }

        public void EatFoodReq(uint dragonId, uint foodId)
        {
            Gate.Send(new EatFoodQ { DragonId = dragonId, FoodId = foodId });
            // The local food count drops right after sending, before the server has confirmed
            // anything.
            Player.Instance.Food.EatFood(foodId);
        }

        public Dragon GetDragon(uint dragonId)
        {
            Dragon dragon;
            // Returns null when the id is not cached, because TryGetValue leaves its out value at
            // default.
            DragonDict.TryGetValue(dragonId, out dragon);
            return dragon;
        }

        private void RemoveDragon(uint dragonId)
        {
            DragonDict.Remove(dragonId);

            Player.Instance.AppSets.RemoveAppReq(AppType.Breed, dragonId);
        }

        public void AddExperience(uint dragonId, int val)
        {
            Dragon dragon;
            if (DragonDict.TryGetValue(dragonId, out dragon))
            {
                dragon.ModifyExp(val);
            }
        }

        public void Dispatch(DragonEnum tag, IUnPackable packable)
        {
            switch (tag)
            {
                case DragonEnum.GetDragonsP:
                    {
                        var msg = (GetDragonsP)packable;
                        for (var i = 0; i < msg.Dragons.Count; ++i)
                        {
                            var dragon = msg.Dragons[i];
                            // Entries are added or overwritten by id. Dragons missing from the
                            // list are not removed.
                            DragonDict[dragon.DragonId] = new Dragon(dragon);
                        }
                        break;
                    }
                case DragonEnum.NewDragonP:
                    {
                        var msg = (NewDragonP)packable;
                        // Overwrites any existing entry with the same id.
                        DragonDict[msg.Info.DragonId] = new Dragon(msg.Info);
                        break;
                    }
                default:
                    break;
            }
        }
        #endregion
    }
}
