// Stand-in for Unity's scene management (UnityEngine.SceneManagement), web requests
// (UnityEngine.Networking), audio mixer (UnityEngine.Audio) and assertions
// (UnityEngine.Assertions), holding only the members the game client calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement {
    public struct Scene {
        public string name { get; internal set; }
        public string path { get; internal set; }
    }

    // A scene is JSON: {"roots": [object, ...]} (objects as in a bundle). Loading one destroys
    // the old scene's objects but those kept by DontDestroyOnLoad or DontSave flags.
    public static class SceneManager {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly HashSet<GameObject> registered = new HashSet<GameObject>();
        static readonly Dictionary<string, (JObject json, AssetBundle bundle)> scenes = new Dictionary<string, (JObject, AssetBundle)>();
        static (string path, AsyncOperation op)? pending;
        static Scene active;
        public static event UnityAction<Scene> sceneUnloaded;

        internal static void Register(GameObject go) {
            if (registered.Add(go)) objects.Add(go);
        }
        internal static void Unregister(GameObject go) {
            if (registered.Remove(go)) objects.Remove(go);
        }
        internal static IEnumerable<GameObject> Roots() => objects.Where(o => o.transform.parent == null && !o.destroyed).ToArray();

        internal static GameObject Find(string name) {
            if (name.Contains('/')) {
                var parts = name.Split(new[] {'/'}, 2);
                return Roots().Where(r => r.name == parts[0]).Select(r => r.transform.Find(parts[1]))
                    .FirstOrDefault(t => t != null && t.gameObject.activeInHierarchy)?.gameObject;
            }
            return objects.FirstOrDefault(o => o.name == name && !o.destroyed && o.activeInHierarchy);
        }

        internal static void AddScene(string path, JObject json, AssetBundle bundle) => scenes[path] = (json, bundle);
        internal static void RemoveScene(string path, AssetBundle bundle) {
            if (scenes.TryGetValue(path, out var s) && s.bundle == bundle) scenes.Remove(path);
        }

        /// <summary>
        /// Unlike Unity, which logs an error and returns null from LoadSceneAsync for a scene it
        /// cannot load, this stub accepts any name, and a name no bundle has added throws
        /// InvalidOperationException later in Step, once activation is allowed.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName) {
            var op = new AsyncOperation();
            pending = (sceneName, op);
            return op;
        }

        // Once a frame: a pending load is ready at 0.9 and activates when allowed.
        internal static void Step() {
            if (pending == null) return;
            var (path, op) = pending.Value;
            op.progress = 0.9f;
            if (!op.allowSceneActivation) return;
            pending = null;
            if (!scenes.TryGetValue(path, out var scene)) throw new InvalidOperationException("no scene " + path);
            Open(path, scene.json, scene.bundle);
            op.Complete();
        }

        internal static void Open(string path, JObject json, AssetBundle bundle) {
            foreach (var root in Roots())
                if (!root.dontDestroy && (root.hideFlags & HideFlags.DontSave) == 0) PlayerLoop.DestroyNow(root);
            sceneUnloaded?.Invoke(active);
            active = new Scene {name = System.IO.Path.GetFileNameWithoutExtension(path), path = path};
            var roots = new List<GameObject>();
            PlayerLoop.buildingAsset = true;
            try {
                foreach (var def in json["roots"]?.OfType<JObject>() ?? Enumerable.Empty<JObject>()) {
                    var root = Serialization.Build(null, def, new Serialization.Context {Bundle = bundle});
                    Serialization.Fill(root);
                    roots.Add(root);
                }
            }
            finally {
                PlayerLoop.buildingAsset = false;
            }
            foreach (var root in roots) {
                foreach (var go in root.Tree()) go.isAsset = false;
                PlayerLoop.Adopt(root);
            }
        }
    }
}

namespace UnityEngine.Networking {
    public class DownloadHandler {
        public byte[] data { get; internal set; }
        public string text => data == null ? null : System.Text.Encoding.UTF8.GetString(data);
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    // A GET over HttpClient; the operation is done when the answer or the failure is in.
    public class UnityWebRequest : IDisposable {
        static readonly HttpClient client = new HttpClient();
        readonly string url;
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }

        UnityWebRequest(string url) { this.url = url; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);

        public UnityWebRequestAsyncOperation SendWebRequest() {
            var op = new UnityWebRequestAsyncOperation();
            Task.Run(async () => {
                try {
                    var answer = await client.GetAsync(url);
                    isHttpError = !answer.IsSuccessStatusCode;
                    downloadHandler.data = await answer.Content.ReadAsByteArrayAsync();
                }
                catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException) {
                    isNetworkError = true;
                }
                // The operation completes on a thread-pool thread rather than in the frame loop as
                // in Unity, so isDone can turn true in the middle of a frame.
                op.Complete();
            });
            return op;
        }

        /// <summary>
        /// Releases nothing in this stub, whereas Unity's Dispose frees the request's native
        /// resources.
        /// </summary>
        public void Dispose() { }
    }
}

namespace UnityEngine.Audio {
    public class AudioMixerGroup : Object { }
}

namespace UnityEngine.Assertions {
    public static class Assert {
        public static void IsTrue(bool condition) => IsTrue(condition, null);
        public static void IsTrue(bool condition, string message) {
            if (!condition) Debug.LogError("Assertion failed. " + message);
        }
        public static void IsNotNull(object value) => IsTrue(value != null, "Value was Null");
    }
}
