/*
 * Defines the character config entry and a contract resolver that serializes only members whose
 * names start with an uppercase letter. PluginCharacterCfg uses that resolver to turn its
 * Characters array into JSON, paired with the key "CharacterCfgs".
 */
using System;
using System.Linq;
using Auxiliary.Attribute;
using Config.Untils;
using Logics;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;

namespace Config.ToJsonScript {
    [Serializable]
    public class CharacterCfg {
        [AutoIncLabel("", 1)]
        public int Id;

        [FieldLabel("性格名")]
        public string Name;

        [FieldLabel("描述"), TextArea]
        public string Describe;
    }
    
    public class ConfigToJsonContractResolver : DefaultContractResolver {
        protected override System.Collections.Generic.IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization) {
            // Json.NET would otherwise also emit the lowercase UnityEngine.Object properties such
            // as name and hideFlags. Because of this filter, those are dropped while Characters is
            // kept.
            return base.CreateProperties(type, memberSerialization).Where(p => {
                return Char.IsUpper(p.PropertyName[0]);
            }).ToList();
        }
    }

    [ConfigLabel("地图性格配置")]
    public class PluginCharacterCfg : ScriptCfgBase, IToJsonable {
        [ListElement("性格", "{0}-{1}", "Id, Name")]
        public CharacterCfg[] Characters;
        
        
        /// <summary>
        /// Returns a pair of a key and compact JSON, so callers can store the text under that key.
        /// </summary>
        public (string, string) ToJson() {
            var json = JsonConvert.SerializeObject(this, Formatting.None, new JsonSerializerSettings {
                ContractResolver = new ConfigToJsonContractResolver()
            });
            return ("CharacterCfgs", json);
        }
    }
}
