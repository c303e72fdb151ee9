/*
 * Configuration asset for dragon-related UI. It holds parallel string arrays that name card-type,
 * type, numeric and skill-timing sprites, plus property display texts and their colors. The arrays
 * are edited as lists through the ConfigLabel and ListElement attributes. Most arrays are tagged
 * with Sprite through FieldAssociate. PropertyText has no such tag and holds plain strings.
 */
using System;
using Auxiliary.Attribute;
using Config.Untils;
using UI.Common;
using UnityEngine;

/// <summary>
/// 龙属性图标、类型文字表[DragonIconCfg,DragonPropertyTextCfg]
/// </summary>
[ConfigLabel("龙共享资源")]
public class DragonShareCfg : ScriptCfgBase
{
    /// <summary>
    /// Card type icons. Each string is associated with a Sprite through FieldAssociate.
    /// </summary>
    [ListElement("卡牌类型", "", "")]
    [FieldAssociate(typeof (Sprite))]
    public string[] CardTypes;

    /// <summary>
    /// 龙、蛋等的类型小图标
    /// </summary>
    [ListElement("类型图标", "", "")]
    [FieldAssociate(typeof(Sprite))]
    [Tooltip("龙、蛋等的类型小图标")]
    public String[] Propertys;

    /// <summary>
    /// 类型的文字图标
    /// </summary>
    [ListElement("类型文字图标", "", "")]
    [FieldAssociate(typeof(Sprite))]
    [Tooltip("类型的文字图标")]
    public String[] TextPropertys;

    /// <summary>
    /// 龙属性改变时的动画中用的图标
    /// </summary>
    [ListElement("数值图标", "", "")]
    [FieldAssociate(typeof(Sprite))]
    [Tooltip("龙属性改变时的动画中用的图标")]
    public String[] Numericals;
    
    /// <summary>
    /// 属性的名称
    /// </summary>
    [ListElement("数值文字图标", "", "")]
    [FieldAssociate(typeof(Sprite))]
    [Tooltip("属性的名称:生命、经验等")]
    public String[] TextNumericals;
    
    /// <summary>
    /// 装备栏上龙的属性图标
    /// </summary>
    [ListElement("龙属性文字", "", "")]
	[Tooltip("装备栏上龙的属性图标")]
    public String[] PropertyText;

    /// <summary>
    /// 龙属性的显示颜色
    /// </summary>
    [ListElement("龙属性文字颜色", "", "")]
    public Color[] PropertyTextColor;

    /// <summary>
    /// Skill trigger timing icons. Like the icon arrays above, each entry is associated with a
    /// Sprite.
    /// </summary>
    [ListElement("技能触发时间", "", "")]
    [FieldAssociate(typeof(Sprite))]
    public String[] SkillUseTime;
}
