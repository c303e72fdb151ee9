/*
 * An enum-level PropertyAttribute that takes one name per enum value. A single argument, even one
 * holding comma-separated names, binds to the string overload rather than the params one.
 */
using System;
using UnityEngine;

//将枚举值赋实际赋予名字，在字段前绘制时，该字段标签将变为所属类型枚举值的名字
namespace Auxiliary.Attribute {
    [AttributeUsage(AttributeTargets.Enum, AllowMultiple = false)]
    public class EnumElementNameAttribute : PropertyAttribute{
        public EnumElementNameAttribute(params string[] names) {
            
        }
        
        public EnumElementNameAttribute(string name) {
            
        }
    }
} 
