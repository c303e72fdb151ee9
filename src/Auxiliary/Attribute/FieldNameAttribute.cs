/*
 * A field-only PropertyAttribute marker that takes one name string.
 */
using System;
using UnityEngine;

namespace Auxiliary.Attribute
{
    [AttributeUsage(AttributeTargets.Field)]
    public class FieldNameAttribute : PropertyAttribute
    {
        public FieldNameAttribute(string name){
            
        }
    }
}
