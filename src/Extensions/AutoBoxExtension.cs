/*
 * Fetches a row from the table named after the record type, using the given key values.
 */
using iBoxDB.LocalServer;

namespace Extensions {
    public static class AutoBoxExtension {
        public static T Find<T>(this AutoBox autoBox, params object[] key) where T : class, new() {
            return autoBox.Get<T>(typeof(T).Name, key);
        }
    }
}
