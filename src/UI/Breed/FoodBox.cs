/*
 * Manages one food slot. On first use, or when its food item now has a different parent, it shows
 * the slot's shadow child and takes a pooled food item from the food panel. In every case it then
 * redraws that item with the given food.
 */
using UnityEngine;
using Config.Manager;
using Config.Script;
using NetMsg;

namespace UI.Breed
{
    public class FoodBox : MonoBehaviour
    {
        private GameObject _shadowObj;
        private FoodItem _foodItem;

        public void Display(FoodInfo foodInfo, FoodBoxList foodBoxList, FoodPanel breedFood)
        {
            if (_foodItem == null || _foodItem.transform.parent != transform)  //左右两格子有食物时 不会为空 没有食物时 显示当前阴影图片 并实例化食物模型
            {
                _shadowObj = transform.GetChild(0).gameObject;
                _shadowObj.SetActive(true);
                _foodItem = breedFood.FreeFoodItemList.Alloc();
                _foodItem.transform.SetParent(transform, false);
                _foodItem.gameObject.SetActive(true);
            }
            _foodItem.Display(foodInfo, breedFood, foodBoxList);
        }
    }
}
