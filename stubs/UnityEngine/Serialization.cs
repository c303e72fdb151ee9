// Stand-in for Unity's serialization (UnityEngine): which fields are serialized, JsonUtility,
// and the building of prefabs, scenes and ScriptableObjects from the JSON of an asset bundle,
// with the filling that the Unity editor's wiring would hold (see DESIGN.md).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine {
    /// <summary>
    /// Builds game objects from an asset bundle's JSON in two passes. BuildTree makes each object
    /// and its components and queues each component's member values in the shared Context. Build
    /// then sets those members once the whole tree stands, so a path may name any object, and
    /// SetMembers moves the Context's holder to each component in turn so that relative paths start
    /// there. Fill walks a finished tree and tries to give each unset serialized field of a
    /// MonoBehaviour a default, a component already there or a new child. Fields come from
    /// SerializedFields, cached per type, and JSON is read through Newtonsoft with a converter that
    /// turns strings into objects of the tree or assets of the bundle.
    /// </summary>
    public static class JsonUtility {
        public static T FromJson<T>(string json) => (T) Serialization.FromJson(JToken.Parse(json), typeof(T), null);
    }

    internal static class Serialization {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly engine = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> serialized = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        // Unity's rule: public fields and [SerializeField] ones, not static, readonly or
        // [NonSerialized], of a type Unity can serialize; base classes first.
        internal static FieldInfo[] SerializedFields(Type type) {
            lock (serialized) {
                if (serialized.TryGetValue(type, out var fields)) return fields;
                var chain = new List<Type>();
                for (var t = type; t != null && t != typeof(object) && t.Assembly != engine; t = t.BaseType) chain.Insert(0, t);
                fields = chain.SelectMany(t => t.GetFields(Declared))
                    .Where(f => !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsLiteral &&
                                (f.IsPublic || f.IsDefined(typeof(SerializeField))) && IsSerializable(f.FieldType))
                    .ToArray();
                return serialized[type] = fields;
            }
        }

        // What a copy carries over: the engine's own components keep all their state, the game's
        // classes their serialized fields.
        internal static IEnumerable<FieldInfo> CopiedFields(Type type) {
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
                if (t.Assembly == engine)
                    foreach (var f in t.GetFields(Declared))
                        if (f.DeclaringType != typeof(GameObject) && !(f.DeclaringType == typeof(Component) || f.DeclaringType == typeof(MonoBehaviour)))
                            yield return f;
            foreach (var f in SerializedFields(type)) yield return f;
        }

        internal static bool IsSerializable(Type t) {
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            // An array or list whose elements are themselves lists or arrays passes here through
            // recursion, whereas Unity does not serialize nested lists or arrays.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsPlainSerializable(t);
        }

        internal static bool IsPlainSerializable(Type t) =>
            !t.IsAbstract && !t.IsGenericTypeDefinition && !typeof(Object).IsAssignableFrom(t) &&
            (t.IsDefined(typeof(SerializableAttribute), false) && t.Namespace?.StartsWith("System") != true
             || t.Assembly == engine && t.IsValueType && t.IsPublic);

        internal static Type FindType(string name) {
            lock (types) {
                if (types.TryGetValue(name, out var type)) return type;
                var all = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(a => {
                    try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
                }).ToArray();
                type = all.FirstOrDefault(t => t.FullName == name) ?? all.FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t))
                       ?? all.FirstOrDefault(t => t.Name == name);
                return types[name] = type;
            }
        }

        // JSON to a value of the given type, with Unity's field rules; a string naming an object
        // of the tree or an asset of the bundle stands for that object.
        internal static object FromJson(JToken json, Type type, Context context) =>
            json.ToObject(type, JsonSerializer.Create(new JsonSerializerSettings {
                ContractResolver = Resolver.Instance, Converters = {new ObjectReference(context)}
            }));

        internal static void Populate(object target, JObject json, Context context) {
            JsonSerializer.Create(new JsonSerializerSettings {
                ContractResolver = Resolver.Instance, Converters = {new ObjectReference(context)}
            }).Populate(json.CreateReader(), target);
        }

        internal sealed class Context {
            public GameObject Root, Holder;
            public AssetBundle Bundle;
            public List<(Component, JObject)> Members = new List<(Component, JObject)>();
        }

        sealed class Resolver : DefaultContractResolver {
            public static readonly Resolver Instance = new Resolver();
            protected override List<MemberInfo> GetSerializableMembers(Type objectType) =>
                objectType.Assembly == engine && !objectType.IsValueType
                    ? base.GetSerializableMembers(objectType)
                    : (objectType.Assembly == engine ? objectType.GetFields(BindingFlags.Instance | BindingFlags.Public) : SerializedFields(objectType))
                    .Cast<MemberInfo>().ToList();
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization) {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }

        sealed class ObjectReference : JsonConverter {
            readonly Context context;
            public ObjectReference(Context context) { this.context = context; }
            public override bool CanConvert(Type t) => typeof(Object).IsAssignableFrom(t) && !typeof(ScriptableObject).IsAssignableFrom(t);
            public override bool CanWrite => false;
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => throw new NotSupportedException();
            public override object ReadJson(JsonReader reader, Type type, object existing, JsonSerializer serializer) =>
                reader.Value is string s ? Resolve(s, type, context) : null;
        }

        // A path from the object holding the member, or from the root of the tree ("" is that
        // object); else an asset of the bundle.
        internal static object Resolve(string name, Type type, Context context) {
            if (context?.Root != null && (typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject))) {
                var t = Find(name, context);
                if (t != null) return type == typeof(GameObject) ? t.gameObject : (object) t.gameObject.GetComponent(type);
                if (type != typeof(GameObject)) {
                    Debug.LogWarning($"no {type.Name} at {name} in {context.Root.name}");
                    return null;
                }
            }
            return context?.Bundle?.LoadAsset(name, type);
        }

        static Transform Find(string path, Context context) =>
            path == "" ? context.Holder.transform : context.Holder.transform.Find(path) ?? context.Root.transform.Find(path);

        // The JSON of one object: {"name", "active", "tag", "components": {type: {member: value}},
        // "children": [...]}. Member values are set once the whole tree stands.
        internal static GameObject Build(string name, JObject json, Context context) {
            var go = BuildTree(name, json, context);
            foreach (var (c, values) in context.Members) SetMembers(c, values, context);
            return go;
        }

        static GameObject BuildTree(string name, JObject json, Context context) {
            var go = new GameObject((string) json?["name"] ?? name);
            context.Root ??= go;
            if (json?["components"] is JObject comps)
                foreach (var p in comps.Properties()) {
                    var type = FindType(p.Name) ?? throw new InvalidOperationException("no component type " + p.Name);
                    var c = go.GetComponent(type) ?? go.AddComponent(type);
                    if (p.Value is JObject values) context.Members.Add((c, values));
                }
            if (json?["children"] is JArray children)
                foreach (var child in children.OfType<JObject>())
                    BuildTree(null, child, context).transform.SetParent(go.transform, false);
            if (json?["tag"] is JValue tag) go.tag = (string) tag;
            if (json?["active"] is JValue active) go.SetActive((bool) active);
            return go;
        }

        // Members named in JSON: a field or property; a UnityEvent takes "path:Method" listeners.
        static void SetMembers(Component c, JObject values, Context context) {
            context.Holder = c.gameObject;
            foreach (var p in values.Properties()) {
                var type = c.GetType();
                MemberInfo member = null;
                for (var t = type; t != null && member == null; t = t.BaseType)
                    member = (MemberInfo) t.GetField(p.Name, Declared) ?? t.GetProperty(p.Name, Declared);
                var memberType = member is FieldInfo f ? f.FieldType : ((PropertyInfo) member ?? throw new InvalidOperationException($"no member {type.Name}.{p.Name}")).PropertyType;
                object value;
                if (typeof(Events.UnityEventBase).IsAssignableFrom(memberType)) {
                    value = Get(member, c) ?? Activator.CreateInstance(memberType);
                    foreach (var listener in p.Value.Values<string>()) {
                        var parts = listener.Split(':');
                        var target = Find(parts[0], context);
                        var host = target?.gameObject.components.FirstOrDefault(x => x.GetType().GetMethod(parts[1]) != null)
                                   ?? throw new InvalidOperationException("no listener " + listener);
                        ((Events.UnityEventBase) value).AddPersistent(host, host.GetType().GetMethod(parts[1]));
                    }
                }
                else value = FromJson(p.Value, memberType, context);
                if (member is FieldInfo field) field.SetValue(c, value);
                else ((PropertyInfo) member).SetValue(c, value);
            }
        }

        static object Get(MemberInfo m, object target) => m is FieldInfo f ? f.GetValue(target) : ((PropertyInfo) m).GetValue(target);

        // The editor's wiring for what the JSON left out: a component field binds to a component
        // of that type on the object, its parents, then its children (one not already bound by
        // another field of the same holder), else to a new child named after the field; object
        // and transform fields get a new child; plain values get Unity's defaults.
        internal static void Fill(GameObject root) {
            foreach (var go in root.Tree().ToArray()) FillObject(go, 0);
        }

        static void FillObject(GameObject go, int depth) {
            foreach (var c in go.components.OfType<MonoBehaviour>().ToArray())
                FillFields(c, go, new HashSet<object>(), depth);
        }

        internal static void FillFields(object target, GameObject holder, HashSet<object> bound, int depth) {
            foreach (var f in SerializedFields(target.GetType())) {
                var value = f.GetValue(target);
                if (value != null && !(value is Object o && !o)) {
                    bound.Add(value);
                    continue;
                }
                value = Default(f.FieldType, f.Name, holder, bound, depth);
                if (value != null) {
                    f.SetValue(target, value);
                    bound.Add(value);
                }
            }
        }

        static object Default(Type type, string name, GameObject holder, HashSet<object> bound, int depth) {
            if (type == typeof(string)) return "";
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (typeof(Events.UnityEventBase).IsAssignableFrom(type)) return Activator.CreateInstance(type);
            if (IsPlainSerializable(type) && !type.IsValueType) {
                var value = Activator.CreateInstance(type, true);
                if (depth < 6) FillFields(value, holder, bound, depth + 1);
                return value;
            }
            // Nested plain classes are filled only to depth 6 here, whereas Unity's serializer
            // goes down to a depth of 10.
            if (holder == null || depth >= 6) return null;
            if (type == typeof(GameObject) || typeof(Transform).IsAssignableFrom(type)) {
                var child = NewChild(holder, name);
                return type == typeof(GameObject) ? (object) child : child.transform;
            }
            if (!typeof(Component).IsAssignableFrom(type)) return null;
            var found = Candidates(holder).SelectMany(g => g.components).FirstOrDefault(c => type.IsInstanceOfType(c) && !bound.Contains(c));
            if (found != null || type.IsAbstract || type.IsInterface) return found;
            var made = NewChild(holder, name).AddComponent(type);
            FillObject(made.gameObject, depth + 1);
            return made;
        }

        static IEnumerable<GameObject> Candidates(GameObject holder) {
            for (var t = holder.transform; t != null; t = t.parent) yield return t.gameObject;
            foreach (var go in holder.Tree().Skip(1)) yield return go;
        }

        static GameObject NewChild(GameObject holder, string name) {
            var child = new GameObject(name);
            child.transform.SetParent(holder.transform, false);
            return child;
        }
    }
}
