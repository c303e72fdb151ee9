/*
 * Frame animation settings: a play type, the per-frame interval and a sprite list kept out of the
 * inspector by HideInInspector.
 */
using Config.Untils;
using UnityEngine;
using Auxiliary.Attribute;

namespace Config.Script
{
    [ConfigLabel("帧动画")]
    public class FrameAnimationCfg : ScriptCfgBase
    {
        [FieldLabel("播放类型")]
        public AnimationType Type;
        [FieldLabel("每帧间隔")]
        public float Duration;
        [HideInInspector]
        public Sprite[] Sprites;

    }
}
