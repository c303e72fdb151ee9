namespace Logics.Auxiliary.TimeUtils {
    public interface ITimer {
        void Clear();
        /// <summary>
        /// Clear resets the timer; Update advances it.
        /// </summary>
        void Update();
    }
}
