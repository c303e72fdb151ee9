/*
 * Keeps cancellable timers in a SortedSet ordered by due time, then by an insertion counter.
 * Update fires at most one due timer per call. Insert returns the entry, and Remove later uses
 * that entry to find and drop the timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Logics.Auxiliary.TimeUtils {
    public class RemoveableTimerIndex : IComparable<RemoveableTimerIndex>, IComparer<RemoveableTimerIndex> {
        public readonly System.Action Action;
        public readonly int           Uuid;
        public readonly float         Interval;
        public          float         TimePoint;

        public RemoveableTimerIndex(float timePoint, float interval, int uuid, System.Action action) {
            Uuid = uuid;
            TimePoint = timePoint;
            Interval = interval;
            Action = action;
        }

        /// <summary>
        /// The Uuid tiebreak keeps two timers due at the same time apart: with equal TimePoint,
        /// uuid 0 sorts before uuid 1. Returning 0 instead would make the SortedSet reject the
        /// second timer as a duplicate.
        /// </summary>
        public int CompareTo(RemoveableTimerIndex other) {
            if (TimePoint < other.TimePoint) {
                return -1;
            }

            if (TimePoint > other.TimePoint) {
                return 1;
            }

            if (Uuid > other.Uuid) {
                return 1;
            }

            if (Uuid < other.Uuid) {
                return -1;
            }

            return 0;
        }

        public int Compare(RemoveableTimerIndex x, RemoveableTimerIndex y) => x.CompareTo(y);
    }

    public class RemoveableTimer : ITimer {
        private int              _uuid;
        private readonly SortedSet<RemoveableTimerIndex> _timers;

        public RemoveableTimer() {
            _uuid = 0;
            _timers = new SortedSet<RemoveableTimerIndex>();
        }

        /// <summary>
        /// The entry is removed before TimePoint changes and added back afterwards, because the set
        /// finds entries by comparison. The action runs last, once the set is consistent again, so
        /// it may Remove its own entry.
        /// </summary>
        private void ExtractMin() {
            var min = _timers.Min();
            _timers.Remove(min);
            if (min.Interval > 0) {
                min.TimePoint = Time.time + min.Interval;
                _timers.Add(min);
            }

            min.Action();
        }

        public void Clear() {
            _uuid = 0;
            _timers.Clear();
        }

        public RemoveableTimerIndex Insert(float timePoint, float interval, System.Action action) {
            var t = new RemoveableTimerIndex(timePoint, interval, _uuid, action);
            ++_uuid;
            _timers.Add(t);
            return t;
        }

        public void Remove(RemoveableTimerIndex index) => _timers.Remove(index);

        public void Update() {
            if (_timers.Count == 0) {
                return;
            }

            if (_timers.First().TimePoint > Time.time) {
                return;
            }

            ExtractMin();
        }
    }
}
