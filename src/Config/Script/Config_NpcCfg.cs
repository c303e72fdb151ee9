/*
 * Npc entries are copied from the serialized table into a dictionary keyed by Id during
 * Initialize, after which lookups go through the dictionary only.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Config.Untils;
using Auxiliary.Attribute;

namespace Config.Script
{
    [ConfigLabel("Npc")]
    [ListElement("Npc", "{0}-{1}", "Id, Name")]
    public class NpcCfgs : ScriptIdCfg<NpcConfig>
    {
        private Dictionary<int, NpcConfig> _dict;

        public override void Initialize()
        {
            base.Initialize();
            // A second call finds _table already cleared and returns, keeping the dictionary built
            // the first time.
            if (_table == null)
            {
                return;
            }
            _dict = new Dictionary<int, NpcConfig>();
            for (int i = 0; i < _table.Length; i++)
            {
                NpcConfig config = _table[i];
                // Duplicate ids overwrite, so the last entry with a given id wins.
                _dict[config.Id] = config;
            }
            _table = null;
        }

        public override NpcConfig this[int index]
        {
            get
            {
                // Throws KeyNotFoundException for an unknown id.
                return _dict[index];
            }
        }
    }

    [Serializable]
    public class NpcConfig
    {
        [FieldLabel("NpcId")]
        public int Id;
        [FieldLabel("名称")]
        public string Name;
        [FieldLabel("NPC类型")]
        public NpcType Type;
        [FieldLabel("头像")]
        [ConfigAssociate(typeof(HeadCfgs))]
        public int Head;
    }
}
