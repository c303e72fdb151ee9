/*
 * Displays the current dragon's stats and drives its upgrade and evolution button. Refresh reads
 * BreedManager.DragonInfo and its config and pushes each value through a write-only property. Each
 * setter updates a widget; the level, growth and friendship setters also switch the upgrade or
 * friendship state, which restyles those buttons. OnUpgradeClick sends the upgrade request and
 * redraws level, exp and base stats. The panel owns the pool of floating value texts that
 * FoodPanel also draws from, and while enabled it binds the shared food button to FoodPanel.Show.
 */
using Auxiliary.Algorithm;
using Auxiliary.Attribute;
using Config.Script;
using Config.Untils;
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
    public class PropertyPanel : Widget
    {
        /// <summary>
        /// Set by Refresh and read by the Exp and Health setters and by the upgrade handler, so
        /// Refresh must run before them.
        /// </summary>
        Dragon _dragon;
        DragonCfg _dragonCfg;
        public Text NameText;
        public Image AttrImg;
        public Text IceValue;
        public Text FireValue;
        public Text ThunderValue;
        public Text PosionValue;
        public PropertyItem ExpPro;
        public Text LevelText;
        public PropertyItem PowerPro;
        public PropertyItem GrowthPro;
        public PropertyItem HappyPro;
        public PropertyItem FriendshipPro;

        [SerializeField]
        [FieldName("升级特效")] private GameObject _lvlupEffect;
        [SerializeField]
        [FieldName("升级特效时间")] private float _lvlupEffectTime;
        [SerializeField]
        [FieldName("属性增加飘字")]
        private Transform _propertyValueTransform;

        public Button UpgradeBt;
        private Text _upgradeLvltip;
        private Text _upgradeFuse;
        private Text _upgradeEvolution;
        private UpgradeButtonType _upgradeButtonType;
        /// <summary>
        /// Pool of floating value texts built by CreatPropertyValueItem; FoodPanel allocates from
        /// it as well.
        /// </summary>
        public FreeUsedList<PropertyValueItem> FreeUsedList;

        public Button ViewCardBtn;
        [FieldName("进化卡牌预览界面")] public ViewCardPanel ViewCardPanel;

        public Button FriendshipBt;
        private Image _friendbtnImage;
        [SerializeField]
        [FieldName("友情未激活提示")] private Text _friendUnActiveTip;
        private FriendshipButtonState _friendshipButtonState;

        public RectTransform SkillRect;
        Text _skillName;
        Text _skillDes;
        /// <summary>
        /// Fixed maximum of the power bar; the attack value is drawn against it.
        /// </summary>
        const int _combatPowerAll = 999;
        int _combatPowerNow;
        #region Properties

        private string Name { set => NameText.text = value; }
        private Sprite Attribute { set => AttrImg.sprite = value; }
        /// <summary>
        /// Writes to BreedManager's shared HP bar rather than to a widget of this panel.
        /// </summary>
        private int Health { set => BreedManager.Instance.HpPro.Display(value, _dragon.HpMax); }
        private int Level
        {
            set
            {
                // Reaching EvoLv switches the button to Evolution; other levels leave the current
                // type unchanged. With EvoLv 10, setting 10 shows Evolve and setting 9 changes
                // nothing.
                if (value == _dragonCfg.EvoLv)
                {
                    UpgradeButtonType = UpgradeButtonType.Evolution;
                }
                LevelText.text = value.ToString();
            }
        }
        private int Exp
        {
            set
            {
                // The needed exp is looked up by the dragon's current level, so after a level-up
                // the same exp is drawn against the next level's requirement.
                int NeedExp = BreedManager.Instance.DragonExpCfgs.Cont[_dragon.Level].NeedExp;
                ExpPro.Display(value, NeedExp);
            }
        }
        private int CombatPower
        {
            get => _combatPowerNow;
            set
            {
                _combatPowerNow = value;
                PowerPro.Display(_combatPowerNow, _combatPowerAll);
            }
        }
        /// <summary>
        /// Sign handling: 5 shows +5%, 0 shows +0% and -3 shows -3%, so only non-negative values
        /// get a plus.
        /// </summary>
        private int IceDef { set => IceValue.text = value >= 0 ? string.Format("+{0}%", value) : string.Format("{0}%", value); }
        private int FireDef { set => FireValue.text = value >= 0 ? string.Format("+{0}%", value) : string.Format("{0}%", value); }
        private int StormDef { set => ThunderValue.text = value >= 0 ? string.Format("+{0}%", value) : string.Format("{0}%", value); }
        private int PoisonDef { set => PosionValue.text = value >= 0 ? string.Format("+{0}%", value) : string.Format("{0}%", value); }

        private int GrowpExp
        {
            set
            {
                // Growth and friendship are drawn against a fixed maximum of 100. Friendship
                // counts as Active only at exactly 100 growth; any other value grays it out.
                GrowthPro.Display(value, 100);
                //友情激活
                if (value!=100)
                {
                    FriendshipButtonState = FriendshipButtonState.UnActive;
                    return;
                }
                // Friendship is set first and may pick BreakThrough, but the next line overrides
                // it with Active.
                Friendship = _dragon.FriendExp;
                FriendshipButtonState = FriendshipButtonState.Active;
            }
        }
        private int Happly { set => HappyPro.Display(value, 100); }
        private int Friendship
        {
            set
            {
                FriendshipPro.Display(value, 100);
                // Refresh sets this after GrowpExp, so the final state is BreakThrough whenever
                // friend exp is 100, else Active when growth is 100, else UnActive. For example,
                // growth 60 and friend 100 end as BreakThrough.
                if (value == 100)
                {
                    FriendshipButtonState = FriendshipButtonState.BreakThrough;
                }
            }
        }
        /// <summary>
        /// Read by FoodPanel to decide whether feeding raises friendship; the setter restyles the
        /// button right away.
        /// </summary>
        public FriendshipButtonState FriendshipButtonState
        {
            get => _friendshipButtonState;
            private set
            {
                _friendshipButtonState = value;
                ChangeFriendshipState();
            }
        }
        private UpgradeButtonType UpgradeButtonType
        {
            set
            {
                _upgradeButtonType = value;
                ChangUpgradeButtonType();
            }
        }
        #endregion


	    protected override void Awake()
        {
            // These lookups must come before the two state assignments below, whose setters
            // restyle the cached button, labels and friendship widgets.
            _friendbtnImage = FriendshipBt.GetComponent<Image>();
            // Children are fetched by the indices given here, so the cached labels depend on the
            // layout under UpgradeBt and SkillRect.
            _upgradeLvltip = UpgradeBt.GetChildComponent<Text>(1);
            _upgradeFuse = UpgradeBt.GetChildComponent<Text>(2);
            _upgradeEvolution = UpgradeBt.GetChildComponent<Text>(3);

            _skillName = SkillRect.GetChildComponent<Text>(0);
            _skillDes= SkillRect.GetChildComponent<Text>(1);

            // Starting states: friendship grayed out and the button in Upgrade mode.
            // ChangUpgradeButtonType reads BreedManager's string and breed configs, so those must
            // be reachable when Awake runs.
            FriendshipButtonState = FriendshipButtonState.UnActive;
            UpgradeButtonType = UpgradeButtonType.Upgrade;

            UpgradeBt.onClick.AddListener(OnUpgradeClick);

            FriendshipBt.onClick.AddListener(OnFriendshipClick);
            ViewCardBtn.onClick.AddListener(ViewCardPanel.Show);
            // Each item receives this pool in CreatPropertyValueItem.
            FreeUsedList = new FreeUsedList<PropertyValueItem>(CreatPropertyValueItem);
        }

        public override void Show()
        {
            base.Show();
            BreedManager breedMgr = BreedManager.Instance;
            breedMgr.CurrentPanelType = PanelType.Property;
            //1.属性界面按钮
            // Shown before SetText, which finds the label only on an active button (the equip page
            // hides it).
            breedMgr.FoodBt.gameObject.SetActive(true);
            breedMgr.FoodBt.SetText(breedMgr.StringCfgs.Cont.BreedFood);

            // Turns back on what FoodPanel.Show hides.
            breedMgr.EquipObj.gameObject.SetActive(true);
            UpgradeBt.gameObject.SetActive(true);
            FriendshipBt.gameObject.SetActive(true);
            ViewCardBtn.gameObject.SetActive(true);
        }


        protected override void OnEnable()
        {
            base.OnEnable();
            //切回食物界面
            BreedManager breedMgr = BreedManager.Instance;//喂食按钮
            // Replaces FoodPanel's Feeding listener so the shared button opens the food list from
            // this page.
            breedMgr.FoodBt.onClick.RemoveAllListeners();
            breedMgr.FoodBt.onClick.AddListener(breedMgr.FoodPanel.Show);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            FreeUsedList.Dispose();
        }


        public void Refresh()
        {
            BreedManager breed = BreedManager.Instance;
            _dragon = breed.DragonInfo;
            // CfgId indexes the dragon config; the name, attribute icon and evolution level all
            // come from this entry.
            _dragonCfg=breed.DragonCfg.Cont[_dragon.CfgId];
            Name = _dragonCfg.Name;
            // Level is set before Exp, and the Level setter may switch the upgrade button to
            // Evolution.
            Level = _dragon.Level;
            Attribute= breed.DragonShareAsset.LoadAsset<Sprite>(breed.DragonShareCfg.Cont.Propertys[(int)_dragonCfg.AttrType]);
            RefreshBaseProperty();
            Exp = _dragon.NowExp;
            GrowpExp = _dragon.GrowthExp;
            Happly = _dragon.HappyExp;
            Friendship = _dragon.FriendExp;

            // CharacterId is used as the key into the skill configs.
            RefreshSkillAnimPlay(_dragon.CharacterId);
        }

        /// <summary>
        /// 升级
        /// </summary>
        private void OnUpgradeClick()
        {
            BreedManager breedMgr = BreedManager.Instance;

            // The requirement for the current level, checked by both Upgrade and Evolution.
            int NeedExp = breedMgr.DragonExpCfgs.Cont[_dragon.Level].NeedExp;
            switch (_upgradeButtonType)
            {
                case UpgradeButtonType.Upgrade:
                    if (_dragon.NowExp < NeedExp)
                    {
                        breedMgr.MessageBox.Show(breedMgr.StringCfgs.Cont.NeedMoreExp);
                        return;
                    }
                    //当前生命值和攻击力
                    int nowHp = _dragon.NowHp;
                    int nowAttack = _dragon.Attack;
                    
                    // The floats below show the difference between the values captured above and
                    // those on _dragon right after UpgradeReq returns; NowHp 120 becoming 150
                    // shows +30.
                    _dragon.UpgradeReq(NeedExp);

                    //升级特效和飘字
                    ShowPropertyValueItem(PropertyType.HP, string.Format("+{0}", _dragon.NowHp - nowHp), 1);
                    ShowPropertyValueItem(PropertyType.Attack, string.Format("+{0}", _dragon.Attack - nowAttack), 2);
                    //刷新属性
                    Level = _dragon.Level ;
                    Exp = _dragon.NowExp;
                    RefreshBaseProperty();
                    breedMgr._dragonAnimator.PlayLvlupAnimation();
                    _lvlupEffect.SetActive(true);
                    // Hides the effect object again when the UI timer fires after
                    // _lvlupEffectTime.
                    TimerWheel.AddUiTimer(_lvlupEffectTime, () => { _lvlupEffect.SetActive(false); }, false);
                    break;
                case UpgradeButtonType.Evolution:
                    // The warning appears unless the level is at EvoLv and exp is enough; in that
                    // case the button goes back to Upgrade.
                    if (!(_dragon.Level == _dragonCfg.EvoLv && _dragon.NowExp >= NeedExp))
                    {
                        breedMgr.MessageBox.Show(breedMgr.StringCfgs.Cont.NeedMoreLv);
                        return;
                    }
                    // Evolution at EvoLv with enough exp only returns the button to Upgrade mode
                    // here.
                    UpgradeButtonType = UpgradeButtonType.Upgrade;
                    break;
                case UpgradeButtonType.Fuse:
                    break;
                default:
                    break;
            }
        }

        private void OnFriendshipClick()
        {
        }
        private void RefreshSkillAnimPlay(int skillId)
        {
            SkillCfg cfg = BreedManager.Instance.SkillConfigs.Cont[skillId];
            _skillName.text = cfg.Name;
            _skillDes.text = cfg.Describe;
        }
        /// <summary>
        /// BreakThrough leaves the colors and tip as the previous state set them.
        /// </summary>
        private void ChangeFriendshipState()
        {
            switch (_friendshipButtonState)
            {
                case FriendshipButtonState.UnActive:
                    _friendbtnImage.color = Color.gray;
                    FriendshipPro.Value.color = Color.gray;
                    FriendshipPro.ProgressBar.color = Color.gray;
                    // The gray bar is drawn full; a later FriendshipPro.Display call, such as the
                    // one Refresh makes right after GrowpExp, sets the fill again.
                    FriendshipPro.ProgressBar.fillAmount = 1;
                    _friendUnActiveTip.gameObject.SetActive(true);
                    break;
                case FriendshipButtonState.Active:
                    _friendbtnImage.color = Color.white;
                    FriendshipPro.Value.color = Color.white;
                    FriendshipPro.ProgressBar.color = Color.white;
                    // Active leaves the fill as the last Display call set it.
                    _friendUnActiveTip.gameObject.SetActive(false);
                    break;
                case FriendshipButtonState.BreakThrough:
                    break;
                default:
                    break;
            }
        }

        private void ChangUpgradeButtonType()
        {
            StringCfg str= BreedManager.Instance.StringCfgs.Cont;
            DragonBreedCfg cfg = BreedManager.Instance.BreedCfg.Cont;
            switch (_upgradeButtonType)
            {
                case UpgradeButtonType.Upgrade:
                    UpgradeBt.SetText(str.Upgrade);
                    // The Upgrade label shows the evolution level limit and the Evolution label
                    // shows the fuse limit, each formatted into the Level string.
                    _upgradeLvltip.text = string.Format(str.Level,cfg.EvolutionLvlLimit);
                    _upgradeFuse.gameObject.SetActive(false);
                    _upgradeEvolution.gameObject.SetActive(true);
                    break;
                case UpgradeButtonType.Evolution:
                    UpgradeBt.SetText(str.Evolve);
                    _upgradeLvltip.text= string.Format(str.Level, cfg.FuseLvlLimit);
                    _upgradeFuse.gameObject.SetActive(true);
                    _upgradeEvolution.gameObject.SetActive(false);
                    break;
                case UpgradeButtonType.Fuse:
                    UpgradeBt.SetText(str.Fuse);
                    // Fuse hides all three labels and shows only the button text.
                    _upgradeLvltip.gameObject.SetActive(false);
                    _upgradeFuse.gameObject.SetActive(false);
                    _upgradeEvolution.gameObject.SetActive(false);
                    break;
                default:
                    break;
            }
        }
        private int CalcCombatPower()
        {
            return (int)((_dragon.IceDef + _dragon.FireDef + _dragon.StormDef + _dragon.PoisonDef) / 1000f) * 5 + _dragon.HpMax + _dragon.NowHp * 4;
        }

        /// <summary>
        /// 创建选项
        /// </summary>
        private PropertyValueItem CreatPropertyValueItem()
        {
            BreedManager breedMgr = BreedManager.Instance;
            // Instantiated without a parent; ShowPropertyValueItem places it later.
            PropertyValueItem propertyValueItem = Instantiate(breedMgr.GetAsset<GameObject>("PropertyValueItem")).transform.GetComponent<PropertyValueItem>();
            
            // The item is given the pool it came from, along with the shared dragon asset bundle
            // and config.
            propertyValueItem.Initialize(FreeUsedList, breedMgr.DragonShareAsset,breedMgr.DragonShareCfg);
            return propertyValueItem;
        }
        private void ShowPropertyValueItem(PropertyType type, string value, int index)
        {
            PropertyValueItem propertyValue = FreeUsedList.Alloc();
            propertyValue.Display(type, value, index);
            // worldPositionStays is false, so the item takes its local layout under the float
            // container.
            propertyValue.transform.SetParent(_propertyValueTransform, false);
        }

        /// <summary>
        /// Public, but it relies on _dragon having been set by Refresh.
        /// </summary>
        public void RefreshBaseProperty()
        {
            // The power bar shows the dragon's attack value.
            Health = _dragon.NowHp;
            IceDef = _dragon.IceDef;
            FireDef = _dragon.FireDef;
            StormDef = _dragon.StormDef;
            PoisonDef = _dragon.PoisonDef;
            CombatPower = _dragon.Attack;
        }
    }
}
