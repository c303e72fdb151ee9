/*
 * A singly linked list of recyclable reference objects, used like a stack. AddFirst pushes at the
 * head, TakeFirst pops from it, and Count is kept alongside. Append links another list's node
 * chain onto the tail without copying, so both lists share those nodes until the donor is cleared
 * with Recycle. Recycle drops the head and count but leaves the items alive. Dispose instead walks
 * the chain and disposes each node and its value.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Auxiliary.Algorithm {
    public class SingleLinkedListNode<T> : IDisposable where T : IRecyclable {
        public T Value { get; }

        internal SingleLinkedListNode<T> Next;
        
        public SingleLinkedListNode(T value) {
            Value = value;
        }

        /// <summary>
        /// Disposing a node also disposes the value it holds.
        /// </summary>
        public void Dispose() {
            Next = null;
            Value.Dispose();
        }
    }

    public class SingleLinkedList<T> : IRecyclable, IEnumerable<T> 
        where T : class, IRecyclable {
        /// <summary>
        /// Captures the Head at creation and follows Next links as it moves. Reset restarts from
        /// the list's current Head.
        /// </summary>
        private struct Enumerator : IEnumerator<T> {
            private readonly SingleLinkedList<T> _list;
            private SingleLinkedListNode<T> _node;

            public T Current { get; private set; }
            object IEnumerator.Current => Current;

            public Enumerator(SingleLinkedList<T> list) {
                Current = null;
                _list = list;
                _node = list.Head;
            }
            
            public void Dispose() {}
            public bool MoveNext() {
                if (_node == null) return false;
                Current = _node.Value;
                _node = _node.Next;
                return true;
            }

            public void Reset() {
                Current = null;
                _node = _list.Head;
            }
        }

        public int Count { get; private set; }

        public SingleLinkedListNode<T> Head { get; private set; }

        public SingleLinkedList() {
        }

        /// <summary>
        /// Each item goes to the front, so the list holds the collection in reverse order.
        /// </summary>
        public SingleLinkedList(IEnumerable<T> collection) {
            foreach (var value in collection) {
                AddFirst(value);
            }
        }

        public void AddFirst(T value) {
            var node = new SingleLinkedListNode<T>(value) {
                Next = Head
            };
            Head = node;
            ++Count;
        }

        public T TakeFirst() {
            var node = Head;
            // An empty list returns null rather than throwing.
            if (node == null) return null;
            Head = Head.Next;
            // Clears the taken node's link so it no longer reaches into this list.
            node.Next = null;
            --Count;
            return node.Value;
        }

        /// <summary>
        /// Walks to the tail, which costs time proportional to this list's length, then attaches
        /// list.Head. The other list still points to the same nodes afterwards.
        /// </summary>
        public void Append(SingleLinkedList<T> list) {
            if (list.Count == 0) return;
            Count += list.Count;
            if (Head == null) {
                Head = list.Head;
            }
            else {
                var temp = Head;
                while (temp.Next != null)
                    temp = temp.Next;
                temp.Next = list.Head;
            }
        }

        public void Remove(T value) {
            value.Recycle();
            if (Head == null) return;
            // Because T is only constrained to class, == here is reference equality. Only the
            // first matching node is unlinked.
            if (Head.Value == value) {
                --Count;
                Head = Head.Next;
                return;
            }
            for (var temp = Head; temp.Next != null; temp = temp.Next) {
                if (temp.Next.Value == value) {
                    temp.Next = temp.Next.Next;
                    --Count;
                    return;
                }
            }
        }

        public IEnumerator<T> GetEnumerator() {
            return new Enumerator(this);
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }

        public void Recycle() {
            Head = null;
            Count = 0;
        }

        public void Dispose() {
            var temp = Head;
            while (temp != null) {
                // Saves the node before stepping on, because disposing it clears its Next.
                var next = temp;
                temp = temp.Next;
                next.Dispose();
            }
            Head = null;
            Count = 0;
        }
    }
}
