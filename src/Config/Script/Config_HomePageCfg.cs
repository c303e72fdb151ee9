/*
 * Home page settings: page limits, long-press and drag timings, window lifetime, status bar color,
 * a guide effect path and, for each page, an anchor count plus the AppCfgs ids placed there at
 * start.
 */
using System;
using UnityEngine;
using Config.Untils;
using Auxiliary.Attribute;

namespace Config.Script
{
    [Serializable]
    public class AppPosInitCfg
    {
        [FieldLabel("界面名称")]
        public string Name;
        [FieldLabel("锚点数量")]
        public int AnchorNumber;
        /// <summary>
        /// AppIds holds ids tied by ConfigAssociate to the AppCfgs table rather than inline app
        /// data.
        /// </summary>
        [ListElement("初始化APP")]
        [ConfigAssociate(typeof(AppCfgs))]
        public int[] AppIds;
    }

    [ConfigLabel("主界面配置")]
    public class HomePageCfg : ScriptCfgBase
    {
        [FieldLabel("非固定界面容量")]
        public int UndockedPageNum;
        [FieldLabel("长按判断时间")]
        public float LongPressTime;
        [FieldLabel("拖拽页面间隔时间")]
        public float DragSwitchTime;
        [FieldLabel("拖拽添加后的延迟")]
        public float DragNewPageDelay;
        [FieldLabel("最大页面数")]
        public int MaxPageNumber;
        [FieldLabel("窗口存活事件")]
        public int WindowLiveTime;
        [ListElement("页面初始化信息", "{0}", "Name")]
        public AppPosInitCfg[] AppPosInit;
        [FieldLabel("状态栏背景颜色")]
        public Color FixedLayerColor;
        [FieldLabel("引导特效")]
        [FieldAssociate(typeof(GameObject))]
        public string GuideEffect;
    }
}
