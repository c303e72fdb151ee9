/*
 * ScriptableObject base for config assets, with an Initialize hook that does nothing by default.
 */
using UnityEngine;

namespace Config.Untils {
    public abstract class ScriptCfgBase : ScriptableObject {
        public virtual void Initialize() {
            
        }
    }
}
