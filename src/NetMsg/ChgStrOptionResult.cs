/*
 * Room string-option change outcomes, with Success at 0.
 */
namespace NetMsg
{
    public enum ChgStrOptionResult
    {
        Success = 0,
        InvalidValue,
        NoPower,
    }
}
