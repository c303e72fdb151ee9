/*
 * Lists the player's equipment on the breed screen and handles upgrade, wear and resolve actions
 * on the selected row. Rows come from a pool: OnEnable fills it with the dragon's worn item first
 * and then every stored item, and OnDisable recycles them all. A tab bar selection records the
 * chosen row in _lastSelected, which each click handler reads. Upgrades go out as requests, and
 * the row is redrawn only when an UpgradeP reply reaches Dispatch, so the selection must still be
 * set at that point.
 */
using System;
using DG.Tweening;
using Logics;
using Logics.Players;
using NetWorkMsg;
using Config.Manager;
using Config.Script;
using NetMsg;
using Auxiliary.Attribute;
using Auxiliary.Algorithm;
using Config.Untils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Tab = UI.Widgets.Radio.Tab;

namespace UI.Breed
{
    public class EquipPanel : Widgets.Frame, IMessageListener
    {
        public Tab.TabBar EquipTabBar;
        public GameObject NoEquipmentObj;
        [SerializeField, FieldName("装备索引")] private Text _equipIndexText;
        private Text _noEquipmentText;
        /// <summary>
        /// Row pool; CreatEquipItem builds a new row when no free one is left.
        /// </summary>
        private FreeUsedList<EquipItem> _freeList;
        /// <summary>
        /// Row that owns the last selected tab, or null after a wear or resolve.
        /// </summary>
        private EquipItem _lastSelected;
        private LazyScriptCfg<StringCfg> _strCfg;

        protected override void Awake()
        {
            base.Awake();
            _freeList = new FreeUsedList<EquipItem>(CreatEquipItem);
            _strCfg = new LazyScriptCfg<StringCfg>();
            _noEquipmentText = NoEquipmentObj.transform.GetChild(0).GetComponent<Text>();
            _noEquipmentText.text = _strCfg.Cont.NoEquipmentTips;
            // The selected object may be a child of the row, so the row is found by searching
            // upward from it.
            EquipTabBar.OnSelected = now =>
            {
                _lastSelected = now.GetComponentInParent<EquipItem>();
            };
        }

        /// <summary>
        /// Waits for equipment data to be synchronized before hiding the other panels' buttons and
        /// showing the frame.
        /// </summary>
        public override async void Show()
        {
            await Player.Instance.Equip.CheckSynchronized();
            BreedManager bm = BreedManager.Instance;
            bm.CurrentPanelType = PanelType.Equipment;
            bm.FoodBt.gameObject.SetActive(false);
            bm.EquipObj.SetActive(false);
            PropertyPanel pp = bm.PropertyPanel;
            pp.UpgradeBt.gameObject.SetActive(false);
            pp.ViewCardBtn.gameObject.SetActive(false);
            pp.FriendshipBt.gameObject.SetActive(false);

            base.Show();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            RefreshEquipList();
        }

        protected override void OnDisable()
        {
            _freeList.Recycle();
        }

        protected override void OnDestroy()
        {
            _freeList.Dispose();
            _strCfg.Dispose();
        }

