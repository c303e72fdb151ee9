// Stand-in (working replacement) for iBoxDB.LocalServer, written for this game client.
// Table declarations plus the in-memory/on-disk form of a table (rows kept as JSON objects).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace iBoxDB.LocalServer {
    public static class DatabaseConfig {
        public class Config {
            internal readonly Dictionary<string, Table> Tables = new Dictionary<string, Table>();

            internal Config() {
            }

            /// <summary>Declares a table keyed by the named fields, in order. Does not construct a T.</summary>
            public void EnsureTable<T>(string table, params string[] keyFields) {
                if (keyFields == null || keyFields.Length == 0) {
                    throw new ArgumentException("at least one key field is required", nameof(keyFields));
                }
                var keyTypes = new Type[keyFields.Length];
                for (int i = 0; i < keyFields.Length; i++) {
                    keyTypes[i] = Table.MemberType(typeof(T), keyFields[i]);
                }
                Tables[table] = new Table(table, typeof(T), keyFields, keyTypes);
            }
        }
    }

    internal class Table {
        internal static readonly JsonSerializerOptions Json = new JsonSerializerOptions { IncludeFields = true };

        public readonly string Name;
        public readonly Type Type;
        public readonly string[] KeyFields;
        public readonly Type[] KeyTypes;
        public List<JsonObject> Rows = new List<JsonObject>();
        private string _file;

        public Table(string name, Type type, string[] keyFields, Type[] keyTypes) {
            Name = name;
            Type = type;
            KeyFields = keyFields;
            KeyTypes = keyTypes;
        }

        /// <summary>Type of a public field or public settable property.</summary>
        public static Type MemberType(Type type, string name) {
            FieldInfo field = type.GetField(name, BindingFlags.Public | BindingFlags.Instance);
            if (field != null) {
                return field.FieldType;
            }
            PropertyInfo prop = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            if (prop != null && prop.CanWrite) {
                return prop.PropertyType;
            }
            throw new ArgumentException($"{type.Name} has no public field or settable property '{name}'");
        }

        /// <summary>Converts a caller's value (e.g. an int for a long field) to the field's type.</summary>
        public static object ToType(object value, Type type) {
            if (value == null || type.IsInstanceOfType(value)) {
                return value;
            }
            return Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type);
        }

        /// <summary>Reads one field of a stored row without building the record.</summary>
        public static object Value(JsonObject row, string field, Type type) {
            JsonNode node = row[field];
            return node == null ? null : node.Deserialize(type, Json);
        }

        public int IndexOf(object[] key) {
            if (key == null || key.Length != KeyFields.Length) {
                throw new ArgumentException($"table {Name} needs {KeyFields.Length} key value(s)");
            }
            var wanted = new object[key.Length];
            for (int i = 0; i < key.Length; i++) {
                wanted[i] = ToType(key[i], KeyTypes[i]);
            }
            for (int r = 0; r < Rows.Count; r++) {
                bool match = true;
                for (int i = 0; i < key.Length && match; i++) {
                    match = Equals(Value(Rows[r], KeyFields[i], KeyTypes[i]), wanted[i]);
                }
                if (match) {
                    return r;
                }
            }
            return -1;
        }

        public object[] KeyOf(JsonObject row) {
            var key = new object[KeyFields.Length];
            for (int i = 0; i < key.Length; i++) {
                key[i] = Value(row, KeyFields[i], KeyTypes[i]);
            }
            return key;
        }

        public void Load(string folder) {
            _file = Path.Combine(folder, Name + ".json");
            Rows = new List<JsonObject>();
            if (!File.Exists(_file)) {
                return;
            }
            if (JsonNode.Parse(File.ReadAllText(_file)) is JsonArray array) {
                foreach (JsonNode node in array) {
                    if (node is JsonObject row) {
                        Rows.Add(row);
                    }
                }
            }
        }

        /// <summary>Writes the whole table to a temp file, then moves it over the old one.</summary>
        public void Save() {
            var array = new JsonArray();
            foreach (JsonObject row in Rows) {
                array.Add(row.DeepClone());
            }
            string temp = _file + ".tmp";
            File.WriteAllText(temp, array.ToJsonString());
            File.Move(temp, _file, true);
        }
    }
}
