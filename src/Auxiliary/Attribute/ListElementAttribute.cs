/*
 * A PropertyAttribute allowed on both fields and classes. Only the first argument is required; the
 * format and field strings default to empty.
 */
using System;
using UnityEngine;

namespace Auxiliary.Attribute {
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Class)]
    public class ListElementAttribute : PropertyAttribute{
        //参数1：归类标识　　参数2：格式化字符串　　参数3：具体变化字段
        public ListElementAttribute(string name, string format = "", string argStr = ""){
            
        }
    } 
}
