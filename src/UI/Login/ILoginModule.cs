/*
 * Declares a bool input check and an IEnumerator login, steppable as a Unity coroutine.
 */
using System.Collections;

namespace UI.Login
{
    public interface ILoginModule
    {
        bool CheckAccountInputInvalid(string account, string password);
        IEnumerator LoginAccount(string account, string password);
    }
}
