/*
 * Shows one food stack as a clickable, pooled item. Display caches the food, its config, the
 * owning panel and the slot list. Clicking marks the item selected, notifies the panel and shows
 * the description. Initialize must run once to hook up the button click.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Config.Manager;
using Config.Script;
using NetMsg;
using UnityEngine.UI;
using Auxiliary.Algorithm;
using System;

namespace UI.Breed
{   
    public class FoodItem : Selectable, IRecyclable
    {
        private FoodPanel _foodPanel;
        public Text FoodCountText;
        public Image FoodIcon;
        public FoodInfo FoodInfo;
        public GameObject Select;

        /// <summary>
        /// The food data's Count, cast to int.
        /// </summary>
        public int FoodCount => (int)FoodInfo.Count;

        public FoodConfig FoodCfg { get; private set; }

        public FoodBoxList FoodBoxList { get; private set; }

        public void Initialize()
        {
            GetComponent<Button>().onClick.AddListener(OnFoodClick);
        }
        
        public void Display(FoodInfo foodInfo, FoodPanel breedFood, FoodBoxList foodBoxList)
        {
            BreedManager manager = BreedManager.Instance;
            FoodBoxList = foodBoxList;
            _foodPanel = breedFood;
            FoodInfo = foodInfo;
            FoodCfg = manager.FoodCfgs.Cont[(int)foodInfo.CfgId];
            FoodIcon.sprite = manager.FoodAsset.LoadAsset<UnityEngine.Sprite>(FoodCfg.Icon);
            FoodCountText.text = foodInfo.Count.ToString();
        }

        private void OnFoodClick()
        {
            Select.gameObject.SetActive(true);
            _foodPanel.SelectedFood(this);
            FoodBoxList.SetDescribeInfo(FoodCfg.Description);
        }

        /// <summary>
        /// Reads the stored FoodInfo count, so FoodInfo must be updated before this call. At zero,
        /// the item returns to the pool and the description is cleared.
        /// </summary>
        public void RefreshCount()
        {
            FoodCountText.text = FoodCount.ToString();
            if (FoodCount != 0) return;
            _foodPanel.FreeFoodItemList.Free(this);
            FoodBoxList.ClearDescribeInfo();
        }

        public void Dispose()
        {
            UnityEngine.Object.Destroy(gameObject);
        }

        /// <summary>
        /// Also clears the selection mark, so a reused item starts out unselected.
        /// </summary>
        public void Recycle()
        {
            gameObject.SetActive(false);
            transform.SetParent(null, false);
            Select.gameObject.SetActive(false);
        }
    }
}
