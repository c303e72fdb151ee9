/*
 * Contract with a single Update method.
 */
namespace Logics {
    public interface IServer {
        void Update();
    }
}
