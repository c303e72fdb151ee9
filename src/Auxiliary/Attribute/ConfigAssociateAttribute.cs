/*
 * A field-only PropertyAttribute taking a script Type. A matching Unity custom PropertyDrawer can
 * target it.
 */
using System;
using UnityEngine;

namespace Auxiliary.Attribute {
    [AttributeUsage(AttributeTargets.Field)]
    public class ConfigAssociateAttribute : PropertyAttribute
    {
        public ConfigAssociateAttribute(Type scriptType)
        {
            
        }
    }
}
