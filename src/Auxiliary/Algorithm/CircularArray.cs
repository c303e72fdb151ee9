/*
 * A fixed-capacity ring buffer that keeps the most recent items. Push writes after the newest
 * slot; once the buffer is full, it advances the start so the oldest item is overwritten. An
 * _endIndex of -1 marks the empty state. Otherwise items run from _beginIndex to _endIndex,
 * wrapping past the end of the array, and index 0 of the indexer is the oldest item.
 */
using System.Collections;
using System.Collections.Generic;

namespace Auxiliary.Algorithm
{
    public class CircularArray<T>
    {
        private readonly T[] _array;
        private int _beginIndex;
        private int _endIndex;

        public int Count
        {
            get
            {
                if (_endIndex == -1)
                    return 0;
                
                if (_endIndex >= _beginIndex)
                {
                    return (_endIndex - _beginIndex + 1);
                }

                return _endIndex + _array.Length - _beginIndex + 1;
            }
        }

        public T this[int index]
        {
            get
            {
                int idx = (_beginIndex + index) % (_array.Length);
                return _array[idx];
            }
        }
        
        public CircularArray(int len)
        {
            _array = new T[len];
            _beginIndex = 0;
            _endIndex = -1;
        }

        public CircularArray(int len, IList<T> list):this(len)
        {
            int start = 0;
            if (list.Count > len)
            {
                // When the list is longer than the capacity, only its last len items are kept.
                start = (list.Count - len);
            }
            
            int idx = 0;
            for (int i = start; i < list.Count; ++i)
            {
                _array[idx] = list[i];
                ++idx;
            }

            _beginIndex = 0;
            _endIndex = idx - 1;
        }

        public void Push(T value)
        {
            // Example with capacity 3 holding a, b, c (begin 0, end 2): pushing d writes slot 0
            // and moves begin to 1. Count is then 0+3-1+1 = 3.
            int idx = (_endIndex + 1) % _array.Length;

            _array[idx] = value;
            if (_endIndex != -1 && idx == _beginIndex)
            {
                _beginIndex = (_beginIndex + 1) % _array.Length;
            }
            _endIndex = idx;
        }
    }
}
