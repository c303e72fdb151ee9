/*
 * Runs callbacks when Time.time reaches their due time. Pending points sit in a min-heap ordered
 * by TimePoint, so the earliest is on top. Update fires at most one due point per call, and a
 * point with a positive Interval goes back into the heap after its action runs.
 */
using Auxiliary.Algorithm;
using UnityEngine;

namespace Logics.Auxiliary.TimeUtils {
    public class TimerPoint : System.IComparable<TimerPoint> {
        public readonly System.Action Action;
        public readonly float         Interval;
        public          float         TimePoint;

        public TimerPoint(float timePoint, float interval, System.Action action) {
            TimePoint = timePoint;
            Interval  = interval;
            Action    = action;
        }

        public int CompareTo(TimerPoint other) {
            if (TimePoint < other.TimePoint) {
                return -1;
            }

            return TimePoint > other.TimePoint ? 1 : 0;
        }
    }

    public class BinaryHeapTimer : ITimer {
        private readonly BinaryHeap<TimerPoint> _heap;

        public BinaryHeapTimer() => _heap = new BinaryHeap<TimerPoint>();

        public void ExtractMin() {
            TimerPoint min = _heap.ExtractMin();
            min.Action();
            if (min.Interval <= 0) {
                return;
            }

            // The next due time counts from now, not from the old point, so a late firing moves
            // later firings back by the same delay.
            min.TimePoint = Time.time + min.Interval;
            _heap.Insert(min);
        }

        public void Clear() => _heap.Clear();

        public void Insert(TimerPoint point) => _heap.Insert(point);

        public void Update() {
            if (_heap.Empty) {
                return;
            }

            if (_heap.Min.TimePoint > Time.time) {
                return;
            }

            ExtractMin();
        }
     }
}
