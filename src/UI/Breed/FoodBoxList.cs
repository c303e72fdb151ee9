/*
 * Groups the food slots with the shared description text. Display forwards a food to the slot at
 * the given index, which must lie within FoodBoxs.
 */
using UnityEngine;
using UnityEngine.UI;
using Config.Manager;
using Config.Script;

namespace UI.Breed
{
    public class FoodBoxList : MonoBehaviour
    {
        public Text SelectedFoodDes;        
        public FoodBox[] FoodBoxs;

        public void Display(int index, NetMsg.FoodInfo food , FoodPanel foodPanel)
        {
            FoodBoxs[index].Display(food, this, foodPanel);
        }

        public void SetDescribeInfo(string des)  //菜单Item被点击时执行  显示其描述信息
        {
            SelectedFoodDes.text = des;
        }

        public void ClearDescribeInfo()  //当食物数量为0时不显示描述信息
        {
            SelectedFoodDes.text = string.Empty;
        }
    }
}
