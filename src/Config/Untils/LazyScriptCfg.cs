/*
 * Loads a ScriptCfgBase asset on first access from the "cfg" bundle whose name is the lowercased
 * type name. It calls Initialize on the asset before returning it. Dispose clears the cache and
 * releases the bundle reference.
 */
using System;
using Config.Manager;

namespace Config.Untils {
    public class LazyScriptCfg<T> : IDisposable where T : ScriptCfgBase {
        private readonly string _name;
        private LazyAssetBundle _asset;
        private T _cont;
        
        public T Cont {
            get {
                if (_cont != default(T)) {
                    return _cont;
                }
                _asset = new LazyAssetBundle("cfg", _name);
                // The asset shares the bundle's name, so for example type AppCfgs loads asset
                // "appcfgs" from bundle "appcfgs".
                _cont = _asset.LoadAsset<T>(_name);
                _cont.Initialize();
                return _cont;
            }
        }
        
        public LazyScriptCfg() {
            _name = typeof(T).Name.ToLower();
        }

        public void Dispose() {
            // Returns early when nothing was loaded, because _asset is still null then.
            if (_cont == default(T)) {
                return;
            }
            _cont = default(T);
            _asset.Dispose();
        }
    }
}
