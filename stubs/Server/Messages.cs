// Stand-in for the game server's message layer: finds the client's request (Q) and reply (P)
// classes in the game assembly and packs P objects in the byte layout their UnPack reads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using NetMsg;
using NetWorkMsg;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server {
    public static class Messages {
        /// <summary>Route index (the id written first in a server->client body) to P type.</summary>
        public static readonly List<Type> Routes = new List<Type>();
        public static readonly Dictionary<string, uint> RouteByName = new Dictionary<string, uint>();
        /// <summary>PackableId to Q type; ids claimed by more than one Q keep the first one found.</summary>
        public static readonly Dictionary<uint, Type> Requests = new Dictionary<uint, Type>();
        /// <summary>Q types that wait for a reply, mapped to the route id of that reply.</summary>
        public static readonly Dictionary<Type, uint> ReplyIds = new Dictionary<Type, uint>();

        public static readonly JsonSerializerSettings Json = new JsonSerializerSettings {
            Converters = { new BitVectorConverter() },
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        static Messages() {
            for (uint i = 0; MessageRouter.GetRouteInfo(i) != null; i++) {
                Type t = MessageRouter.GetRouteInfo(i).Type;
                Routes.Add(t);
                RouteByName[t.Name] = i;
            }
            var qs = typeof(IIdPackable).Assembly.GetTypes()
                .Where(t => t.IsClass && !t.IsAbstract && typeof(IIdPackable).IsAssignableFrom(t))
                .OrderBy(t => t.FullName, StringComparer.Ordinal);
            foreach (Type t in qs) {
                object q = RuntimeHelpers.GetUninitializedObject(t);
                uint id = ((IIdPackable) q).PackableId;
                if (!Requests.ContainsKey(id)) {
                    Requests[id] = t;
                }
                if (q is IServerCallbackable cb) {
                    ReplyIds[t] = cb.UnPackableId;
                }
            }
        }

        /// <summary>Builds a P object from JSON (missing fields keep their defaults).</summary>
        public static object Build(Type type, string json) {
            object o = JsonConvert.DeserializeObject(string.IsNullOrWhiteSpace(json) ? "{}" : json, type, Json);
            return o ?? Activator.CreateInstance(type);
        }

        /// <summary>The whole body of a server->client message: route id, then the fields.</summary>
        public static byte[] Pack(object msg) {
            var stream = new MemoryStream();
            PackAuxiliary.Write(stream, RouteByName[msg.GetType().Name]);
            WriteObject(stream, msg, msg.GetType());
            return stream.ToArray();
        }

        /// <summary>Public instance fields in declaration order; nulls go out as defaults.</summary>
        public static void WriteObject(MemoryStream s, object o, Type type) {
            if (o == null) {
                o = Activator.CreateInstance(type);
            }
            foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Instance).OrderBy(f => f.MetadataToken)) {
                Write(s, f.GetValue(o), f.FieldType);
            }
        }

        public static void Write(MemoryStream s, object v, Type t) {
            if (t.IsEnum) {
                PackAuxiliary.Write(s, unchecked((uint) Convert.ToInt64(v)));
            } else if (t == typeof(uint)) {
                PackAuxiliary.Write(s, (uint) v);
            } else if (t == typeof(ulong)) {
                PackAuxiliary.Write(s, (ulong) v);
            } else if (t == typeof(int) || t == typeof(short) || t == typeof(sbyte)) {
                int i = Convert.ToInt32(v);
                PackAuxiliary.Write(s, (uint) (i << 1 ^ i >> 31));
            } else if (t == typeof(long)) {
                long l = (long) v;
                PackAuxiliary.Write(s, (ulong) (l << 1 ^ l >> 63));
            } else if (t == typeof(ushort) || t == typeof(byte)) {
                PackAuxiliary.Write(s, Convert.ToUInt32(v));
            } else if (t == typeof(bool)) {
                PackAuxiliary.Write(s, (bool) v);
            } else if (t == typeof(double) || t == typeof(float)) {
                PackAuxiliary.Write(s, Convert.ToDouble(v));
            } else if (t == typeof(string)) {
                PackAuxiliary.Write(s, (string) v ?? "");
            } else if (t == typeof(byte[])) {
                PackAuxiliary.Write(s, (byte[]) v ?? new byte[0]);
            } else if (t == typeof(NetMsgBuffer)) {
                var b = (NetMsgBuffer) v;
                PackAuxiliary.Write(s, b?.Data == null ? new byte[0] : b.Data.Skip(b.Offset).Take(b.Used).ToArray());
            } else if (t == typeof(BitVector32)) {
                PackAuxiliary.Write(s, (BitVector32) v);
            } else if (typeof(IList).IsAssignableFrom(t)) {
                Type item = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var list = (IList) v;
                PackAuxiliary.Write(s, (uint) (list?.Count ?? 0));
                if (list != null) {
                    foreach (object e in list) {
                        Write(s, e, item);
                    }
                }
            } else if (t.IsClass) {
                WriteObject(s, v, t);
            } else {
                throw new NotSupportedException("cannot pack " + t.FullName);
            }
        }

        /// <summary>A BitVector32 travels in JSON as its plain number.</summary>
        private class BitVectorConverter : JsonConverter {
            public override bool CanConvert(Type t) {
                return t == typeof(BitVector32);
            }

            public override object ReadJson(JsonReader r, Type t, object existing, JsonSerializer s) {
                JToken token = JToken.Load(r);
                return new BitVector32(token.Type == JTokenType.Object ? (int) token["Data"] : (int) token);
            }

            public override void WriteJson(JsonWriter w, object v, JsonSerializer s) {
                w.WriteValue(((BitVector32) v).Data);
            }
        }
    }
}
