/*
 * Contract with a single DayRefresh method.
 */
namespace Logics {
    public interface IServerModule {
        void DayRefresh();
    }
}
