/*
 * Shows one battle card on screen from its configuration id. Display looks the card up in the
 * manager's card table. It copies id, power, type, property, name, attack, hp and the skill found
 * by SkillId into the CardBase properties, then sets whether the outline is visible. The UpdateUi
 * overrides turn those properties into sprites and text through the manager's asset lookups. Awake
 * must run before Display, because it caches the CardBattle singleton that every lookup goes
 * through.
 */
using Config.Script;
using UnityEngine;
using UnityEngine.UI;
using Auxiliary.Attribute;

namespace UI.CardBattle
{
    public class CardNormal : CardBase
    {
        [SerializeField] [FieldName("外描边")] private Image _outlineImage;
        [SerializeField] [FieldName("卡牌背景")] private Image _iconImage;
        [SerializeField] [FieldName("行动点数字")] private Image _powerImage;
        [SerializeField] [FieldName("卡牌类型文字图片")] private Image _cardTypeImage;
        [SerializeField] [FieldName("卡牌名字")] private Text _nameText;
        [SerializeField] [FieldName("卡牌技能标签")] private Image _skillTagImage;
        [SerializeField] [FieldName("卡牌技能描述")] private Text _skillDescText;
        [SerializeField] [FieldName("卡牌攻击")] private Image _attackImage;
        [SerializeField] [FieldName("卡牌生命")] private Image _hpImage;
        
        private CardBattle _manager;

        protected void Awake()
        {
            _manager = CardBattle.Instance;
            // Sliced mode lets the outline stretch around the card while its border keeps its
            // shape.
            _outlineImage.type = Image.Type.Sliced;
        }

        public void Display(int cardId, bool isShowOutline = false)
        {
            gameObject.SetActive(true);
            // Assumes cardId exists in the card table; the skill lookup below assumes the same for
            // Cfg.SkillId.
            Cfg = _manager.CardCfgs.Cont[cardId];
            CardId = Cfg.Id;
            Power = Cfg.Power;
            CardType = Cfg.Type;
            Attribute = Cfg.Property;
            Name = Cfg.Name;
            Attack = Cfg.Attack;
            Health = Cfg.Hp;
            Skill = _manager.CardSkillCfgs.Cont[Cfg.SkillId];
            ShowOutLine(isShowOutline);
        }
        
        public void ShowOutLine(bool isShowOutline)
        {
            _outlineImage.gameObject.SetActive(isShowOutline);
        }
        
        protected override void UpdateUiAttack()
        {
            _attackImage.sprite = _manager.GetNumberAsset<Sprite>(NumSize.Large, Attack);
        }

        protected override void UpdateUiAttribute()
        {
            
        }
        
        protected override void UpdateUiCardType()
        {
            // The CardType enum value is used directly as an index into the shared config's
            // CardTypes list, so the enum order must match that list.
            _cardTypeImage.sprite = _manager.GetDragonShareAsset<Sprite>(_manager.DragonShareCfg.Cont.CardTypes[(int)CardType]);
        }
        
        protected override void UpdateUiHp()
        {
            _hpImage.sprite = _manager.GetNumberAsset<Sprite>(NumSize.Medium, Health);
        }
        
        protected override void UpdateUiName()
        {
            _nameText.text = Name;
        }

        protected override void UpdateUiIcon()
        {
            var cfg = _manager.CardCfgs.Cont[CardId];
            _iconImage.sprite = _manager.GetCardBkgAsset<Sprite>(cfg.Icon);
        }
        
        protected override void UpdateUiPower()
        {
            _powerImage.sprite = _manager.GetNumberAsset<Sprite>(NumSize.Medium, Power);
        }
        
        protected override void UpdateUiSkill()
        {
            // An empty skill description hides both the tag and the text and skips the sprite
            // lookup. Otherwise UseTime indexes the SkillUseTime sprites the same way CardType
            // does above.
            _skillTagImage.gameObject.SetActive(Skill.Describe != string.Empty);
            _skillDescText.gameObject.SetActive(Skill.Describe != string.Empty);
            if (Skill.Describe == string.Empty)
            {
                return;
            }
            _skillDescText.text = Skill.Describe;
            _skillTagImage.sprite = _manager.GetDragonShareAsset<Sprite>(_manager.DragonShareCfg.Cont.SkillUseTime[(int)Skill.UseTime]);
        }

        
    }
}
