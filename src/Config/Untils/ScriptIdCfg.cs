/*
 * Config asset holding a serialized table that is looked up by a 1-based Id.
 */
using Auxiliary.Attribute;
using UnityEngine;
using Newtonsoft.Json;
using UnityEngine.UI;

namespace Config.Untils {
    public class ScriptIdCfg<T> : ScriptCfgBase {
        [SerializeField, JsonProperty]
        protected T[] _table;

        public int Length => _table.Length;

        public virtual T this[int index] {
            get {
                // Index 1 maps to _table[0]. Anything outside 1..Length returns default(T) instead
                // of throwing.
                if (index < 1 || index > _table.Length) {
                    return default(T);
                }
                return _table[index - 1];
            }
        }
    }
}
