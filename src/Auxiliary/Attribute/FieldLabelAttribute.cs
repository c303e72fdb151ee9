/*
 * A field-only PropertyAttribute taking one label string, used on DeckCardLimit's fields.
 */
using System;
using UnityEngine;

namespace Auxiliary.Attribute {
    [AttributeUsage(AttributeTargets.Field)]
    public class FieldLabelAttribute : PropertyAttribute{
        public FieldLabelAttribute(string name){
            
        }
    }
}
