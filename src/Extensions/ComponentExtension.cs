/*
 * Gets a component from the child at the given index of the component's transform.
 */
using UnityEngine;

namespace Extensions {
    public static class ComponentExtension {
        public static T GetChildComponent<T>(this Component component, int index) {
            return component.transform.GetChild(index).GetComponent<T>();
        }
    }
}
