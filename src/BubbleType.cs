/*
 * Three bubble kinds plus End, which follows the last real value.
 */
using Auxiliary.Attribute;
using UnityEngine;

[EnumElementName("小黄鸡1号", "小黄鸡2号", "小黄鸡3号")]
public enum BubbleType
{
    ChikenOne,
    ChikenTwo,
    ChikenTree,
    End,
}
