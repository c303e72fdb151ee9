// Stand-in for the Unity engine (UnityEngine): Object, GameObject, Component and the behaviours,
// holding only the members the game client calls. Their lifecycle is driven by PlayerLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public enum HideFlags { None = 0, DontSave = 52, HideAndDontSave = 61 }

    public class Object {
        string objectName = "";
        public virtual string name { get => objectName; set => objectName = value; }
        public HideFlags hideFlags { get; set; }
        internal bool destroyed;

        public override string ToString() => name;

        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) {
            bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();

        // The object goes at the end of the frame (or after t seconds), as in Unity.
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) {
            if (obj) PlayerLoop.DestroyLater(obj, t);
        }
        /// <summary>
        /// Unity warns and keeps nothing when the target is not on a root object; this stub instead
        /// marks the root of the target's hierarchy.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) {
            var go = target is Component c ? c.gameObject : target as GameObject;
            if (go != null) go.transform.root.gameObject.dontDestroy = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T) Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T) Clone(original, parent);
        /// <summary>
        /// worldPositionStays is ignored, so the copy always keeps its local position under the
        /// parent, whereas Unity keeps the world position when the argument is true.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T) Clone(original, parent);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
            var copy = (T) Clone(original, null);
            var t = copy is Component c ? c.transform : (copy as GameObject)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return copy;
        }

        // A GameObject or Component is copied with its whole tree; references inside the tree
        // point to the copies.
        static Object Clone(Object original, Transform parent) {
            if (original is GameObject go) return go.CloneTree(parent);
            if (original is Component c) {
                var index = c.gameObject.components.IndexOf(c);
                return c.gameObject.CloneTree(parent).components[index];
            }
            // Other objects come back as a memberwise copy that keeps the original's name, whereas
            // Unity's Instantiate appends "(Clone)" to the name.
            return (Object) original.MemberwiseClone();
        }
    }

    public class GameObject : Object {
        internal List<Component> components = new List<Component>();
        internal bool dontDestroy;
        // A prefab or other asset: it is no part of a scene and its behaviours do not run.
        internal bool isAsset;
        bool active = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) {
            this.name = name;
            isAsset = PlayerLoop.buildingAsset;
            // Every GameObject here gets a RectTransform, whereas Unity gives a new GameObject a
            // plain Transform.
            var t = new RectTransform {gameObject = this};
            components.Add(t);
            if (!isAsset) SceneManagement.SceneManager.Register(this);
        }

        public Transform transform => (Transform) components[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Any string is accepted, whereas Unity throws when the tag is not defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public void SetActive(bool value) {
            if (active == value) return;
            var was = activeInHierarchy;
            active = value;
            if (!isAsset && was != activeInHierarchy) PlayerLoop.ActivationChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component => (T) AddComponent(typeof(T));
        public Component AddComponent(Type type) {
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            var c = (Component) Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            c.OnAdded();
            if (!isAsset && activeInHierarchy) PlayerLoop.Activate(c);
            return c;
        }

        public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => transform.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => transform.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => transform.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => transform.GetComponentInParent<T>();

        public void SendMessage(string methodName) => SendMessage(methodName, null);
        /// <summary>
        /// Unlike Unity, this stub sends to inactive objects and to destroyed behaviours, and when
        /// no method matches it does nothing, whereas Unity's default options log a
        /// missing-receiver error.
        /// </summary>
        public void SendMessage(string methodName, object value) {
            foreach (var c in components.OfType<MonoBehaviour>().ToArray()) {
                var m = c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (m != null) PlayerLoop.Call(c, m, m.GetParameters().Length == 0 ? null : new[] {value});
            }
        }

        // The first active object of that name in the scene, or at the end of that path.
        public static GameObject Find(string name) => SceneManagement.SceneManager.Find(name);

        internal IEnumerable<GameObject> Tree() {
            yield return this;
            foreach (var child in transform.Children.ToArray())
            foreach (var go in child.gameObject.Tree())
                yield return go;
        }

        // The copy is made as an asset, so nothing in it runs before its references are
        // remapped; then it joins the scene under the parent.
        internal GameObject CloneTree(Transform parent) {
            var asset = PlayerLoop.buildingAsset;
            var map = new Dictionary<object, object>();
            PlayerLoop.buildingAsset = true;
            GameObject copy;
            try {
                copy = CloneObjects(map);
            }
            finally {
                PlayerLoop.buildingAsset = asset;
            }
            foreach (var c in map.Values.OfType<Component>()) RemapFields(c, map);
            copy.transform.SetParent(parent, false);
            if (asset) return copy;
            foreach (var go in copy.Tree()) go.isAsset = false;
            PlayerLoop.Adopt(copy);
            return copy;
        }

        GameObject CloneObjects(Dictionary<object, object> map) {
            var copy = (GameObject) MemberwiseClone();
            if (map.Count == 0) copy.name = name + "(Clone)";
            copy.components = new List<Component>();
            copy.dontDestroy = false;
            copy.isAsset = true;
            map[this] = copy;
            foreach (var c in components.Where(c => !c.destroyed)) {
                var cc = c.CloneFor(copy);
                copy.components.Add(cc);
                map[c] = cc;
            }
            var t = copy.transform;
            t.ResetHierarchy();
            foreach (var child in transform.Children) child.gameObject.CloneObjects(map).transform.SetParent(t, false);
            return copy;
        }

        // References inside the copied tree point to the copies, as Unity's Instantiate does;
        // arrays, lists and plain serializable objects are copied, and events keep only the
        // listeners a prefab holds.
        static void RemapFields(object obj, Dictionary<object, object> map) {
            if (obj is Transform) return;
            foreach (var f in Serialization.CopiedFields(obj.GetType())) {
                var value = f.GetValue(obj);
                if (value != null) f.SetValue(obj, Remap(value, f.FieldType, map, 0));
            }
        }

        static object Remap(object value, Type type, Dictionary<object, object> map, int depth) {
            if (map.TryGetValue(value, out var mapped)) return mapped;
            if (value is Events.UnityEventBase e) return e.Copy(o => map.TryGetValue(o, out var m) ? m : o);
            if (value is Object || depth > 8 || value is string || type.IsPrimitive) return value;
            if (value is Array arr) {
                var copy = (Array) arr.Clone();
                for (int i = 0; i < copy.Length; i++)
                    if (copy.GetValue(i) is object v) copy.SetValue(Remap(v, v.GetType(), map, depth + 1), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>)) {
                var copy = (IList) Activator.CreateInstance(value.GetType());
                foreach (var v in list) copy.Add(v == null ? null : Remap(v, v.GetType(), map, depth + 1));
                return copy;
            }
            if (Serialization.IsPlainSerializable(value.GetType()) && !value.GetType().IsValueType) {
                // The engine's own classes (an AnimationCurve) keep all their state.
                var copy = Activator.CreateInstance(value.GetType(), true);
                foreach (var f in Serialization.CopiedFields(value.GetType())) {
                    var v = f.GetValue(value);
                    f.SetValue(copy, v == null ? null : Remap(v, f.FieldType, map, depth + 1));
                }
                return copy;
            }
            return value;
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public override string name {
            get => gameObject?.name ?? base.name;
            set { if (gameObject != null) gameObject.name = value; else base.name = value; }
        }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        // A new instance (field initialisers run) with what Unity would copy.
        internal Component CloneFor(GameObject owner) {
            var copy = (Component) Activator.CreateInstance(GetType(), true);
            foreach (var f in Serialization.CopiedFields(GetType())) f.SetValue(copy, f.GetValue(this));
            copy.hideFlags = hideFlags;
            copy.gameObject = owner;
            return copy;
        }

        internal virtual void OnAdded() { }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) {
            var result = new List<T>();
            Collect(transform, includeInactive, result);
            return result.ToArray();
        }
        static void Collect<T>(Transform t, bool includeInactive, List<T> result) {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            result.AddRange(t.gameObject.GetComponents<T>());
            foreach (var child in t.Children) Collect(child, includeInactive, result);
        }
        /// <summary>
        /// Components on inactive objects are returned here too, whereas Unity's
        /// GetComponentInParent without includeInactive skips inactive GameObjects.
        /// </summary>
        public T GetComponentInParent<T>() {
            for (var t = transform; t != null; t = t.parent) {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
        public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);
        public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
    }

    public class Behaviour : Component {
        bool isEnabled = true;
        public bool enabled {
            get => isEnabled;
            set {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb) PlayerLoop.EnabledChanged(mb);
            }
        }
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour {
        internal bool awoken, started, onEnabled;
        internal List<Coroutine> coroutines = new List<Coroutine>();

        public static void print(object message) => Debug.Log(message);
        public Coroutine StartCoroutine(IEnumerator routine) => PlayerLoop.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) {
            if (routine == null) return;
            routine.done = true;
            coroutines.Remove(routine);
        }
        public void StopAllCoroutines() {
            foreach (var c in coroutines) c.done = true;
            coroutines.Clear();
        }
    }

    public class ScriptableObject : Object { }
}
