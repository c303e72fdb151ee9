/*
 * Pools MonoBehaviour objects in a free list and a used list. Alloc reuses a free object or
 * creates one through the allocator, which also marks it DontDestroyOnLoad so pooled objects
 * survive scene loads. Free moves one object back. Recycle resets every used object and hands all
 * of them to the free list at once.
 */
using UnityEngine;

namespace Auxiliary.Algorithm {
    public class FreeUsedList<T> : IRecyclable 
        where T : MonoBehaviour, IRecyclable 
    {

        public delegate T Allocator();

        private Allocator _alloctor;
        private SingleLinkedList<T> _freeList;
        private SingleLinkedList<T> _usedList;

        public FreeUsedList(Allocator alloctor) {
            _alloctor = () => {
                var ret = alloctor();
                Object.DontDestroyOnLoad(ret.gameObject);
                return ret;
            };
            _freeList = new SingleLinkedList<T>();
            _usedList = new SingleLinkedList<T>();
        }

        public T Alloc() {
            var ret = _freeList.Count == 0 ? _alloctor() : _freeList.TakeFirst();
            _usedList.AddFirst(ret);
            return ret;
        }

        public void Free(T value) {
            // Remove also calls the value's Recycle before unlinking it.
            _usedList.Remove(value);
            _freeList.AddFirst(value);
        }

        public void Recycle() {
            foreach (var t in _usedList) {
                t.Recycle();
            }
            _freeList.Append(_usedList);
            // Only drops the used list's head and count. The nodes now belong to the free list, so
            // they must not be disposed here.
            _usedList.Recycle();
        }

        public void Dispose() {
            _freeList.Dispose();
            _usedList.Dispose();
            _alloctor = null;
            _freeList = null;
            _usedList = null;
        }
    }
}
