/*
 * App install outcomes, with Success pinned to 0.
 */
namespace NetMsg
{
    public enum InstallResult
    {
        Success = 0,
        Again,
        NeedMoreGold,
    }
}
