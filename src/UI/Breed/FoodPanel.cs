/*
 * Lets the player feed BreedManager's current dragon and shows the result on the shared breed
 * screen. On enable it takes over BreedManager's shared food button, binding it to Feeding, and
 * fills the Sugar, Cake and Fruit lists from the player's food data. Feeding checks the selection
 * and stock and sends the eat request. It then applies the food's effect to the local Dragon at
 * once, spawns floating value texts from the property panel's pool and refreshes that panel. Show
 * must run before any feeding, because it creates the HP bar that ApplyFoodEffect redraws.
 */
using System.Collections.Generic;
using Auxiliary.Algorithm;
using Auxiliary.Attribute;
using Config.Script;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using Extensions;
using Logics.Auxiliary.TimeUtils;
using Logics.Players;
using NetMsg;
using UI.Widgets;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Breed
{
    public class FoodPanel : Frame
    {
        /// <summary>
        /// Captured from BreedManager.DragonInfo in Show; its Id is the target of the eat request.
        /// </summary>
        private Dragon _dragon;
        [SerializeField]
        [FieldName("喂食特效")]
        private GameObject _eatEffect;
        [SerializeField]
        [FieldName("喂食特效时长")]
        private float _eatEffectTime;
        
        /// <summary>
        /// Food chosen in the list. It stays set after the panel is hidden, and Show grays the food
        /// button only while this is null.
        /// </summary>
        private FoodItem _lastSelectedFood;
        [SerializeField]
        [FieldName("属性面板")]
        PropertyPanel _propertyPanel;
        
        public FoodBoxList Cake;
        public FoodBoxList Fruit;
        public FoodBoxList Sugar;
        public Transform PropertyValueParent;

        /// <summary>
        /// HP bar cloned from BreedManager.HpPro the first time Show runs; _propertyItem is its
        /// PropertyItem and is what ApplyFoodEffect redraws.
        /// </summary>
        private GameObject _hpGameObject;
        private PropertyItem _propertyItem;
        /// <summary>
        /// Pool of FoodItem views built by CreatFoodItem; created in Awake and disposed in
        /// OnDestroy.
        /// </summary>
        public FreeUsedList<FoodItem> FreeFoodItemList { get; private set; }
        private Image _foodbtnImage;

        protected override void Awake()
        {
            base.Awake();
            FreeFoodItemList = new FreeUsedList<FoodItem>(CreatFoodItem);
            // Cached once because the same food button image is recolored by Show, SelectedFood
            // and OnDisable.
            _foodbtnImage = BreedManager.Instance.FoodBt.GetComponent<Image>();
        }

        public override void Show()
        {
            base.Show();
            BreedManager breedMgr = BreedManager.Instance;
            _dragon = breedMgr.DragonInfo;
            StringCfg str = breedMgr.StringCfgs.Cont;
            BreedManager.Instance.CurrentPanelType = PanelType.Food;
            //FoodPanel
            //1.piv面板按钮
            breedMgr.FoodBt.gameObject.SetActive(true);
            breedMgr.FoodBt.SetText(str.FoodProvisioning);
            // A gray button means nothing is selected yet; SelectedFood turns it white.
            if (_lastSelectedFood == null)
            {
                _foodbtnImage.color = Color.gray;
            }
            //2.装备按钮
            breedMgr.EquipObj.SetActive(false);
            //PropertyPanel
            //1.血量属性条
            if (_hpGameObject == null)
            {
                // Created only once and parented to this panel, so later Show calls reuse the same
                // bar instead of cloning again.
                _hpGameObject = Instantiate(breedMgr.HpPro.gameObject, this.transform, false);
                _propertyItem = _hpGameObject.GetComponent<PropertyItem>();
            }
            _propertyItem.Display(_dragon.NowHp, _dragon.HpMax);
            //2.其他按钮
            PropertyPanel property = breedMgr.PropertyPanel;
            property.UpgradeBt.gameObject.SetActive(false);
            property.ViewCardBtn.gameObject.SetActive(false);
            property.FriendshipBt.gameObject.SetActive(false);

        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            FreeFoodItemList.Dispose();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            BreedManager breedMgr = BreedManager.Instance;//喂食按钮
            // The food button is shared with PropertyPanel, whose OnEnable binds it to
            // FoodPanel.Show; clearing first makes a click only feed.
            breedMgr.FoodBt.onClick.RemoveAllListeners();
            breedMgr.FoodBt.onClick.AddListener(Feeding);
            Refresh();
        }
        protected override void OnDisable()
        {
            base.OnDisable();
            // Restores the shared button's color so the gray no-selection look does not carry over
            // to the other page that uses it.
            _foodbtnImage.color=Color.white;
        }

        /// <summary>
        /// 刷新食物
        /// </summary>
        private async void Refresh()
        {
            // async void: the lists are filled after the food data arrives, and OnEnable returns
            // before that.
            Dictionary<uint,FoodInfo> food = await Player.Instance.Food.GetFoodInfoAsync();
            // Each food type has its own slot counter, so slots fill from 0 within each list. For
            // Sugar, Cake, Sugar in the dictionary's enumeration order, the sugars take slots 0
            // and 1 and the cake takes slot 0.
            int sindex = 0, cindex = 0, findex = 0;
            FoodCfgs cfgs = BreedManager.Instance.FoodCfgs.Cont;

            foreach (FoodInfo info in food.Values)
            {
                switch (cfgs[(int)info.CfgId].FoodType)
                {
                    case FoodType.Sugar:
                        Sugar.Display(sindex, info, this);
                        sindex++;
                        break;
                    case FoodType.Cake:
                        Cake.Display(cindex, info, this);
                        cindex++;
                        break;
                    case FoodType.Fruit:
                        Fruit.Display(findex, info, this);
                        findex++;
                        break;
                    // Foods whose configured type is none of the three are not displayed.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 选择食物
        /// </summary>
        /// <param name="food"></param>
        public void SelectedFood(FoodItem food)
        {
            // The old item's describe info is cleared. Its Select marker stays active only when
            // the same item is clicked again; otherwise it is switched off.
            if (_lastSelectedFood!=null)
            {
                _lastSelectedFood.FoodBoxList.ClearDescribeInfo();
                _lastSelectedFood.Select.SetActive(food==_lastSelectedFood);

            }
            // Any selection, including a repeat click, gives the feed button its enabled look.
            _foodbtnImage.color=Color.white;
            _lastSelectedFood = food;
        }
        /// <summary>
        /// 喂食
        /// </summary>
        private void Feeding()
        {
            BreedManager breedMgr = BreedManager.Instance;
            StringCfg str = breedMgr.StringCfgs.Cont;
            // No selection or an empty stack shows a message and sends nothing.
            if (_lastSelectedFood == null)
            {
                breedMgr.MessageBox.Show(str.PlzChooseFood);
                return;
            }
            if(_lastSelectedFood.FoodCount<=0)
            {
                breedMgr.MessageBox.Show(str.NeedMoreFood);
                return;
            }
            // The local effects below are applied right after the request is sent, without waiting
            // for any reply.
            Player.Instance.Dragons.EatFoodReq((uint)_dragon.Id, _lastSelectedFood.FoodInfo.CfgId);
            EatFood();
        }
        private void EatFood()
        {
            // Starts the effect without waiting for it to finish.
            PlayEatEffect();
            BreedManager breedMgr = BreedManager.Instance;
            Dragon dragonInfo = breedMgr.DragonInfo;//修改经验
            FoodConfig foodCfg = _lastSelectedFood.FoodCfg;
            ApplyFoodEffect(foodCfg,dragonInfo);
            dragonInfo.ModifyHappy(foodCfg.HappyInc);
            // The floats show the literal text +1 whatever HappyInc or FriendInc holds; the last
            // argument (2, then 3) is passed through to PropertyValueItem.Display.
            ShowPropertyValueItem(PropertyType.Happy, "+1", 2);//刷新心情
            // Friendship grows only while the property panel's state is Active; UnActive and
            // BreakThrough skip both the float and the change.
            if (breedMgr.PropertyPanel.FriendshipButtonState == FriendshipButtonState.Active)
            {
                ShowPropertyValueItem(PropertyType.Frendship, "+1", 3);
                dragonInfo.ModifyFriendship(foodCfg.FriendInc);
            }
            // RefreshCount updates the item's shown stock, then the property panel re-reads the
            // dragon so the new values appear.
            _lastSelectedFood.RefreshCount();
            _propertyPanel.Refresh();
        }
        /// <summary>
        /// 喂食特效
        /// </summary>
        private async void PlayEatEffect()
        {
            _eatEffect.SetActive(true);
            // _eatEffectTime is awaited directly; when that await completes, the effect object is
            // hidden again.
            await _eatEffectTime;
            _eatEffect.SetActive(false);
        }
        /// <summary>
        /// 喂食效果应用
        /// </summary>
        /// <param name="cfg"></param>
        /// <param name="dragonInfo"></param>
        private void ApplyFoodEffect(FoodConfig cfg, Dragon dragonInfo)
        {
            // Only Parameters[0], the amount, is read, plus Parameters[1] as an attribute type for
            // HealthPoint.
            switch (cfg.Effect)
            {
                // HealthPercent heals a share of max HP, rounded down. HpMax 255 with
                // Parameters[0] 10 gives 255*10/100 = 25.5, so 25 HP, and the float reads +10%.
                case FoodEffect.HealthPercent:
                    //按百分比增加血量
                    dragonInfo.ModifyHealth(Mathf.FloorToInt(dragonInfo.HpMax * cfg.Parameters[0] / 100f));
                    _propertyItem.Display(dragonInfo.NowHp, dragonInfo.HpMax);
                    ShowPropertyValueItem(PropertyType.HP, string.Format("+{0}%", cfg.Parameters[0]), 1);
                    break;
                case FoodEffect.HealthPoint:
                    // Applies only when Parameters[1] equals the dragon's attribute type, and then
                    // Parameters[0] is added as flat HP. Otherwise nothing changes and no float
                    // appears, though EatFood still applies happiness.
                    if (cfg.Parameters[1]== (int)BreedManager.Instance.DragonCfg.Cont[dragonInfo.CfgId].AttrType)
                    {
                        //对小龙属性血量增加百分比加血量
                        dragonInfo.ModifyHealth(cfg.Parameters[0]);
                        _propertyItem.Display(dragonInfo.NowHp, dragonInfo.HpMax);
                        ShowPropertyValueItem(PropertyType.HP, string.Format("+{0}", cfg.Parameters[0]), 1);
                    }
                    break;
                case FoodEffect.Level:
                    //小龙等级增加
                    dragonInfo.ModifyLevel(cfg.Parameters[0]);
                    ShowPropertyValueItem(PropertyType.Lv, string.Format("+{0}", cfg.Parameters[0]), 1);
                    break;
                // LevelExp adds a share of the dragon's current exp, not of the amount needed.
                // NowExp 37 with Parameters[0] 20 gives 7.4, floored to 7, and a dragon with 0 exp
                // gains nothing.
                case FoodEffect.LevelExp:
                    //小龙经验百分比增加
                    dragonInfo.ModifyExp((int)Mathf.Floor(dragonInfo.NowExp * cfg.Parameters[0] / 100f));
                    ShowPropertyValueItem(PropertyType.Lv, string.Format("+{0}%", cfg.Parameters[0]), 1);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 进阶起飘
        /// </summary>
        /// <param name="type"></param>
        /// <param name="value"></param>
        /// <param name="index"></param>
        private void ShowPropertyValueItem(PropertyType type,string value,int index)
        {
            // Borrows from the property panel's pool but parents the item under this panel's
            // PropertyValueParent.
            PropertyValueItem propertyValue= _propertyPanel.FreeUsedList.Alloc();
            propertyValue.Display(type, value, index);
            propertyValue.transform.SetParent(PropertyValueParent, false);
        }
        private FoodItem CreatFoodItem()
        {
            // Instantiated with no parent and initialized before the pool hands it out.
            FoodItem foodItem = Instantiate(BreedManager.Instance.GetAsset<GameObject>("FoodItem")).transform.GetComponent<FoodItem>();
            foodItem.Initialize();
            return foodItem;
        }

    }
}
