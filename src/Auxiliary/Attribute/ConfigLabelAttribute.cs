/*
 * A class-level PropertyAttribute marker that takes one display-name string.
 */
using System;
using UnityEngine;

namespace Auxiliary.Attribute {
    [AttributeUsage(AttributeTargets.Class)]
    public class ConfigLabelAttribute : PropertyAttribute{
        public ConfigLabelAttribute(string name){
            
        }
    }
}
