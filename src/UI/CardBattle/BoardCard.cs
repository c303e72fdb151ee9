/*
 * A card placed on the board. It fills its CardBase values from the card config, routes every
 * visible change through a BoardCardAnimController, and handles presses when it is tapped or
 * chosen as a target. Instances are reused: Initialize runs once to cache the manager and
 * components, EnterInitialize runs on each placement, and Recycle and Dispose handle return and
 * destruction. Attacks, damage, buffs and skills are mostly async so callers can await their
 * animations in order. UseSkill and ApplySkillNoWait are async void and cannot be awaited.
 */
using Auxiliary.Algorithm;
using Auxiliary.Attribute;
using Config.Script;
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.CardBattle
{
    public class BoardCard : CardBase, IRecyclable, IDisposable, IPointerUpHandler, IPointerDownHandler
    {
        #region 变量
        private CardBattle _manager;

        /// <summary>
        /// 动画控制器
        /// </summary>
        private BoardCardAnimController _animController;

        #region UI

        /// <summary>
        /// 卡牌Icon
        /// </summary>
        [SerializeField, FieldName("卡牌Icon")]
        private Image _iconImage;

        /// <summary>
        /// 行动点数字
        /// </summary>
        [SerializeField, FieldName("行动点数字")]
        private Image _powerImage;

        /// <summary>
        /// 卡牌类型
        /// </summary>
        [SerializeField, FieldName("卡牌类型")]
        private Image _cardTypeImage;

        /// <summary>
        /// 卡牌攻击
        /// </summary>
        [SerializeField, FieldName("卡牌攻击")]
        private Image _attackImage;

        /// <summary>
        /// 生命
        /// </summary>
        [SerializeField, FieldName("生命")]
        private Image _hpImage;

        /// <summary>
        /// 有技能发光
        /// </summary>
        [SerializeField, FieldName("有技能发光")]
        private Image _hasSkillGlow;
        #endregion

        /// <summary>
        /// 自己的rect
        /// </summary>
        [HideInInspector]
        public RectTransform SelfRect;
        #endregion
        #region Set，Get
        /// <summary>
        /// 所在箱子
        /// </summary>
        public BoardBox BoardBox { get; set; }
        #endregion
        #region 初始化
        /// <summary>
        /// 初始化
        /// </summary>
        /// <returns></returns>
        public BoardCard Initialize()
        {
            // Must run before EnterInitialize, because the property setters called there use the
            // _manager cached here.
            _manager = CardBattle.Instance;
            _animController = GetComponent<BoardCardAnimController>();
            SelfRect = GetComponent<RectTransform>();
            return this;
        }

        public async Task EnterInitialize(BoardBox box, int cardId)
        {
            //初始化数据
            box.Card = this;
            // The box assignment just above has already parented this card under the box before
            // the data is filled in.
            BoardBox = box;
            // Cfg is set before Attack and Health because their UI updates colour the numbers
            // against Cfg.Attack and Cfg.Hp. Each following assignment refreshes its part of the
            // UI through the CardBase setters.
            Cfg = _manager.CardCfgs.Cont[cardId];
            CardId = Cfg.Id;
            Power = Cfg.Power;
            CardType = Cfg.Type;
            Attribute = Cfg.Property;
            Name = Cfg.Name;
            Attack = Cfg.Attack;
            Health = Cfg.Hp;
            Skill = _manager.CardSkillCfgs.Cont[Cfg.SkillId];
            gameObject.SetActive(true);
            //播放入场动画
            await _animController.PlayAdmissionAnim();
            //第一轮玩家场上所有牌都入睡动画
            if (_manager.Round == 1 && box.Board.Fighter == _manager.GetFighter(true))
            {
                // Happens only in round 1 and only on the board of the fighter that
                // GetFighter(true) returns, after the entry animation has finished.
                _animController.PlaySleepAnim(true);
            }
        }
        #endregion
        #region 拥有卡技能特效
        /// <summary>
        /// 是否拥有技能
        /// </summary>
        public bool HasSkill
        {
            get
            {
                // Skill availability is read from the glow's visibility, which SetHasSkill
                // controls. The pointer handlers branch on it.
                return _hasSkillGlow.gameObject.activeInHierarchy;
            }
        }

        public bool IsForbidSKill
        {
            get => _animController.HasForbidSkillMark();
        }

        public CardSkillCfg GetBuffSkill => _animController.GetBuffSkill();
        #endregion
        #region 行动

        /// <summary>
        /// 进行攻击
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public async Task DoAttack(NetMsg.ActionTarget target)
        {
            //获取攻击目标
            var targetFighter = _manager.GetFighter(target.IsOffensive);
            // victim stays null for target types other than Card and Crystal, and enemyCard is set
            // only for a Card target.
            RectTransform victim = null;
            BoardCard enemyCard = null;
            switch (target.Type)
            {
                case NetMsg.ActionTargetType.Card:
                    // The targeted box must hold a card, because its SelfRect is read right away.
                    enemyCard = targetFighter.Board.Boxs[(int)target.Position].Card;
                    victim = enemyCard.SelfRect;
                    break;
                case NetMsg.ActionTargetType.Crystal:
                    victim = targetFighter.Crystal.Items[(int)target.Position].Rect;
                    break;
            }
            await _animController.PlayAttackAnim(victim);
            if (enemyCard != null)
            {
                // The target's hit animation starts only after the attacker's animation has
                // finished.
                await enemyCard.DoBeAtttack();
            }
        }

        /// <summary>
        /// 被攻击
        /// </summary>
        /// <returns></returns>
        private async Task DoBeAtttack()
        {
            await _animController.PlayBeAttackAnim();
        }

        /// <summary>
        /// 卡牌死亡
        /// </summary>
        /// <returns></returns>
        public async Task DoDie()
        {
            // Resets the animation controller and hides the numbers and glow so that only the
            // death animation shows.
            _animController.OnRecycle();
            SetUiActive(false);
            _hasSkillGlow.gameObject.SetActive(false);
            await _animController.PlayDieAnim();
            // The card leaves the board only after the death animation has finished.
            BoardBox.Board.RemoveCard(this);
            // EnterInitialize never re-enables these parts, so they are restored here for the next
            // placement of this reused instance.
            SetUiActive(true);
        }


        /// <summary>
        /// 修改属性
        /// </summary>
        /// <param name="propertyType"></param>
        /// <param name="value"></param>
        public async Task ModifyProperty(NetMsg.ActionPropertyType propertyType, int value)
        {
            switch (propertyType)
            {
                case NetMsg.ActionPropertyType.Attack:
                    Attack += value;
                    break;
                case NetMsg.ActionPropertyType.Health:
                    // Damage plays the hurt animation with the positive amount before the value
                    // changes: value -3 plays 3, then Health drops by 3 and the setter clamps it
                    // at 0. Healing and attack changes apply without animation.
                    if (value < 0)
                        await _animController.PlayHurtAnim(-value);
                    Health += value;
                    break;
                default:
                    break;
            }
        }

        public void SetProperty(NetMsg.ActionPropertyType propertyType, int value)
        {
            // Assigns absolute values with no animation, unlike ModifyProperty, which adds a
            // delta. Other property types are ignored.
            switch (propertyType)
            {
                case NetMsg.ActionPropertyType.Attack:
                    Attack = value;
                    break;
                case NetMsg.ActionPropertyType.Health:
                    Health = value;
                    break;
            }
        }

        /// <summary>
        /// 增加Buff
        /// </summary>
        public void AddBuff(int skillId)
        {
            _animController.PlayChangeBuffAnim(skillId, true);
        }

        /// <summary>
        /// 触发Buff技能
        /// </summary>
        /// <param name="skillId"></param>
        public async Task TriggerBuff(int skillId)
        {
            await _animController.PlayTriggerBuffAnim(skillId);
        }

        /// <summary>
        /// 移除buff
        /// </summary>
        public void RemoveBuff(int skillId)
        {
            _animController.PlayChangeBuffAnim(skillId, false);
        }

        /// <summary>
        /// 使用技能
        /// </summary>
        /// <param name="skillId"></param>
        public async void UseSkill(int skillId)
        {
            // async void: callers cannot await the use animation, unlike with ApplySkill.
            await _animController.PlayUseSkillAnim(skillId);
        }

        /// <summary>
        /// 生效技能
        /// </summary>
        /// <param name="skillId"></param>
        /// <returns></returns>
        public async Task ApplySkill(int skillId)
        {
            await _animController.PlayApplySkillAnim(skillId);
        }
        public async void ApplySkillNoWait(int skillId)
        {
            // Plays the same animation as ApplySkill but returns no task, so the caller moves on
            // without waiting.
            await _animController.PlayApplySkillAnim(skillId);
        }

        /// <summary>
        /// 展示睡觉动画
        /// </summary>
        /// <param name="isShow"></param>
        public void ShowSleeping(bool isShow)
        {
            _animController.PlaySleepAnim(isShow);
        }

        /// <summary>
        /// 替换动画
        /// </summary>
        /// <param name="isShow"></param>
        public void ShowReplace(bool isShow)
        {
            _animController.PlayReplaceAnim(isShow);
        }

        /// <summary>
        /// 设置是否有技能
        /// </summary>
        /// <param name="hasSkill"></param>
        public void SetHasSkill(bool hasSkill)
        {
            _hasSkillGlow.gameObject.SetActive(hasSkill);
        }


        /// <summary>
        /// 设置UI显示
        /// </summary>
        private void SetUiActive(bool isShow)
        {
            _iconImage.gameObject.SetActive(isShow);
            _cardTypeImage.gameObject.SetActive(isShow);
            _powerImage.transform.parent.gameObject.SetActive(isShow);
            _hpImage.transform.parent.gameObject.SetActive(isShow);
            _attackImage.transform.parent.gameObject.SetActive(isShow);
        }
        #endregion
        #region Set，Get
        #region 父类方法
        protected override void UpdateUiAttack()
        {
            // Colour compares the current value with the config base: green above, red below,
            // white when equal. Cfg.Attack 3 with Attack 5 gives green.
            _attackImage.color = Attack > Cfg.Attack ? Color.green : Attack < Cfg.Attack ? Color.red : Color.white;
            _attackImage.sprite = _manager.GetNumberAsset<Sprite>(NumSize.Small, Attack);
        }

        protected override void UpdateUiAttribute()
        {
        }

        protected override void UpdateUiCardType()
        {
            // The card type's enum value indexes the CardTypes sprite list in the battle config.
            _cardTypeImage.sprite = _manager.GetBattleAsset<Sprite>(_manager.CardBatCfg.Cont.CardTypes[(int)CardType]);
        }

        protected override void UpdateUiHp()
        {
            // Shows at least 0 and compares with the config Hp, not HpMax, so a card healed back
            // to its config Hp shows white.
            int health = Health < 0 ? 0 : Health;
            _hpImage.color = health > Cfg.Hp ? Color.green : health < Cfg.Hp ? Color.red : Color.white;
            _hpImage.sprite = _manager.GetNumberAsset<Sprite>(NumSize.Small, health);
        }

        protected override void UpdateUiIcon()
        {
            var cardCfg = _manager.CardCfgs.Cont[CardId];
            _iconImage.sprite = _manager.GetBoardIconAsset<Sprite>(cardCfg.BoardIcon);
        }

        protected override void UpdateUiName()
        {
        }

        protected override void UpdateUiPower()
        {
            _powerImage.sprite = _manager.GetNumberAsset<Sprite>(NumSize.Small, Power);
        }

        protected override void UpdateUiSkill()
        {
        }
        #endregion
        #endregion
        #region 回收
        public void Recycle()
        {
            // Hides the card, detaches it from its box, resets the animation controller and drops
            // the box reference, ready for the next EnterInitialize.
            gameObject.SetActive(false);
            transform.SetParent(null, false);
            _animController.OnRecycle();
            BoardBox = null;
        }

        public void Dispose()
        {
            Destroy(gameObject);
        }
        #endregion
        #region 技能回调，Unity回调
        public void OnPointerDown(PointerEventData eventData)
        {
            // While this card's box is highlighted as a target, a press selects the card instead
            // of opening panels.
            if (BoardBox.IsAimed)
            {
                // If the casting card's skill applies a mark and this card already has a buff
                // skill, the target is refused with a hint. The highlights stay up.
                if (_manager.PlayCardPanelPlayer.Card.Skill.MarkEffect != MarkEffect.None && GetBuffSkill != null)
                {
                    _manager.ShowHint(_manager.StrCfg.Cont.CardBeMarked);
                }
                else
                {
                    BoardBox.OnPointerClick(eventData);
                }
                return;
            }
            // Otherwise, a card with an active skill opens the play-card panel at its box
            // position. A card without one opens the view panel for as long as the press lasts.
            if (HasSkill)
            {
                _manager.PlayCardPanelPlayer.Display(BoardBox.Position);
                _manager.PlayCardPanelPlayer.ShowItems(true);
            }
            else
            {
                _manager.ViewCardPanel.Display(this);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // Cards with a skill keep the play-card panel open on release. For the others, release
            // closes the view panel opened on press.
            if (HasSkill)
            {
                return;
            }
            if (_manager.ViewCardPanel.IsVisible)
            {
                _manager.ViewCardPanel.Hide();
            }
        }
        #endregion
    }
}
