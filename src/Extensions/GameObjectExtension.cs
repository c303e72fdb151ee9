/*
 * Gets a component from the child transform at the given index.
 */
using UnityEngine;

namespace Extensions {
    public static class GameObjectExtension {
        public static T GetChildComponent<T>(this GameObject obj, int index) {
            return obj.transform.GetChild(index).GetComponent<T>();
        }
    }
}
