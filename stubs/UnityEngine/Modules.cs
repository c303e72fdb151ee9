// Stand-in for Unity's scene management (UnityEngine.SceneManagement), web requests
// (UnityEngine.Networking), audio mixer (UnityEngine.Audio) and assertions
// (UnityEngine.Assertions), holding only the members the game client calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement {
    public struct Scene {
        public string name { get; internal set; }
        public string path { get; internal set; }
    }

    public static class SceneManager {
        static readonly List<GameObject> objects = new List<GameObject>();
        public static event UnityEngine.Events.UnityAction<Scene> sceneUnloaded;

        internal static void Register(GameObject go) => objects.Add(go);
        internal static void Unregister(GameObject go) => objects.Remove(go);
        internal static GameObject Find(string name) => objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        public static AsyncOperation LoadSceneAsync(string sceneName) {
            sceneUnloaded?.Invoke(new Scene());
            return new AsyncOperation();
        }
    }
}

namespace UnityEngine.Networking {
    public class DownloadHandler {
        public byte[] data { get; internal set; }
        public string text => data == null ? null : System.Text.Encoding.UTF8.GetString(data);
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable {
        public string url { get; set; }
        public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();
        public string error { get; internal set; }
        public bool isNetworkError { get; internal set; }
        public bool isHttpError { get; internal set; }
        public bool isDone { get; internal set; }
        public long responseCode { get; internal set; }
        public int timeout { get; set; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest {url = uri};
        public UnityWebRequestAsyncOperation SendWebRequest() => new UnityWebRequestAsyncOperation();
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
