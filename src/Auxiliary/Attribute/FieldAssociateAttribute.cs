/*
 * A field-only PropertyAttribute marker that takes a Type argument.
 */
using System;
using UnityEngine;

namespace Auxiliary.Attribute {
    [AttributeUsage(AttributeTargets.Field)]
    public class FieldAssociateAttribute : PropertyAttribute{
        public FieldAssociateAttribute(Type type){
            
        }
    }
}
