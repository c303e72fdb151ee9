/*
 * List helpers: an in-place shuffle, a replace of the first item that matches, and a random index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Extensions {
    public static class IListExtension {
        /** Shuffle By Unity Engine API */
        public static void Shuffle<T>(this IList<T> list) {
            // This is a Fisher–Yates shuffle. The integer Random.Range excludes its maximum, so
            // Range(0, n + 1) picks from 0..n and each position can keep its own item. For
            // example, with Count 3 it picks from 0..2, then 0..1.
            var n = list.Count;
            while (n > 1) {
                n--;
                var k = Random.Range(0, n + 1);
                var value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }

        /// <summary>
        /// Only the first match is replaced. If nothing matches, the list is left unchanged.
        /// </summary>
        public static void Replace<T>(this IList<T> list, System.Predicate<T> oldItemSelector, T newItem) {
            for (var index = 0; index < list.Count; index++) {
                if (oldItemSelector(list[index])) {
                    list[index] = newItem;
                    return;
                }
            }
        }
        
        public static int GetRandomIndex<T>(this IList<T> list) {
            // Returns a value from 0 to Count - 1, because the integer max is exclusive.
            return Random.Range(0, list.Count);
        }

    }
}
