/*
 * Defines one card's static data, and CardCfgs, an id-keyed ScriptIdCfg of those entries that the
 * editor titles by id and name. Power, Attack and Hp are plain integers, Type and Property are
 * enums, and SkillId holds a skill id.
 */
using System;
using Auxiliary.Attribute;
using Config.Untils;
using UnityEngine;

namespace Config.Script
{
    [Serializable]
    public class CardCfg
    {
        [AutoIncLabel]
        public int Id;

        [FieldLabel("名称")] public string Name;

        [FieldLabel("图标"), FieldAssociate(typeof(Sprite))]
        public string Icon;

        [FieldLabel("棋盘图标"), FieldAssociate(typeof(Sprite))]
        public string BoardIcon;
        [FieldLabel("经验图标"), FieldAssociate(typeof(Sprite))]
        public string ExpIcon;

        [FieldLabel("行动点")] public int Power;

        [FieldLabel("类型")] public CardType Type;

        [FieldLabel("属性")] public CardProperty Property;

        [FieldLabel("攻击力")] public int Attack;

        [FieldLabel("生命值")] public int Hp;

        [FieldLabel("技能Id")] public int SkillId;
    }

    [ConfigLabel("卡牌")]
    [ListElement("卡牌", "{0}-{1}", "Id, Name")]
    public class CardCfgs : ScriptIdCfg<CardCfg>
    {
    }
}
