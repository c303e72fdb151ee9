/*
 * A field-only PropertyAttribute that a Unity custom PropertyDrawer can target. It takes a name
 * and an initial number.
 */
using System;
using UnityEngine;

namespace Auxiliary.Attribute {
    [AttributeUsage(AttributeTargets.Field)]
    public class AutoIncLabelAttribute : PropertyAttribute{
        // 文字说明
        public AutoIncLabelAttribute(string name = "", int init = 1){
            
        }
    
    }
}
