/*
 * Finds a descendant Transform by name. It checks the direct children with Transform.Find, then
 * recurses into each child in order, returning the first match or null.
 */
using UnityEngine;

namespace Auxiliary.Algorithm {
    public static class FindDeepChild {
        public static Transform Search(Transform target, string name) {
            var result = target.Find(name);
            if (result != null)
                return result;
            
            foreach (Transform child in target) {
                result = Search(child, name);
                if (result != null)
                    return result;
            }
            return null;
        }
    }
}
