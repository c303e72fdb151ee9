// Stand-in for the Unity engine (UnityEngine): Object, GameObject, Component, Transform and the
// behaviours, holding only the members the game client calls. The Unity player is not here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public enum HideFlags { None = 0, DontSave = 52, HideAndDontSave = 61 }

    public class Object {
        public string name { get; set; } = "";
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

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) {
            if (!obj) return;
            if (obj is GameObject go) go.DestroyNow();
            else if (obj is Component c) c.gameObject.RemoveComponent(c);
            else obj.destroyed = true;
        }
        public static void DontDestroyOnLoad(Object target) {
            var go = target is Component c ? c.gameObject : target as GameObject;
            if (go != null) go.transform.root.gameObject.dontDestroy = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T) Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T) Clone(original, parent);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T) Clone(original, parent);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
            var copy = (T) Clone(original, null);
            var t = copy is Component c ? c.transform : (copy as GameObject)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return copy;
        }
        public static Object Instantiate(Object original) => Clone(original, null);

        static Object Clone(Object original, Transform parent) {
            if (original is GameObject go) return go.CloneTree(parent);
            if (original is Component c) {
                var copyGo = c.gameObject.CloneTree(parent);
                return copyGo.GetComponents<Component>().ElementAt(c.gameObject.IndexOf(c));
            }
            return (Object) original.MemberwiseClone();
        }
    }

    public class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool dontDestroy;
        bool active = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) {
            this.name = name;
            AddComponentOfType(typeof(Transform));
            SceneManagement.SceneManager.Register(this);
        }
        public GameObject(string name, params Type[] components) : this(name) {
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform => (Transform) components[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component => (T) AddComponent(typeof(T));
        public Component AddComponent(Type type) {
            if (type == typeof(RectTransform) || type == typeof(Transform)) return transform;
            return AddComponentOfType(type);
        }

        Component AddComponentOfType(Type type) {
            var c = (Component) Activator.CreateInstance(type, true);
            c.name = name;
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        // The transform becomes a RectTransform when a UI component asks for one.
        internal void UseRectTransform() {
            if (components[0] is RectTransform) return;
            var rt = new RectTransform { name = name, gameObject = this };
            rt.CopyFrom(transform);
            components[0] = rt;
        }

        internal void RemoveComponent(Component c) {
            components.Remove(c);
            c.destroyed = true;
        }
        internal int IndexOf(Component c) => components.IndexOf(c);

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => transform.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => transform.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => transform.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => transform.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => transform.GetComponentInParent<T>();

        public void SendMessage(string methodName) => SendMessage(methodName, null);
        public void SendMessage(string methodName, object value) {
            foreach (var c in components.OfType<MonoBehaviour>().ToArray()) {
                var m = c.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Instance |
                    System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                if (m == null) continue;
                m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] {value});
            }
        }

        public static GameObject Find(string name) => SceneManagement.SceneManager.Find(name);

        internal void DestroyNow() {
            foreach (var child in transform.Children.ToArray()) child.gameObject.DestroyNow();
            transform.SetParent(null);
            foreach (var c in components) c.destroyed = true;
            destroyed = true;
            SceneManagement.SceneManager.Unregister(this);
        }

        internal GameObject CloneTree(Transform parent) {
            var map = new Dictionary<object, object>();
            var copy = CloneObjects(map);
            foreach (var pair in map) RemapFields(pair.Value, map);
            copy.transform.SetParent(parent, false);
            return copy;
        }

        GameObject CloneObjects(Dictionary<object, object> map) {
            var copy = (GameObject) MemberwiseClone();
            typeof(GameObject).GetField(nameof(components), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .SetValue(copy, new List<Component>());
            copy.dontDestroy = false;
            map[this] = copy;
            foreach (var c in components) {
                var cc = (Component) c.MemberwiseCloneInternal();
                cc.gameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            var t = copy.transform;
            t.ResetHierarchy();
            foreach (var child in transform.Children) child.gameObject.CloneObjects(map).transform.SetParent(t, false);
            SceneManagement.SceneManager.Register(copy);
            return copy;
        }

        // References inside the copied tree point to the copies, as Unity's Instantiate does.
        static void RemapFields(object obj, Dictionary<object, object> map) {
            if (obj is Transform) return;
            for (var type = obj.GetType(); type != null && type != typeof(Object); type = type.BaseType) {
                foreach (var f in type.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public |
                                                 System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly)) {
                    var value = f.GetValue(obj);
                    if (value == null) continue;
                    if (map.TryGetValue(value, out var mapped)) f.SetValue(obj, mapped);
                    else if (value is Array arr && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType())) {
                        var copy = (Array) arr.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is object e && map.TryGetValue(e, out var m)) copy.SetValue(m, i);
                        f.SetValue(obj, copy);
                    }
                }
            }
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        internal object MemberwiseCloneInternal() => MemberwiseClone();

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
            result.AddRange(t.gameObject.components.OfType<T>());
            foreach (var child in t.Children) Collect(child, includeInactive, result);
        }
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
        public bool enabled { get; set; } = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour {
        public static void print(object message) => Debug.Log(message);
        public Coroutine StartCoroutine(IEnumerator routine) => new Coroutine();
        public void StopCoroutine(Coroutine routine) { }
        public void StopAllCoroutines() { }
    }

    public class ScriptableObject : Object {
        public static T CreateInstance<T>() where T : ScriptableObject => (T) CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject) Activator.CreateInstance(type, true);
    }
}
