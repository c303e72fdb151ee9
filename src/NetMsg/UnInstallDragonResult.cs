/*
 * Uninstall outcomes; Success is 0, and IsFighter, 1, is the one refusal.
 */
namespace NetMsg
{
    public enum UnInstallDragonResult
    {
        Success = 0,
        IsFighter = 1,
    }
}