        /// <summary>
        /// The worn item gets index 1, and stored items count up from 2 in dictionary order; for
        /// example, no worn item and two stored items give indices 2 and 3. The tab bar and the
        /// empty notice are always toggled to opposite states.
        /// </summary>
        private void RefreshEquipList()
        {
            int equipIdx = 1;
            EquipInfo equiped = BreedManager.Instance.DragonInfo.Equip;
            var dict = Player.Instance.Equip.EquipDict;
            EquipTabBar.gameObject.SetActive(dict.Count != 0 || equiped.EquipId != 0);
            NoEquipmentObj.SetActive(dict.Count == 0 && equiped.EquipId == 0);
            if (equiped.EquipId != 0)
            {
                EquipItem item = _freeList.Alloc();
                item.transform.SetParent(EquipTabBar.transform, false);
                item.Display(equiped, equipIdx, true);
                item.gameObject.SetActive(true);
            }
            else if (dict.Count == 0)
            {
                return;
            }
            foreach (EquipInfo info in dict.Values)
            {
                ++equipIdx;
                EquipItem item = _freeList.Alloc();
                item.transform.SetParent(EquipTabBar.transform, false);
                item.Display(info, equipIdx, false);
                item.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Pool factory: instantiates the EquipItem asset and binds the new row to this panel.
        /// </summary>
        private EquipItem CreatEquipItem()
        {
            Transform trans = Instantiate(BreedManager.Instance.GetAsset<GameObject>("EquipItem")).transform;
            EquipItem item = trans.GetComponent<EquipItem>();
            item.Initialize(this);
            return item;
        }

        /// <summary>
        /// Returns the row to the pool and renumbers the rows that remain.
        /// </summary>
        private void RemoveEquipItem(EquipItem info)
        {
            _freeList.Free(info);
            RefreshOrder();
        }

        private void RefreshOrder()
        {
            // Only active rows are renumbered, starting from 1 by child position; the rows are the
            // scroll view's content children.
            Transform trans = GetComponent<ScrollRect>().content;
            for (int i = 0; i < trans.childCount; ++i)
            {
                EquipItem item = trans.GetChild(i).GetComponent<EquipItem>();
                if (!item.IsActive()) continue;
                item.ResetIndex(i + 1);
            }
        }

        /// <summary>
        /// Gold is deducted first and materials second, and a material shortfall refunds the gold.
        /// Both deductions happen locally before the request is sent, whether the dragon wears the
        /// row's item or the player stores it.
        /// </summary>
        public void OnUpgradeClick()
        {
            if (_lastSelected == null) return;
            BreedManager manager = BreedManager.Instance;
            StringCfg stringCfg = manager.StringCfgs.Cont;
            EquipCostCfg equipCostCfg = manager.EquipCostCfgs.Cont[(int)_lastSelected.EquipInfo.Level];
            Player player = Player.Instance;
            if (!player.CheckDeductGold(equipCostCfg.UpgradeGold))
            {
                manager.MessageBox.Show(stringCfg.InstallNeedMoreGold);
                return;
            }
            if (!player.Equip.CheckDeductMaterial(equipCostCfg.UpgradeMatCount))
            {
                player.ModifyGold(equipCostCfg.UpgradeGold); // gives back the gold taken above
                manager.MessageBox.Show(stringCfg.NeedMoreMaterial);
                return;
            }
            if (_lastSelected.IsEquiped)
            {
                manager.DragonInfo.UpgradeEquipReq();
                return;
            }
            player.Equip.UpgradeReq(_lastSelected.EquipInfo.EquipId);
        }

        /// <summary>
        /// Stores the reply on the dragon or in the player's equipment, depending on where the
        /// selected row's item lives.
        /// </summary>
        private void OnUpgrade(UpgradeP msg)
        {
            if (_lastSelected.IsEquiped)
            {
                BreedManager.Instance.DragonInfo.EquipUpgrade(msg.Info);
            }
            else
            {
                Player.Instance.Equip.Upgrade(_lastSelected.EquipInfo.EquipId, msg.Info);
            }
            // The row is refreshed once the new data is stored.
            _lastSelected.RefreshMutable();
        }

        /// <summary>
        /// With no worn item, the selected row is freed and a new worn row is placed first.
        /// Otherwise the worn and selected items swap: the first child redraws as worn, and the
        /// selected row moves to the end to show the removed item. In both cases the tab selection
        /// is then cleared and the rows renumbered.
        /// </summary>
        public void OnPutEquipClick()
        {
            if (_lastSelected == null) return;
            BreedManager manager = BreedManager.Instance;
            Player player = Player.Instance;
            manager.DragonInfo.PutOnEquipReq(_lastSelected.EquipInfo.EquipId);
            if (manager.DragonInfo.Equip.EquipId == 0)
            {
                manager.DragonInfo.PutOnEquip(_lastSelected.EquipInfo);
                player.Equip.RemoveItem(_lastSelected.EquipInfo.EquipId);
                RemoveEquipItem(_lastSelected);
                EquipItem item = _freeList.Alloc();
                item.transform.SetParent(EquipTabBar.transform, false);
                item.transform.SetAsFirstSibling();
                item.Display(_lastSelected.EquipInfo, 0, true);
                item.gameObject.SetActive(true);
            }
            else
            {
                EquipInfo takeOff = manager.DragonInfo.TakeOffEquip();
                manager.DragonInfo.PutOnEquip(_lastSelected.EquipInfo);
                player.Equip.Replace(takeOff, _lastSelected.EquipInfo);
                EquipTabBar.transform.GetChild(0).GetComponent<EquipItem>().Display(_lastSelected.EquipInfo, 0, true);
                _lastSelected.transform.SetAsLastSibling();
                _lastSelected.Display(takeOff, player.Equip.EquipDict.Count);
            }
            EquipTabBar.Clear();
            _lastSelected = null;
            RefreshOrder();
        }

        /// <summary>
        /// Asks for confirmation and shows the material yield. On confirm, the request is sent, the
        /// yield is added to the player's materials locally, and the row is removed.
        /// </summary>
        public void OnResolveClick()
        {
            if (_lastSelected == null) return;
            BreedManager manager = BreedManager.Instance;
            EquipCostCfg costCfg = manager.EquipCostCfgs.Cont[(int)_lastSelected.EquipInfo.Level];
            manager.MessageBox.Show(BreedMessageType.Equip, costCfg.ResolveCount, () =>
            {
                Player player = Player.Instance;
                if (_lastSelected.IsEquiped)
                {
                    manager.DragonInfo.ResolveEquipReq();
                }
                else
                {
                    player.Equip.ResolveReq(_lastSelected.EquipInfo.EquipId);
                }
                player.Equip.ModifyMaterial(costCfg.ResolveCount);
                EquipTabBar.Clear();
                RemoveEquipItem(_lastSelected);
                _lastSelected = null;
            });
        }

        public MsgSetEnum MsgSetEnum => MsgSetEnum.Equip;
        /// <summary>
        /// Only UpgradeP replies are handled; other equip tags are ignored.
        /// </summary>
        public void Dispatch(MsgSetEnum a, uint messageTag, IUnPackable iUnPackable)
        {
            EquipEnum msgType = (EquipEnum)messageTag;
            if (msgType == EquipEnum.UpgradeP)
            {
                OnUpgrade((UpgradeP)iUnPackable);
            }
        }
    }
}
