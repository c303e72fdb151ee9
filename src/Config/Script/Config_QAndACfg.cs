/*
 * Question entries with multi-line question text and a list of answer strings, collected in
 * QAndACfgs and labeled by id and question.
 */
using System;
using UnityEngine;
using Config.Untils;
using Auxiliary.Attribute;

namespace Config.Script
{
    [Serializable]
    public class QAndACfg
    {
        [AutoIncLabel("", 1)]
        public int Id;
        [FieldLabel("问题内容")]
        [TextArea]
        public string Question;
        [ListElement("回答")]
        [TextArea]
        public string[] Answers;
    }

    [ConfigLabel("问答")]
    [ListElement("问答", "{0}-{1}", "Id, Question")]
    public class QAndACfgs : ScriptIdCfg<QAndACfg>
    {

    }
}
