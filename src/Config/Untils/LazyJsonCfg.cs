/*
 * Reads a JSON file named after the type from the mod's "json" folder and deserializes it on the
 * first Cont access. Dispose only drops the cached object, so the next access reads the file
 * again.
 */
using System;
using System.IO;
using Config.Json;
using Newtonsoft.Json;
using UnityEngine;

namespace Config.Untils {
    public class LazyJsonCfg<T> : IDisposable where T : class {
        private readonly string _name;
        private T _cont;

        public T Cont {
            get {
                // A null result from deserialization is not cached, so each later access rereads
                // the file.
                if (_cont != default(T)) {
                    return _cont;
                }
                var json = File.ReadAllText(Helper.GetModAsset("json", _name));
                _cont = JsonConvert.DeserializeObject<T>(json);
                return _cont;
            }
        }

        public LazyJsonCfg() {
            // For example, T named MapConfig reads "MapConfig.json".
            _name = $"{typeof(T).Name}.json";
        }

        public void Dispose() {
            _cont = default(T);
        }
    }
}
