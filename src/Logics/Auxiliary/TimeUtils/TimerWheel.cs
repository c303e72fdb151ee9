/*
 * Static front for three timers: two heap timers for logic and UI callbacks, and one removable
 * timer. Each is picked by TimerType, whose values must stay in the same order as the array.
 * Update advances each timer in turn. The class also converts between Unix seconds and DateTime.
 */
using System;
using Auxiliary.Utils;
using UnityEngine;

namespace Logics.Auxiliary.TimeUtils {
    public static class TimerWheel {
        public static readonly DateTime UnixEpoch    = new DateTime(1970, 1, 1, 0, 0, 0);
        public static readonly long     UnixEpochSec = UnixEpoch.Ticks / TimeSpan.TicksPerSecond;
        private enum TimerType { Logic, UI, Removeable }

        private static readonly ITimer[] _timers = new ITimer[]{
              new BinaryHeapTimer()
            , new BinaryHeapTimer()
            , new RemoveableTimer()
        };

        /// <summary>
        /// 获取时间戳
        /// </summary>
        /// <returns>时间戳（单位：秒）</returns>
        public static long GetTimeStamp() => (long) (DateTime.UtcNow - UnixEpoch).TotalSeconds;

        /// <summary>
        /// Adds the seconds from year 1 to the epoch, turns the sum into ticks and converts to
        /// local time, treating the unspecified kind as UTC. For example, stamp 0 gives the epoch
        /// in local time.
        /// </summary>
        public static DateTime GetDateTime(long stamp) => new DateTime((stamp + UnixEpochSec) * TimeSpan.TicksPerSecond).ToLocalTime();

        public static void Update() {
            for(int i = 0; i < _timers.Length; ++i){
                _timers[i].Update();
            }
        }
 
        /// <summary>
        /// The due time is Time.time plus second, and with cycle the same second becomes the repeat
        /// interval. So AddLogicTimer(2, f, true) runs f about every 2 seconds, while a cycle of 0
        /// seconds runs only once.
        /// </summary>
        private static void AddBinaryHeapTimer(float second, System.Action action, bool cycle, TimerType type = TimerType.Logic) {
            float interval = 0.0f;
            if (cycle) {
                interval = second;
            }

            ((BinaryHeapTimer) _timers[(int) type]).Insert(new TimerPoint(Time.time + second, interval, action));
        }
 
        public static void AddLogicTimer(float second, System.Action action, bool cycle = false) =>
            AddBinaryHeapTimer(second, action, cycle, TimerType.Logic);
 
        public static void AddUiTimer(float second, System.Action action, bool cycle = false) =>
            AddBinaryHeapTimer(second, action, cycle, TimerType.UI);
 
        public static RemoveableTimerIndex AddRemoveableTimer(float second, System.Action action, bool cycle = false) {
            float interval = 0.0f;
            if (cycle) {
                interval = second;
            }

            return ((RemoveableTimer) _timers[(int) TimerType.Removeable]).Insert(Time.time + second, interval, action);
        }

        public static void RemoveableTimer(RemoveableTimerIndex index) => ((RemoveableTimer) _timers[(int) TimerType.Removeable]).Remove(index);

        /// <summary>
        /// Logic timers are kept by this call.
        /// </summary>
        public static void ClearUiTimer() {
            _timers[(int) TimerType.UI].Clear();
            _timers[(int) TimerType.Removeable].Clear();
        }

        public static void Clear() => Array.ForEach(_timers, e => e.Clear());
    }
}
