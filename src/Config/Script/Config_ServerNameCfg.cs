/*
 * Maps server ids to names: Initialize moves the serialized entries into a dictionary and drops
 * the table, and GetServerName reads from it.
 */
using System;
using System.Collections.Generic;
using Config.Untils;
using Auxiliary.Attribute;

namespace Config.Script
{
    [Serializable]
    public class ServerIdMap
    {
        [FieldLabel("服务器Id")]
        public int ServerId;
        [FieldLabel("服务器名")]
        public string Name;
    }

    [ConfigLabel("服务器名")]
    [ListElement("服务器", "{0}-{1}", "ServerId, Name")]
    public class ServerNameCfgs : ScriptIdCfg<ServerIdMap>
    {
        private Dictionary<int, string> _dict;

        public override void Initialize()
        {
            base.Initialize();
            // Must run once, because _table is null afterwards; duplicate ServerIds keep the last
            // name.
            _dict = new Dictionary<int, string>();
            for (int i = 0; i < _table.Length; i++)
            {
                ServerIdMap map = _table[i];
                _dict[map.ServerId] = map.Name;
            }
            _table = null;
        }

        public string GetServerName(int serverId)
        {
            string name;
            if (_dict.TryGetValue(serverId, out name))
            {
                return name;
            }
            // Unknown ids give an empty string rather than an exception.
            return string.Empty;
        }
    }
}
