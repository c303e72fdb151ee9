/*
 * Fills one card view with the sprites and text for a dragon card. The icon comes from the
 * view-card panel's card assets, and the type and skill-timing tags come from the shared dragon
 * bundle, indexed through the shared dragon config. The AP, HP and attack digits come from the
 * panel's number sprites. Awake caches the breed manager and its view-card panel, so it must run
 * before Display.
 */
using Auxiliary.Attribute;
using Config.Manager;
using Config.Script;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Breed
{
    public class DragonCardItem : MonoBehaviour
    {
        [SerializeField, FieldName("卡牌背景")] private Image _cardIconImg;
        [SerializeField, FieldName("类型")] private Image _typeImg;
        [SerializeField, FieldName("ap值")] private Image _apNumberImg;
        [SerializeField, FieldName("名字")] private Text _name;
        [SerializeField, FieldName("hp值")] private Image _hpImg;
        [SerializeField, FieldName("攻击值")] private Image _attackImg;
        [SerializeField, FieldName("技能触发时间")] private Image _skillTagImg;
        [SerializeField, FieldName("技能描述")] private Text _skillDesc;
        [SerializeField, FieldName("下方名字")] private Text _nameText;
        [SerializeField, FieldName("获得方式")] private Text _gainDescText;

        private ViewCardPanel _viewPanel;
        private BreedManager _manager;

        /// <summary>
        /// Reads the manager singleton once; the panel lookup expects the manager's property panel
        /// to exist by the time this card wakes.
        /// </summary>
        void Awake()
        {
            _manager = BreedManager.Instance;
            _viewPanel = _manager.PropertyPanel.ViewCardPanel;
        }

        /// <summary>
        /// The object is activated for every show type, but the fields are filled only for Dragon,
        /// so other types keep whatever the card last showed. Power and Hp index the medium number
        /// sprite table and Attack indexes the large one, so each value must lie inside its table;
        /// for example, Power 3 selects entry 3.
        /// </summary>
        public void Display(CardShowType type, DragonCfg.Card gaincardcfg, CardCfg cardinfo, CardSkillCfg cardskill, bool isgained)
        {
            gameObject.SetActive(true);
            if (type != CardShowType.Dragon) return;
            LazyAssetBundle asset = _manager.DragonShareAsset;
            DragonShareCfg dragonShareCfg = _manager.DragonShareCfg.Cont;
            NumberCfg numberCfg = _viewPanel.NumberCfg.Cont;
            _cardIconImg.sprite = _viewPanel.GetCardAsset<Sprite>(cardinfo.Icon);
            _typeImg.sprite = asset.LoadAsset<Sprite>(dragonShareCfg.CardTypes[(int)cardinfo.Type]);
            _apNumberImg.sprite = _viewPanel.GetNumberAsset<Sprite>(numberCfg.MediumSizedNumbers[cardinfo.Power]);
            _name.text = cardinfo.Name;
            _hpImg.sprite = _viewPanel.GetNumberAsset<Sprite>(numberCfg.MediumSizedNumbers[cardinfo.Hp]);
            _attackImg.sprite = _viewPanel.GetNumberAsset<Sprite>(numberCfg.LargeSizeNumbers[cardinfo.Attack]);
            _skillTagImg.sprite = asset.LoadAsset<Sprite>(dragonShareCfg.SkillUseTime[(int)cardskill.UseTime]);
            _skillDesc.text = cardskill.Describe;
            _nameText.text = cardinfo.Name;
            _gainDescText.text = gaincardcfg.GainDesc;
        }
    }
}
