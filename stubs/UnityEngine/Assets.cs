// Stand-in for the Unity engine (UnityEngine): assets (Sprite, Texture, AudioClip, Material,
// Shader, Font, AssetBundle) and the device and render components (AudioSource, Microphone,
// WebCamTexture, Camera, Renderer, Animator, colliders), holding only the members the game
// client calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine {
    public class Texture : Object {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture {
        internal Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    // The camera sees the picture in the image file named by ImageFile (the Player's --camera
    // setting), read again at each Play; without one it sees black at the requested size.
    public class WebCamTexture : Texture {
        public static string ImageFile;
        Color[] pixels = new Color[0];
        public bool isPlaying { get; private set; }
        public WebCamTexture(int requestedWidth, int requestedHeight, int requestedFPS) { width = requestedWidth; height = requestedHeight; }
        public void Play() {
            isPlaying = true;
            if (!File.Exists(ImageFile)) return;
            var image = StbImageSharp.ImageResult.FromMemory(File.ReadAllBytes(ImageFile), StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            width = image.Width;
            height = image.Height;
            pixels = new Color[width * height];
            // Unity's rows run from the bottom of the picture up.
            for (int i = 0; i < pixels.Length; i++) {
                var p = ((height - 1 - i / width) * width + i % width) * 4;
                pixels[i] = new Color(image.Data[p] / 255f, image.Data[p + 1] / 255f, image.Data[p + 2] / 255f, image.Data[p + 3] / 255f);
            }
        }
        public void Stop() => isPlaying = false;
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight) {
            if (!PlayerLoop.OnMainThread) throw new InvalidOperationException("GetPixels can only be called from the main thread.");
            var block = new Color[blockWidth * blockHeight];
            for (int row = 0; row < blockHeight; row++)
            for (int col = 0, i = (y + row) * width + x; col < blockWidth; col++, i++)
                if (x + col < width && i < pixels.Length) block[row * blockWidth + col] = pixels[i];
            return block;
        }
    }

    public class Sprite : Object {
        public Texture2D texture { get; internal set; }
        public Vector4 border { get; internal set; }
        public Rect rect { get; internal set; }
    }

    public class AudioClip : Object {
        public float length { get; internal set; }
        public int samples { get; internal set; }
        public int channels { get; internal set; } = 1;
        public int frequency { get; internal set; }
        float[] data = new float[0];

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip {
                name = name, samples = lengthSamples, channels = channels, frequency = frequency,
                length = frequency > 0 ? (float) lengthSamples / frequency : 0f, data = new float[lengthSamples * channels]
            };
        public bool GetData(float[] buffer, int offsetSamples) {
            Array.Copy(data, offsetSamples, buffer, 0, Math.Min(buffer.Length, Math.Max(0, data.Length - offsetSamples)));
            return true;
        }
        public bool SetData(float[] buffer, int offsetSamples) {
            Array.Copy(buffer, 0, data, offsetSamples, Math.Min(buffer.Length, Math.Max(0, data.Length - offsetSamples)));
            return true;
        }
    }

    public class Shader : Object {
        public static Shader Find(string name) => new Shader {name = name};
    }

    public class Material : Object {
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        internal Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; }
        public void SetFloat(string propertyName, float value) => values[propertyName] = value;
        public float GetFloat(string propertyName) => values.TryGetValue(propertyName, out var v) ? (float) v : 0f;
        public void SetColor(string propertyName, Color value) => values[propertyName] = value;
        public Color GetColor(string propertyName) => values.TryGetValue(propertyName, out var v) ? (Color) v : default;
    }

    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

    public struct CharacterInfo {
        public int advance;
        public int glyphHeight;
    }

    // Every glyph is taken as a square of the font size.
    public class Font : Object {
        public int lineHeight { get; set; } = 2;
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size) => GetCharacterInfo(ch, out info, size, FontStyle.Normal);
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style) {
            info = new CharacterInfo {advance = size, glyphHeight = size};
            return true;
        }
        public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
    }

    public class GUIStyle {
        public int fontSize { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public class GUIStyleState {
        public Color textColor { get; set; }
    }

    public static class GUI {
        public static void Label(Rect position, string text, GUIStyle style) { }
    }

    // Plays a clip for its length in game time; Play after Pause goes on where it stopped.
    public class AudioSource : Behaviour {
        float startedAt, pausedAt = -1;
        bool playing;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying => playing && clip != null && (loop || Time.time - startedAt < clip.length);
        public void Play() {
            startedAt = pausedAt >= 0 ? Time.time - pausedAt : Time.time;
            pausedAt = -1;
            playing = clip != null;
        }
        public void Stop() {
            playing = false;
            pausedAt = -1;
        }
        public void Pause() {
            if (isPlaying) pausedAt = Time.time - startedAt;
            playing = false;
        }
    }

    // The one device records silence from Start: its position is the samples of the time held
    // (wrapping when looping, else up to the clip's end); End stops it.
    public static class Microphone {
        static AudioClip recording;
        static float startedAt;
        static bool looping;
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency) {
            startedAt = Time.realtimeSinceStartup;
            looping = loop;
            return recording = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
        }
        public static void End(string deviceName) => recording = null;
        public static int GetPosition(string deviceName) {
            if (recording == null) return 0;
            var position = (int) ((Time.realtimeSinceStartup - startedAt) * recording.frequency);
            return looping ? position % recording.samples : Math.Min(position, recording.samples);
        }
    }

    public class RenderTexture : Texture { }

    public class Camera : Behaviour {
        // As in Unity: the first enabled camera of an active object tagged "MainCamera".
        public static Camera main => SceneManagement.SceneManager.Roots().SelectMany(r => r.Tree())
            .Where(g => g.activeInHierarchy && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
        public float fieldOfView { get; set; } = 60f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float aspect { get; set; } = (float) Screen.width / Screen.height;
        public RenderTexture targetTexture { get; set; }
        public Shader replacementShader { get; private set; }

        public void SetReplacementShader(Shader shader, string replacementTag) => replacementShader = shader;

        // Viewport: (0,0) bottom left to (1,1) top right; z is the distance in front of the camera.
        public Vector3 WorldToViewportPoint(Vector3 position) {
            var p = transform.worldToLocalMatrix.MultiplyPoint(position);
            float halfH = orthographic ? orthographicSize : p.z * Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            if (Math.Abs(halfH) < 1e-6f) halfH = 1e-6f;
            return new Vector3(0.5f + p.x / (halfH * aspect) / 2, 0.5f + p.y / halfH / 2, p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position) {
            var v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
    }

    public class Renderer : Component {
        public Material material { get; set; }
        public Material sharedMaterial { get => material; set => material = value; }
        public bool enabled { get; set; } = true;
    }

    public class Projector : Behaviour {
        public Material material { get; set; }
        public float aspectRatio { get; set; }
        public float orthographicSize { get; set; }
        public float nearClipPlane { get; set; }
        public float farClipPlane { get; set; }
    }

    public struct AnimatorStateInfo {
        public float length { get; internal set; }
    }

    public class Animator : Behaviour {
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo {length = 1f};
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed { get; set; } = 1f;
        public void SetTrigger(string name) { parameters[name] = true; Enter(name); }
        public void SetBool(string name, bool value) { parameters[name] = value; if (value) Enter(name); }
        public void SetInteger(string name, int value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void Play(string stateName) { }

        // The animation events of the controller's clips: the trigger (or bool set true) that
        // starts a state -> "SECONDS:Method", the message its clip sends to the object's behaviours
        // that long after; "" is the entry state, played each time the object becomes active.
        // A clip stops when its object goes inactive, and its event with it.
        public Dictionary<string, string> events = new Dictionary<string, string>();

        internal void Enter(string state) {
            if (events == null || !events.TryGetValue(state, out var e)) return;
            var parts = e.Split(':');
            PlayerLoop.AnimationEvent(this, float.Parse(parts[0], System.Globalization.CultureInfo.InvariantCulture), parts[1]);
        }
    }

    public class Collider : Component {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }
    public class CapsuleCollider : Collider {
        public Vector3 center { get; set; }
        public float radius { get; set; }
        public float height { get; set; }
    }

    // The physics step's triggers, run before Update as in Unity: two capsules of active objects
    // that overlap, one of them a trigger, send OnTriggerEnter(the other) to the behaviours of
    // both once as they meet. A capsule runs along its local y axis (a sphere when its height is
    // at most twice the radius); scale is left out and no Rigidbody is asked for.
    internal static class Triggers {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Step() {
            var colliders = SceneManagement.SceneManager.Roots().SelectMany(r => r.Tree()).Where(g => g.activeInHierarchy)
                .SelectMany(g => g.GetComponents<CapsuleCollider>()).Where(c => c.enabled).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (var i = 0; i < colliders.Length; i++)
            for (var j = i + 1; j < colliders.Length; j++)
                if ((colliders[i].isTrigger || colliders[j].isTrigger) && Overlap(colliders[i], colliders[j])) now.Add((colliders[i], colliders[j]));
            var entered = now.Where(p => !touching.Contains(p)).ToArray();
            touching = now;
            foreach (var (a, b) in entered) {
                Enter(a, b);
                Enter(b, a);
            }
        }

        static void Enter(Collider self, Collider other) {
            if (!self.gameObject.activeInHierarchy) return;
            foreach (var mb in self.gameObject.GetComponents<MonoBehaviour>()) PlayerLoop.Send(mb, "OnTriggerEnter", other);
        }

        static bool Overlap(CapsuleCollider a, CapsuleCollider b) {
            Segment(a, out var a0, out var a1);
            Segment(b, out var b0, out var b1);
            return Distance(a0, a1, b0, b1) <= a.radius + b.radius;
        }

        static void Segment(CapsuleCollider c, out Vector3 p0, out Vector3 p1) {
            var half = Vector3.up * Math.Max(0f, c.height / 2 - c.radius);
            var m = c.transform.localToWorldMatrix;
            p0 = m.MultiplyPoint(c.center + half);
            p1 = m.MultiplyPoint(c.center - half);
        }

        // The closest distance of two segments.
        static float Distance(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2) {
            Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
            float a = Vector3.Dot(d1, d1), e = Vector3.Dot(d2, d2), f = Vector3.Dot(d2, r), s = 0f, t = 0f;
            if (a > 1e-6f && e <= 1e-6f) s = Mathf.Clamp01(-Vector3.Dot(d1, r) / a);
            else if (a <= 1e-6f && e > 1e-6f) t = Mathf.Clamp01(f / e);
            else if (a > 1e-6f) {
                float b = Vector3.Dot(d1, d2), c = Vector3.Dot(d1, r), denom = a * e - b * b;
                s = denom > 1e-6f ? Mathf.Clamp01((b * f - c * e) / denom) : 0f;
                t = (b * s + f) / e;
                if (t < 0f) { t = 0f; s = Mathf.Clamp01(-c / a); }
                else if (t > 1f) { t = 1f; s = Mathf.Clamp01((b - c) / a); }
            }
            return (p1 + d1 * s - (p2 + d2 * t)).magnitude;
        }
    }
    public class Collider2D : Behaviour { }
    public class BoxCollider2D : Collider2D {
        public Vector2 size { get; set; }
    }

    // A bundle file is JSON: asset name -> that asset's serialized fields, and "$scenes": scene
    // path -> scene. What it does not list is a blank placeholder of that name; a GameObject not
    // listed is a prefab carrying the MonoBehaviour of its name, if there is one.
    public class AssetBundle : Object {
        JObject json;
        readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();
        readonly List<string> scenes = new List<string>();

        public static AssetBundle LoadFromFile(string path) {
            if (!File.Exists(path)) return null;
            var bundle = new AssetBundle {name = Path.GetFileName(path), json = JObject.Parse(File.ReadAllText(path))};
            if (bundle.json["$scenes"] is JObject scenes)
                foreach (var scene in scenes.Properties()) {
                    bundle.scenes.Add(scene.Name);
                    SceneManagement.SceneManager.AddScene(scene.Name, (JObject) scene.Value, bundle);
                }
            return bundle;
        }

        public T LoadAsset<T>(string name) where T : Object => (T) LoadAsset(name, typeof(T));

        internal Object LoadAsset(string name, Type type) {
            if (destroyed || name == null) return null;
            if (loaded.TryGetValue((name.ToLowerInvariant(), type), out var asset)) return asset;
            var entry = json.GetValue(name, StringComparison.OrdinalIgnoreCase) as JObject;
            var context = new Serialization.Context {Bundle = this};
            var building = PlayerLoop.buildingAsset;
            PlayerLoop.buildingAsset = true;
            try {
                if (type == typeof(GameObject)) {
                    var go = Serialization.Build(name, entry, context);
                    if (entry == null && Serialization.FindType(name) is Type t && typeof(MonoBehaviour).IsAssignableFrom(t)) go.AddComponent(t);
                    Serialization.Fill(go);
                    asset = go;
                }
                else {
                    if (entry == null && typeof(ScriptableObject).IsAssignableFrom(type)) return null;
                    asset = (Object) Activator.CreateInstance(type, true);
                    if (entry != null) Serialization.Populate(asset, entry, context);
                    Serialization.FillFields(asset, null, new HashSet<object>(), 0);
                    asset.name = name;
                }
            }
            finally {
                PlayerLoop.buildingAsset = building;
            }
            return loaded[(name.ToLowerInvariant(), type)] = asset;
        }

        public string[] GetAllScenePaths() => scenes.ToArray();

        // With true, the assets taken from the bundle go too.
        public void Unload(bool unloadAllLoadedObjects) {
            destroyed = true;
            foreach (var scene in scenes) SceneManagement.SceneManager.RemoveScene(scene, this);
            if (unloadAllLoadedObjects)
                foreach (var asset in loaded.Values) asset.destroyed = true;
        }
    }
}
