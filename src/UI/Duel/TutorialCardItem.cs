/*
 * Renders one card by id from the card, skill, shared and number configs, loading sprites from
 * three bundles it owns. Awake creates the lazy configs and bundles and OnDestroy disposes them,
 * so Display only works between the two. Numeric stats are drawn as sprites picked from number
 * tables indexed by the stat value.
 */
using Auxiliary.Attribute;
using Config.Manager;
using Config.Script;
using Config.Untils;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Duel
{
    public class TutorialCardItem : MonoBehaviour
    {
        [SerializeField, FieldName("卡牌背景")]
        private Image _iconImage;

        [SerializeField, FieldName("行动点数字")]
        private Image _powerImage;

        [SerializeField, FieldName("卡牌类型文字图片")]
        private Image _cardTypeImage;

        [SerializeField, FieldName("卡牌名字")]
        private Text _nameText;


        [SerializeField, FieldName("卡牌技能标签")]
        private Image _skillTagImage;

        [SerializeField, FieldName("卡牌技能描述")]
        private Text _skillDescText;

        [SerializeField, FieldName("卡牌攻击")]
        private Image _attackImage;

        [SerializeField, FieldName("卡牌生命")]
        private Image _hpImage;

        /// <summary>
        /// Each item keeps its own lazy configs and bundles instead of using the manager's.
        /// </summary>
        private LazyScriptCfg<CardCfgs> _cardCfgs;
        private LazyScriptCfg<CardSkillCfgs> _skillCfgs;
        private LazyScriptCfg<DragonShareCfg> _shareCfg;
        private LazyScriptCfg<NumberCfg> _numCfg;
        private LazyAssetBundle _cardAsset;
        private LazyAssetBundle _shareAsset;
        private LazyAssetBundle _numAsset;

        protected void Awake()
        {
            _cardCfgs = new LazyScriptCfg<CardCfgs>();
            _skillCfgs = new LazyScriptCfg<CardSkillCfgs>();
            _shareCfg = new LazyScriptCfg<DragonShareCfg>();
            _numCfg = new LazyScriptCfg<NumberCfg>();
            _cardAsset = new LazyAssetBundle("ui", "cardbackground");
            _shareAsset = new LazyAssetBundle("ui", "dragonshare");
            _numAsset = new LazyAssetBundle("ui", "number");
        }

        protected void OnDestroy()
        {
            _cardCfgs.Dispose();
            _skillCfgs.Dispose();
            _numCfg.Dispose();
            _shareCfg.Dispose();
            _cardAsset.Dispose();
            _shareAsset.Dispose();
            _numAsset.Dispose();
        }

        public void Display(int cardId)
        {
            CardCfg cardCfg = _cardCfgs.Cont[cardId];
            CardSkillCfg skillCfg = _skillCfgs.Cont[cardCfg.SkillId];
            DragonShareCfg shareCfg = _shareCfg.Cont;
            NumberCfg numCfg = _numCfg.Cont;

            _iconImage.sprite = _cardAsset.LoadAsset<Sprite>(cardCfg.Icon);
            // The card type and skill timing enums are cast to int to index sprite name arrays in
            // DragonShareCfg.
            _cardTypeImage.sprite = _shareAsset.LoadAsset<Sprite>(shareCfg.CardTypes[(int) cardCfg.Type]);
            // Power and Hp use the medium number sprites and Attack uses the large ones. Hp 3, for
            // example, picks MediumSizedNumbers[3], so each value has to fall inside its table.
            _powerImage.sprite = _numAsset.LoadAsset<Sprite>(numCfg.MediumSizedNumbers[cardCfg.Power]);
            _nameText.text = cardCfg.Name;
            _hpImage.sprite = _numAsset.LoadAsset<Sprite>(numCfg.MediumSizedNumbers[cardCfg.Hp]);
            _attackImage.sprite = _numAsset.LoadAsset<Sprite>(numCfg.LargeSizeNumbers[cardCfg.Attack]);
            // A card with no skill (SkillId 0) has no skill config to show.
            if (skillCfg == null) return;
            _skillTagImage.sprite = _shareAsset.LoadAsset<Sprite>(shareCfg.SkillUseTime[(int) skillCfg.UseTime]);
            _skillDescText.text = skillCfg.Describe;
        }
    }
}
