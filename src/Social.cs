/*
 * Configuration data for the world-circle bubbles. It holds bubble names with their types,
 * spawn-point Y values, an X range, caps on barrages and cached bubbles, and a refresh interval in
 * seconds.
 */
using System;
using Auxiliary.Attribute;
using Config.Untils;
using Logics;

[Serializable]
public class SocialConfig
{
    [FieldLabel("气泡名")]
    public string BubbleName;
    [FieldLabel("类型")]
    public BubbleType Type;
}

/// <summary>
/// 撩聊世界圈配置
/// </summary>
[ConfigLabel("撩聊世界圈配置")]
public class SocialCfg : ScriptCfgBase
{
    [ListElement("气泡", "{0}", "BubbleName")]
    public SocialConfig[] SocialBubble;
    /// <summary>
    /// PointY lists candidate spawn heights. The horizontal spawn range is given separately by
    /// PointXMin and PointXMax.
    /// </summary>
    [ListElement("气泡诞生点Y值", "", "")]
    public float[] PointY;
    [FieldLabel("气泡诞生点X最小值")]
    public float PointXMin;
    [FieldLabel("气泡诞生点X最大值")]
    public float PointXMax;
    [FieldLabel("世界圈弹幕最大数量")]
    public int BarrageCountMax;
    [FieldLabel("气泡缓存最大数量")]
    public int CacheCountMax;
    [FieldLabel("刷新间隔/秒")]
    public float RefreshInterval;
}
