/*
 * Name parts: separate string lists of prefixes and suffixes.
 */
using UnityEngine;
using Config.Untils;
using Auxiliary.Attribute;

namespace Config.Script
{
    [ConfigLabel("姓名")]
    public class NameCfgs : ScriptCfgBase
    {
        [ListElement("前缀")]
        public string[] Prefix;
        [ListElement("后缀")]
        public string[] Suffix;
    }
}
