/*
 * Shared contract that lets TimerWheel clear and update its timers together.
 */
namespace Logics.Auxiliary.TimeUtils {
    public interface ITimer {
        void Clear();
        void Update();
    }
}
