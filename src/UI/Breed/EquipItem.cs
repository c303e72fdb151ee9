/*
 * Renders one equipment row inside a radio tab bar, pooled through IRecyclable. Display sets the
 * fixed name, description and icon from the equip config chosen by CfgId. RefreshMutable then
 * redraws the level-dependent parts: material counts, the main stat, the first nonzero elemental
 * defence, the level text, and the worn and upgrade states with their buttons. Initialize must run
 * once before any Display, because it caches the manager and the row's starting size and binds the
 * button panel to its EquipPanel.
 */
using Config.Manager;
using Config.Script;
using Logics.Players;
using NetMsg;
using Auxiliary.Attribute;
using UnityEngine;
using UnityEngine.UI;
using Tab = UI.Widgets.Radio.Tab;
using Auxiliary.Algorithm;

namespace UI.Breed
{
    public class EquipItem : Tab.TabItem, IRecyclable
    {
        public Text AttackText;
        public Text CoinCountText;
        public Text EquipCountText;
        public Text EquipDesText;
        public Image EquipIcon;
        public Text EquipLvText;
        public Text EquipNameText;
        [SerializeField, FieldName("装备中文字显示")] public GameObject EquipSignObj;
        public GameObject FullLevelObj;
        public Text GetMaterialsCountText;
        public Text MaterialsCount;
        public Text PropertyText;
        public GameObject UpSignObj;
        /// <summary>
        /// Size captured in Initialize; Resize restores it when the button panel is hidden.
        /// </summary>
        private Vector2 _itemSizeDelta;
        private BreedManager _manager;
        private RectTransform _rectTrans;

        public bool IsEquiped { get; private set; }

        /// <summary>
        /// The tab item's widget is cast to ButtonPanel, and the cast throws if it is another type.
        /// </summary>
        private ButtonPanel _buttonPanel => (ButtonPanel) Widget;

        public void Dispose()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Hides and unparents the row so the pool can hand it out again; Dispose destroys it
        /// instead.
        /// </summary>
        public void Recycle()
        {
            gameObject.SetActive(false);
            transform.SetParent(null, false);
        }

        public NetMsg.EquipInfo EquipInfo { get; private set; }

        public void Initialize(EquipPanel panel)
        {
            _manager = BreedManager.Instance;
            _rectTrans = GetComponent<RectTransform>();
            _itemSizeDelta = _rectTrans.sizeDelta;
            _buttonPanel.Init(this, panel);
        }

        /// <summary>
        /// EquipInfo is stored before any lookup, because RefreshMutable reads the property rather
        /// than the argument.
        /// </summary>
        public void Display(EquipInfo equipInfo, int equipIdx, bool isEquiped = false)
        {
            IsEquiped = isEquiped;
            if (equipInfo.EquipId == 0)
            {
                gameObject.SetActive(false);
            }
            EquipInfo = equipInfo;
            ResetIndex(equipIdx);
            StringCfg strCfg = _manager.StringCfgs.Cont;
            EquipCfg equipCfg = _manager.EquipCfgs.Cont[(int)EquipInfo.CfgId];
            EquipDesText.text = equipCfg.Description;
            EquipNameText.text = equipCfg.Name;
            EquipIcon.sprite = _manager.EquipAsset.LoadAsset<Sprite>(equipCfg.Icon);
            RefreshMutable();
        }

        public void RefreshMutable()
        {
            StringCfg strCfg = _manager.StringCfgs.Cont;
            EquipCfg equipCfg = _manager.EquipCfgs.Cont[(int)EquipInfo.CfgId];
            // Costs are indexed by the current level, so level 2 reads entry 2 for upgrade
            // materials, upgrade gold and the resolve yield.
            EquipCostCfg equipCostCfg = _manager.EquipCostCfgs.Cont[(int)EquipInfo.Level];
            // The format receives the required material count first and the player's stock second.
            MaterialsCount.text = string.Format(strCfg.EquipMaterials, equipCostCfg.UpgradeMatCount, Player.Instance.Equip.Materials);
            GetMaterialsCountText.text = equipCostCfg.ResolveCount.ToString();
            RefreshMainAttr(EquipInfo, equipCfg, strCfg);
            RefreshEquipAttr(EquipInfo);
            EquipLvText.text = string.Format(strCfg.EquipLv, EquipInfo.Level);
            // The sign and the wear button are set for both states, so a reused row is reset here.
            EquipSignObj.SetActive(IsEquiped);
            _buttonPanel.Show(ButtonPanel.ButtonType.Equip, !IsEquiped);
            RefreshEquipState(EquipInfo);
        }

