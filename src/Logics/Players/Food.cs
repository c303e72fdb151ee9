/*
 * Caches food stacks by config id. The cache is loaded on first demand through GetFoodInfoAsync
 * and then kept current locally. Dispatch fills it from the first full list only, merges new-food
 * notices into it, and ignores notices that arrive before the list. EatFood lowers a stack by one
 * and drops the stack when it runs out.
 */
using Logics.Gates;
using NetWorkMsg;
using NetMsg;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Logics.Players
{
    public class Food : IServerModule
    {
        /// <summary>
        /// Stays null until the first GetFoodInfoP arrives; null is what marks the cache as not
        /// loaded.
        /// </summary>
        private Dictionary<uint, FoodInfo> _foodDict;

        #region Methods
        public async Task<Dictionary<uint, FoodInfo>> GetFoodInfoAsync()
        {
            if (_foodDict == null)
            {
                // The reply is discarded. The returned dictionary is whatever Dispatch has stored.
                var rsp = await Gate.SendAsync(new GetFoodInfoQ(), true);
            }

            return _foodDict;
        }

        public void DayRefresh()
        {
        }

        public void EatFood(uint foodId)
        {
            // Throws when the food id is absent. Example: a stack with Count 1 becomes 0 and is
            // removed.
            var food = _foodDict[foodId];
            food.Count -= 1;
            if (food.Count == 0)
            {
                _foodDict.Remove(foodId);
            }
        }

        public void Dispatch(FoodEnum tag, IUnPackable unPackable)
        {
            switch (tag)
            {
                case FoodEnum.GetFoodInfoP:
                    // Later full lists are ignored once the cache exists.
                    if (_foodDict != null)
                        return;
                    {
                        _foodDict = new Dictionary<uint, FoodInfo>();
                        var foods = ((GetFoodInfoP)unPackable).Foods;
                        for (var i = 0; i < foods.Count; ++i)
                        {
                            var food = foods[i];
                            _foodDict[food.CfgId] = foods[i];
                        }
                    }
                    break;
                case FoodEnum.NoticeNewFoodP:
                    {
                        if (_foodDict == null)
                            return;

                        var food = ((NoticeNewFoodP)unPackable).New;
                        FoodInfo info;
                        // Example: a stack of 3 plus a notice of 2 becomes 5. An unknown config id
                        // is added as a new stack.
                        if (_foodDict.TryGetValue(food.CfgId, out info))
                        {
                            info.Count += food.Count;
                        }
                        else
                        {
                            _foodDict.Add(food.CfgId, food);
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion
    }
}
