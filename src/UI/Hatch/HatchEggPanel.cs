/*
 * Lets the player pick an egg to sacrifice into a hatch slot. Display records the slot and shows
 * the frame; OnEnable fetches the player's eggs asynchronously and fills pooled HatchEggItem rows,
 * whose clicks call SelectMessageBox to open a confirmation box. Confirming closes the frame,
 * sends the sacrifice request with a growth increment that depends on whether the egg's type
 * matches the slot's, and triggers a local refresh. OnDisable returns all rows to the pool.
 */
using NetMsg;
using Logics.Players;
using Config.Script;
using Auxiliary.Algorithm;
using Extensions;
using System;
using UI.Widgets;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Hatch
{
    public class HatchEggPanel : Frame
    {
        public Button RetureButton;

        public Transform Parent;

        public GameObject MessageObj;

        private Text _messageDes;

        private FreeUsedList<HatchEggItem> _freeList;

        private int _slotIndex;

        private EggInfo _oblationEgg;

        private int _loadVersion;

        /// <summary>
        /// 其他组件被激活前初始化
        /// </summary>
        protected override void Awake()
        {
            _freeList = new FreeUsedList<HatchEggItem>(CreatHatchEgg);
            // The message box's first child holds the prompt text at index 0, the confirm button
            // at 1 and the cancel button at 2.
            var child = MessageObj.transform.GetChild(0).transform;
            _messageDes = child.GetChildComponent<Text>(0);
            child.GetChildComponent<Button>(1).AddListener(OnSureClick);
            child.GetChildComponent<Button>(2).AddListener(() =>
            {
                MessageObj.SetActive(false);
            });
            RetureButton.AddListener(FrameStack.Backtrack);
        }

        protected override async void OnEnable()
        {
            base.OnEnable();
            // The version snapshot discards a fetch that finishes after the panel was disabled,
            // since OnDisable bumps _loadVersion; otherwise stale rows would be allocated into a
            // hidden or reopened panel.
            var version = _loadVersion;
            var data = await Player.Instance.Hatch.GetEggsAsync();
            if (version != _loadVersion)
            {
                return;
            }
            foreach (var eggInfo in data)
            {
                var item = _freeList.Alloc();
                item.transform.SetParent(Parent, false);
                item.Display(eggInfo.Value);
            }
        }

        protected override void OnDisable()
        {
            _loadVersion++;
            _freeList.Recycle();
        }

        protected override void OnDestroy()
        {
            _freeList.Dispose();
        }

        public void Display(int slotIndex)
        {
            _slotIndex = slotIndex;
            Show();
        }

        private HatchEggItem CreatHatchEgg()
        {
            var hatchEggItem = Instantiate(HatchManager.Instance.GetHatchAsset<GameObject>("HatchEggItem")).transform.GetComponent<HatchEggItem>();
            hatchEggItem.Initialize(this);
            return hatchEggItem;
        }

        public void SelectMessageBox(EggInfo oblation)
        {
            _oblationEgg = oblation;
            var manager = HatchManager.Instance;
            var eggCfg = manager.GetEggCfg(oblation.CfgId);
            _messageDes.text = string.Format(manager.StrCfgs.Cont.SacrificeEggAsk, eggCfg.Name);
            MessageObj.SetActive(true);
        }

        private void OnSureClick()
        {
            // 关闭消息框
            MessageObj.SetActive(false);
            FrameStack.Backtrack();

            // 发送祭祀蛋请求
            var manager = HatchManager.Instance;
            var player = Player.Instance;
            var eggCfg = manager.GetEggCfg(_oblationEgg.CfgId);
            var slotEggType = manager.EggInfo.Slot[_slotIndex];
            // Example: an egg whose type equals the slot's type earns GrowIncWhenIsNeed; an egg of
            // any other type earns GrowIncWhenNotNeed.
            int inc = manager.HatchCfg.Cont.GrowIncWhenNotNeed;
            if (eggCfg.EggType == slotEggType)
            {
                inc = manager.HatchCfg.Cont.GrowIncWhenIsNeed;
            }
            player.Hatch.SacrificeEggReq(_slotIndex, manager.EggInfo.EggId, _oblationEgg.EggId, (int)(_oblationEgg.CfgId), (uint)(inc));
            // The local refresh runs right after the request is issued, passing the same
            // type-match result that chose the increment.
            manager.OnSacrificeRefresh(_slotIndex, eggCfg.EggType == slotEggType);
        }
    }
}
