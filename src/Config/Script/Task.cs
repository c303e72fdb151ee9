/*
 * Task configuration: TaskCfgs is an id-based list of TaskCfg entries, plus the top and bottom tip
 * texts shown when a task is new or completed. Each task has an auto-incremented Id, a name, a
 * description, and two TaskItem arrays for required items and rewards.
 */
using System;
using Auxiliary.Attribute;
using Config.Untils;
using NetMsg;
using UnityEngine;

namespace Config.Script
{
    [ConfigLabel("任务")]
    [ListElement("配置表")]
    public class TaskCfgs : ScriptIdCfg<TaskCfg>
    {
        [FieldLabel("新任务时上方的提示文字")] public string NewTaskTopTip;
        [FieldLabel("新任务时下方的提示文字")] public string NewTaskBotTip;
        [FieldLabel("完成任务时上方的提示文字")] public string CompleteTaskTopTip;
        [FieldLabel("完成任务时下方的提示文字")] public string CompleteTaskBotTip;
    }

    [Serializable]
    public class TaskItem
    {
        [FieldLabel("奖励类型")] public TaskItemType Type;
        /// <summary>
        /// Param's meaning depends on Type.
        /// </summary>
        [FieldLabel("奖励值")] public int Param;
    }

    [Serializable]
    public class TaskCfg
    {
        [AutoIncLabel] public int Id;
        [FieldLabel("任务名")]
        public string Name;
        [FieldLabel("任务描述")] [TextArea]
        public string Describe;
        [ListElement("所需物品")]
        public TaskItem[] Needs;
        [ListElement("奖励")]
        public TaskItem[] Rewards;
    }
}
