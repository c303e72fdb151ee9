/*
 * Base for battle cards. It stores id, cost, type, property, name, attack, health and skill, and
 * each protected setter immediately calls a matching abstract UpdateUi method, so a subclass only
 * draws and never has to detect changes. These calls happen during assignment, so a subclass must
 * have whatever its update methods use ready before the first value is set. Cfg and HpMax have no
 * UI hook.
 */
using Config.Script;
using UnityEngine;

namespace UI.CardBattle
{
    /// <summary>
    /// 战斗中的卡牌基类
    /// </summary>
    public abstract class CardBase : MonoBehaviour
    {
        #region 变量
        private int _cardId;//卡牌Id
        private int _power;//消耗行动力
        private CardType _cardType;//卡牌类型
        private CardProperty _attribute;//属性
        private string _name;//名字
        private int _attack;//攻击力
        private int _health;//健康值
        private CardSkillCfg _skill;//技能
        #endregion
        #region Set，Get

        /// <summary>
        /// 卡牌配置
        /// </summary>
        public CardCfg Cfg { get; protected set; }

        /// <summary>
        /// 卡牌编号
        /// </summary>
        public int CardId
        {
            get
            {
                return _cardId;
            }
            protected set
            {
                // Each assignment redraws the icon, even when the id is unchanged.
                _cardId = value;
                UpdateUiIcon();
            }
        }

        /// <summary>
        /// 消耗行动点
        /// </summary>
        public int Power
        {
            get
            {
                return _power;
            }
            protected set
            {
                _power = value;
                UpdateUiPower();
            }
        }

        /// <summary>
        /// 卡牌类型
        /// </summary>
        public CardType CardType
        {
            get
            {
                return _cardType;
            }
            protected set
            {
                _cardType = value;
                UpdateUiCardType();
            }
        }

        /// <summary>
        /// 属性
        /// </summary>
        public CardProperty Attribute
        {
            get
            {
                return _attribute;
            }
            protected set
            {
                _attribute = value;
                UpdateUiAttribute();
            }
        }

        /// <summary>
        /// 卡牌姓名
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            protected set
            {
                _name = value;
                UpdateUiName();
            }
        }

        /// <summary>
        /// 攻击力
        /// </summary>
        public int Attack
        {
            get
            {
                return _attack;
            }
            protected set
            {
                _attack = value;
                UpdateUiAttack();
            }
        }

        /// <summary>
        /// 健康值
        /// </summary>
        public int Health
        {
            get
            {
                return _health;
            }
            protected set
            {
                // Health is clamped at 0, and HpMax follows the highest value ever set and never
                // goes down. Setting -4 stores 0, and setting 7 while HpMax is 5 raises HpMax to
                // 7. HpMax starts at 0, so the first positive assignment sets it.
                _health = Mathf.Max(0, value);
                if (_health > HpMax)
                {
                    HpMax = _health;
                }
                // Runs after HpMax is updated, so the UI sees both new values.
                UpdateUiHp();
            }
        }

        /// <summary>
        /// 最大Hp
        /// </summary>
        public int HpMax { get; private set; }

        /// <summary>
        /// 技能
        /// </summary>
        public CardSkillCfg Skill
        {
            get
            {
                return _skill;
            }
            protected set
            {
                _skill = value;
                UpdateUiSkill();
            }
        }
        #endregion
        #region 设置UI
        /// <summary>
        /// Called by the CardId setter each time CardId is assigned.
        /// </summary>
        protected abstract void UpdateUiIcon();
        /// <summary>
        /// 消耗ap点
        /// </summary>
        protected abstract void UpdateUiPower();
        /// <summary>
        /// 卡牌类型
        /// </summary>
        protected abstract void UpdateUiCardType();
        /// <summary>
        /// 属性
        /// </summary>
        protected abstract void UpdateUiAttribute();
        /// <summary>
        /// 名字
        /// </summary>
        protected abstract void UpdateUiName();
        /// <summary>
        /// 攻击力
        /// </summary>
        protected abstract void UpdateUiAttack();
        /// <summary>
        /// 血量
        /// </summary>
        protected abstract void UpdateUiHp();
        /// <summary>
        /// 技能
        /// </summary>
        protected abstract void UpdateUiSkill();
        #endregion
    }
}