        /// <summary>
        /// At FullLevel the upgrade sign and button are hidden and the gold text is left unchanged.
        /// Below FullLevel the gold cost for the next upgrade is shown.
        /// </summary>
        private void RefreshEquipState(EquipInfo equipInfo)
        {
            if (equipInfo.Level == _manager.EquipCfgs.Cont.FullLevel)
            {
                UpSignObj.SetActive(false);
                FullLevelObj.SetActive(true);
                _buttonPanel.Show(ButtonPanel.ButtonType.Upgrade, false);
                return;
            }
            UpSignObj.SetActive(true);
            FullLevelObj.SetActive(false);
            _buttonPanel.Show(ButtonPanel.ButtonType.Upgrade, true);
            CoinCountText.text = _manager.EquipCostCfgs.Cont[(int)equipInfo.Level].UpgradeGold.ToString();
        }

        /// <summary>
        /// Health-type equipment shows its Health value; every other property type falls through to
        /// the Attack value.
        /// </summary>
        private void RefreshMainAttr(EquipInfo equipInfo, EquipCfg equipCfg, StringCfg strCfg)
        {
            AddPropertyType type = equipCfg.AddPropertyType;
            if (type == AddPropertyType.Health)
            {
                AttackText.text = string.Format(strCfg.BreedAddHp, equipInfo.Health);
                return;
            }
            AttackText.text = string.Format(strCfg.BreedAddAttack, equipInfo.Attack);
        }

        /// <summary>
        /// Walks the attributes from Ice to Poison in enum order and shows only the first one with
        /// a nonzero defence, using that attribute's label and colour. If none is nonzero, the text
        /// stays empty.
        /// </summary>
        private void RefreshEquipAttr(EquipInfo equipInfo)
        {
            DragonShareCfg dragonShareCfg = _manager.DragonShareCfg.Cont;
            StringCfg stringCfg = _manager.StringCfgs.Cont;
            PropertyText.text = string.Empty;
            for (DragonAttribute type = DragonAttribute.Ice; type <= DragonAttribute.Poison; ++type)
            {
                uint def = GetEquipElementDef(type, equipInfo);
                if (def <= 0) continue;
                string s = dragonShareCfg.PropertyText[(int)type];
                PropertyText.text = string.Format(stringCfg.BreedProperty, s, def);
                PropertyText.color = dragonShareCfg.PropertyTextColor[(int)type];
                break;
            }
        }

        /// <summary>
        /// Any attribute other than Fire, Ice or Storm maps to PoisonDef.
        /// </summary>
        private static uint GetEquipElementDef(DragonAttribute type, EquipInfo equipInfo)
        {
            switch (type)
            {
                case DragonAttribute.Fire:
                    return equipInfo.FireDef;
                case DragonAttribute.Ice:
                    return equipInfo.IceDef;
                case DragonAttribute.Storm:
                    return equipInfo.StormDef;
                default:
                    return equipInfo.PoisonDef;
            }
        }

        /// <summary>
        /// While the button panel is visible, the row grows to at least the panel's height and
        /// never shrinks here; for example, a row 120 tall with a panel 180 tall becomes 180. While
        /// the panel is hidden, the size saved in Initialize returns.
        /// </summary>
        public void Resize()
        {
            if (Widget.IsVisible)
            {
                float height = Widget.GetComponent<RectTransform>().sizeDelta.y;
                _rectTrans.sizeDelta = new Vector2(_rectTrans.sizeDelta.x, Mathf.Max(_rectTrans.sizeDelta.y, height));
            }
            else
            {
                _rectTrans.sizeDelta = _itemSizeDelta;
            }
        }

        public void ResetIndex(int index)
        {
        }
    }
}
