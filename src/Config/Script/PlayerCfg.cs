/*
 * Player stamina settings: the recovery interval in seconds, points per recovery, a hard maximum,
 * and a lower cap where automatic recovery stops, per the tooltip.
 */
using UnityEngine;
using Config.Untils;
using Auxiliary.Attribute;

namespace Config.Script
{
    [ConfigLabel("应用")]
    public class PlayerCfg : ScriptCfgBase
    {
        [FieldLabel("体力恢复间隔(秒)")]
        public int StaminaRecoveryInterval;
        [FieldLabel("体力恢复点数")]
        public int StaminaRecoveryValue;
        [FieldLabel("体力上限")]
        public int StaminaMax;
        [FieldLabel("体力可恢复最大值")]
        [Tooltip("体力恢复到这个值后不会自动恢复")]
        public int StaminRecoverMax;
    }
}
