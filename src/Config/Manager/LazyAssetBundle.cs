/*
 * Loads an asset bundle from a resolved path the first time an asset is requested, and shares one
 * loaded bundle among all instances that use the same path. A static table keyed by path holds
 * each bundle with a reference count. The Bundle getter raises the count for each instance that
 * attaches. Dispose lowers it and unloads the bundle, along with every asset loaded from it, once
 * the count reaches zero.
 */
using System;
using System.Collections.Generic;
using Config.Json;
using UnityEngine;

namespace Config.Manager {
    public class LazyAssetBundle : IDisposable {
        private readonly string _path;
        private AssetBundle _bundle;

        /// <summary>
        /// Static and keyed by path, so two instances built for the same name share one bundle and
        /// one count.
        /// </summary>
        private static readonly Dictionary<string, AssetBundleInfo> _assets = new Dictionary<string, AssetBundleInfo>();

        public LazyAssetBundle(string name) {
            _path = Helper.GetAsset(name);
        }

        public LazyAssetBundle(string modName, string name) {
            _path = Helper.GetAssetBundle(modName, name);
        }
            
        private AssetBundle Bundle {
            get {
                if (_bundle != null) {
                    return _bundle;
                }
                // An already loaded bundle is reused and counted, because loading the same file a
                // second time would produce a duplicate bundle.
                if (_assets.TryGetValue(_path, out var info)) {
                    _bundle = info.Bundle;
                    ++info.RefCount;
                }
                else {
                    _bundle = AssetBundle.LoadFromFile(_path);
                    _assets[_path] = new AssetBundleInfo {
                        Bundle = _bundle,
                        RefCount = 1
                    };
                }
                return _bundle;
            }
        }
            
        public T LoadAsset<T>(string assetName) where T : UnityEngine.Object {
            return Bundle.LoadAsset<T>(assetName);
        }

        public void Dispose() {
            // An instance that never loaded its bundle holds no count, so it must not decrement
            // the shared one.
            if (_bundle == null) {
                return;
            }
            if (_assets.TryGetValue(_path, out var bundle)) {
                --bundle.RefCount;
                if (bundle.RefCount == 0) {
                    // Passing true also unloads objects already loaded from the bundle, so it only
                    // runs when no instance still refers to it.
                    bundle.Bundle.Unload(true);
                    _assets.Remove(_path);
                }
            }
            _bundle = null;
        }

        private class AssetBundleInfo {
            public AssetBundle Bundle;
            public int RefCount;
        }
    }
}
