/*
 * Time purchase outcomes, with Success pinned to 0.
 */
namespace NetMsg
{
    public enum BuyTimeResult
    {
        Success = 0,
        NoPower,
        MoneyLess,
        NotInByTime,
    }
}
