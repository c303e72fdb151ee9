/*
 * Keeps items in a min-heap stored as an implicit binary tree inside a list. The item at index i
 * has its children at 2i+1 and 2i+2 and its parent at (i-1)/2. Insert appends the item and sifts
 * it up. ExtractMin moves the last item to the root and sifts it down. Min and ExtractMin read
 * index 0, so callers check Empty first; on an empty heap the list indexer throws.
 */
using System.Collections.Generic;

namespace Auxiliary.Algorithm
{
    public class BinaryHeap<T> where T : System.IComparable<T>
    {
        private readonly List<T> _nodes;

        public BinaryHeap()
        {
            _nodes = new List<T>();
        }

        public BinaryHeap(ICollection<T> elements)
        {
            _nodes = new List<T>(elements);
            // Every index above Count/2 is a leaf, so sifting down from there to 0 builds the heap
            // bottom-up. For example, 7 items sift indices 3, 2, 1 and 0.
            var i = elements.Count / 2;
            while (i >= 0) { HeapifyDown(i--); }
        }

        public bool Empty => _nodes.Count == 0;

        public int Count => _nodes.Count;

        public T Min => _nodes[0];

        public void Clear()
        {
            _nodes.Clear();
        }

        public T ExtractMin()
        {
            var result = _nodes[0];
            // Moving the last item into the root keeps the list without gaps. With one item it
            // copies onto itself and is then removed, so the Count check skips sifting an empty
            // heap.
            _nodes[0] = _nodes[Count - 1];
            _nodes.RemoveAt(Count - 1);
            if (Count > 0) HeapifyDown(0);
            return result;
        }

        public void Insert(T node)
        {
            _nodes.Add(node);
            HeapifyUp(Count - 1);
        }

        private void HeapifyDown(int i)
        {
            while (true)
            {
                var left = i * 2 + 1;
                var right = i * 2 + 2;
                var smallest = i;
                if (left < Count) 
                {
                    if (_nodes[left].CompareTo(_nodes[smallest]) < 0) 
                    {
                        smallest = left;
                    }
                }

                if (right < Count) 
                {
                    if (_nodes[right].CompareTo(_nodes[smallest]) < 0)
                    {
                        smallest = right;
                    } 
                }

                // Stops once the item is no larger than either child.
                if (smallest == i) break;
                var temp = _nodes[i];
                _nodes[i] = _nodes[smallest];
                _nodes[smallest] = temp;
                i = smallest;
            }
        }

        private void HeapifyUp(int i)
        {
            var parent = (i - 1) / 2;
            while (i > 0 && _nodes[i].CompareTo(_nodes[parent]) < 0)
            {
                // Swap
                var temp = _nodes[parent];
                _nodes[parent] = _nodes[i];
                _nodes[i] = temp;
                i = parent;
                // Next
                parent = (i - 1) / 2;
            }
        }
    }
}
