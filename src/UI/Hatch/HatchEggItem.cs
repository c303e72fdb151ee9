/*
 * A pooled list row that shows one egg and reports clicks back to its panel. The panel's factory
 * calls Initialize once, Display fills the row from HatchManager config and activates it, Recycle
 * hides and detaches it for reuse, and Dispose destroys it outright.
 */
using Auxiliary.Algorithm;
using Config.Script;
using NetMsg;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Hatch
{
    public class HatchEggItem : MonoBehaviour, IRecyclable, IDisposable
    {
        public Image EggIconImg;

        public Image PropertyIconImg;

        public Text EggNameText;

        public Text EggDescribeText;

        [SerializeField]
        private Button _selectBtn;

        private EggInfo _eggInfo;

        private HatchEggPanel _eggPanel;

        public void Initialize(HatchEggPanel eggPanel)
        {
            // 当前蛋被点击
            _eggPanel = eggPanel;
            // Both the row itself and its select button open the same confirmation; the lambdas
            // read _eggInfo at click time, so a reused row reports the egg it currently shows.
            GetComponent<Button>().onClick.AddListener(
                () =>
                {
                    _eggPanel.SelectMessageBox(_eggInfo);
                });

            _selectBtn.onClick.AddListener(
                () =>
                {
                    _eggPanel.SelectMessageBox(_eggInfo);
                });
        }

        public void Display(EggInfo eggInfo)
        {
            _eggInfo = eggInfo;

            var hatchManager = HatchManager.Instance;
            var eggCfg = hatchManager.GetEggCfg(_eggInfo.CfgId);
            EggIconImg.sprite = hatchManager.GetEggSprite(eggCfg.Icon);
            PropertyIconImg.sprite = hatchManager.GetPropertySprite(eggCfg.EggType);
            EggNameText.text = eggCfg.Name;
            EggDescribeText.text = eggCfg.Describe;
            gameObject.SetActive(true);
        }

        public void Dispose()
        {
            // 释放该预制对象，不回收
            Destroy(gameObject);
        }

        public void Recycle()
        {
            gameObject.SetActive(false);
            // Passing null as the parent takes the row out of the list container while it waits in
            // the pool.
            transform.SetParent(null, false);
        }
    }
}
