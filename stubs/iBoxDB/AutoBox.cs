// Stand-in (working replacement) for iBoxDB.LocalServer, written for this game client.
// Get/Replace/Delete by key, and Select for the one query form the game uses.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace iBoxDB.LocalServer {
    public class AutoBox {
        // from TABLE [where FIELD == ?] [order by FIELD [asc|desc]] [limit A, B]
        private static readonly Regex Query = new Regex(
            @"^\s*from\s+(\w+)(?:\s+where\s+(\w+)\s*==\s*\?)?(?:\s+order\s+by\s+(\w+)(?:\s+(asc|desc))?)?(?:\s+limit\s+(\d+)\s*,\s*(\d+))?\s*$",
            RegexOptions.IgnoreCase);

        private readonly Dictionary<string, Table> _tables;
        private readonly object _lock = new object();

        internal AutoBox(Dictionary<string, Table> tables) {
            _tables = tables;
        }

        /// <summary>A fresh copy of the row with this key, or null.</summary>
        public V Get<V>(string table, params object[] key) where V : class, new() {
            lock (_lock) {
                Table t = Find(table);
                int index = t.IndexOf(key);
                return index < 0 ? null : t.Rows[index].Deserialize<V>(Table.Json);
            }
        }

        /// <summary>Inserts the record, or overwrites the row with the same key.</summary>
        public bool Replace<V>(string table, V obj) {
            if (obj == null) {
                throw new ArgumentNullException(nameof(obj));
            }
            lock (_lock) {
                Table t = Find(table);
                var row = (JsonObject) JsonSerializer.SerializeToNode(obj, t.Type, Table.Json);
                int index = t.IndexOf(t.KeyOf(row));
                if (index < 0) {
                    t.Rows.Add(row);
                } else {
                    t.Rows[index] = row;
                }
                t.Save();
                return true;
            }
        }

        /// <summary>Deletes the row with this key; false if there was none.</summary>
        public bool Delete(string table, params object[] key) {
            lock (_lock) {
                Table t = Find(table);
                int index = t.IndexOf(key);
                if (index < 0) {
                    return false;
                }
                t.Rows.RemoveAt(index);
                t.Save();
                return true;
            }
        }

        /// <summary>Supports only: from TABLE where FIELD == ? order by FIELD desc|asc limit A, B.</summary>
        public List<T> Select<T>(string ql, params object[] args) where T : class, new() {
            Match m = Query.Match(ql);
            if (!m.Success) {
                throw new NotSupportedException("unsupported query: " + ql);
            }
            lock (_lock) {
                Table t = Find(m.Groups[1].Value);
                IEnumerable<JsonObject> rows = t.Rows;
                if (m.Groups[2].Success) {
                    string field = m.Groups[2].Value;
                    Type type = Table.MemberType(t.Type, field);
                    if (args == null || args.Length < 1) {
                        throw new ArgumentException("query needs one argument for '?'");
                    }
                    object wanted = Table.ToType(args[0], type);
                    rows = rows.Where(r => Equals(Table.Value(r, field, type), wanted));
                }
                if (m.Groups[3].Success) {
                    string field = m.Groups[3].Value;
                    Type type = Table.MemberType(t.Type, field);
                    bool desc = m.Groups[4].Value.Equals("desc", StringComparison.OrdinalIgnoreCase);
                    Func<JsonObject, object> by = r => Table.Value(r, field, type);
                    rows = desc ? rows.OrderByDescending(by, Comparer<object>.Default)
                                : rows.OrderBy(by, Comparer<object>.Default);
                }
                if (m.Groups[5].Success) {
                    rows = rows.Skip(int.Parse(m.Groups[5].Value)).Take(int.Parse(m.Groups[6].Value));
                }
                return rows.Select(r => r.Deserialize<T>(Table.Json)).ToList();
            }
        }

        private Table Find(string table) {
            if (!_tables.TryGetValue(table, out Table t)) {
                throw new ArgumentException("table not declared with EnsureTable: " + table);
            }
            return t;
        }
    }
}
