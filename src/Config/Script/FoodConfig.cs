/*
 * Food entries with a name, icon path, description, type, happiness and friendship increases, an
 * effect and integer parameters.
 */
using System;
using UnityEngine;
using Config.Untils;
using Auxiliary.Attribute;

namespace Config.Script
{
    [Serializable]
    public class FoodConfig
    {
        [AutoIncLabel("", 1)]
        public int Id;
        [FieldLabel("名称")]
        public string Name;
        [FieldAssociate(typeof(Sprite))]
        [FieldLabel("图标")]
        public string Icon;
        [TextArea]
        [FieldLabel("描述")]
        public string Description;
        [FieldLabel("食物类型")]
        public FoodType FoodType;
        [FieldLabel("高兴值增加")]
        public int HappyInc;
        [FieldLabel("友情值增加")]
        public int FriendInc;
        [FieldLabel("效果")]
        public FoodEffect Effect;
        /// <summary>
        /// The tooltip gives the parameter layout as either a type and a value or a value alone, so
        /// the count varies per entry.
        /// </summary>
        [ListElement("食物参数", "参数: {0}", "index")]
        [Tooltip("类型、数值 或则 数值")]
        public int[] Parameters;
    }
}
