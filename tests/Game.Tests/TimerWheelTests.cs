/*
 * Adds logic and UI timers, then steps the game until enough callbacks have run, checking their
 * firing order and that clearing UI timers stops a repeating one.
 */
using System.Collections.Generic;
using System.Linq;
using Logics.Auxiliary.TimeUtils;
using Xunit;

namespace Game.Tests {
    // TimerWheel as Logic's Update drives it.
    [Collection("Game")]
    public class TimerWheelTests {
        [Fact]
        public void TimersFireInDueOrderAndACycleRepeatsUntilUiTimersAreCleared() {
            var fired = new List<string>();
            TimerWheel.AddLogicTimer(0.7f, () => fired.Add("late"));
            TimerWheel.AddLogicTimer(0.1f, () => fired.Add("early"));
            TimerWheel.AddUiTimer(0.5f, () => fired.Add("cycle"), true);
            GameFixture.RunUntil(() => fired.Count == 4);
            // They are due at 0.1, 0.5, 0.7 and 1.0 s, so the repeating 0.5 s timer fires a second
            // time after the 0.7 s one.
            Assert.Equal(new[] {"early", "cycle", "late", "cycle"}, fired);

            TimerWheel.ClearUiTimer();
            TimerWheel.AddLogicTimer(0.6f, () => fired.Add("logic"));
            GameFixture.RunUntil(() => fired.Last() == "logic");
            Assert.Equal(5, fired.Count);
        }
    }
}
