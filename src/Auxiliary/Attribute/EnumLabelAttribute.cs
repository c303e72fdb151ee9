/*
 * A field-only PropertyAttribute marker that takes one label string.
 */
using System;
using UnityEngine;

namespace Auxiliary.Attribute {
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumLabelAttribute : PropertyAttribute {
        public EnumLabelAttribute(string name){
            
        }
    }
}
