/*
 * Gate connection settings: heartbeat and wait times as floats, plus message strings for a kick
 * caused by logging in elsewhere and for a lost connection.
 */
using UnityEngine;
using Config.Untils;
using Auxiliary.Attribute;

namespace Config.Script
{
    [ConfigLabel("Gate配置")]
    public class GateCfg : ScriptCfgBase
    {
        [FieldLabel("心跳时间")]
        public float HeartTime;
        [FieldLabel("等待时间")]
        public float WaitTime;
        [FieldLabel("异地登录")]
        public string KickByRelogin;
        [FieldLabel("断开连接")]
        public string ConnectLost;
    }
}
