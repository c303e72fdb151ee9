/*
 * Tutorial setting naming the NpcCfgs id that gets added to chat.
 */
using Config.Untils;
using UnityEngine;
using Auxiliary.Attribute;

namespace Config.Script
{
    [ConfigLabel("新手引导")]
    public class GuideCfg : ScriptCfgBase
    {
        [FieldLabel("聊天添加的Npc")]
        [ConfigAssociate(typeof(NpcCfgs))]
        public int ChatAddNpcId;
    }
}
