/*
 * Shows the cards listed in the current dragon's config and closes on any click. Awake takes the
 * card config and card bundle from BreedManager and creates its own number bundle and lazy
 * configs, which OnDestroy disposes. Show fills the serialized card slots from the dragon's
 * config.
 */
using System.Collections.Generic;
using Auxiliary.Attribute;
using Config.Manager;
using Config.Script;
using Config.Untils;
using Logics.Players;
using NetMsg;
using UI.Widgets;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UI.Breed
{
    public class ViewCardPanel:Frame,IPointerClickHandler
    {
        /// <summary>
        /// One slot per config card; the dragon's config must not list more cards than there are
        /// slots.
        /// </summary>
        [SerializeField]
        [ListElement("卡片","","")]
        DragonCardItem[] _dragonCardItems;

        DragonCfg _dragonCfg;
        CardCfgs _dragonCardCfg;
        LazyAssetBundle _dragonCardAssets;
        LazyAssetBundle _numberAssets;
        public LazyScriptCfg<NumberCfg> NumberCfg;
        LazyScriptCfg<CardSkillCfgs> _cardSkilCfg;
        protected override void Awake()
        {
            BreedManager breedMgr = BreedManager.Instance;
            _dragonCardCfg = breedMgr.CardCfgs.Cont;
            // Shared with BreedManager and not disposed here.
            _dragonCardAssets = breedMgr.CardAsset;
            _numberAssets = new LazyAssetBundle("ui", "number");

            NumberCfg = new LazyScriptCfg<NumberCfg>();
            _cardSkilCfg = new LazyScriptCfg<CardSkillCfgs>();
        }
        public override void Show()
        {
            base.Show();
            RefreshCard();
        }
        /// <summary>
        /// Frees the bundle and configs this panel made itself.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            _numberAssets.Dispose();
            NumberCfg.Dispose();
            _cardSkilCfg.Dispose();
        }
        /// <summary>
        /// 鼠标左键关闭界面
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerClick(PointerEventData eventData)
        {
            // No button check is made, so any pointer click on the panel goes back.
            FrameStack.Backtrack();
        }

        private void RefreshCard()
        {
            List<int> card = Player.Instance.Card.Illustrated;
            BreedManager breedMgr = BreedManager.Instance;
            int id= breedMgr.DragonInfo.CfgId;
            _dragonCfg = breedMgr.DragonCfg.Cont[id];

            DragonCfg.Card[] cards = _dragonCfg.Cards;
            // Slot i shows the config's card i with its card config and skill config.
            for (int i = 0; i < cards.Length; i++)
            {
                DragonCfg.Card cardInfo = cards[i];
                CardCfg cardCfg = _dragonCardCfg[cardInfo.Id];
                CardSkillCfg skillCfg = _cardSkilCfg.Cont[cardCfg.SkillId];
                _dragonCardItems[i].Display(CardShowType.Dragon, cardInfo, cardCfg, skillCfg, true);
            }
        }
        /// <summary>
        /// Public loaders into the shared card bundle and into this panel's own number bundle.
        /// </summary>
        public T GetCardAsset<T>(string assetName) where T : Object => _dragonCardAssets.LoadAsset<T>(assetName);
        public T GetNumberAsset<T>(string assetName) where T : Object => _numberAssets.LoadAsset<T>(assetName);
    }
}
