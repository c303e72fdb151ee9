/*
 * Lists put-on outcomes: Success is 0, and six refusal codes follow, numbered 1 to 6.
 */
namespace NetMsg
{
    public enum PutOnResult
    {
        Success = 0,
        NotInTurn = 1,
        InvalidPos = 2,
        NotHasCard = 3,
        NeedMoreCurrency = 4,
        CanNotReplace = 5,
        BeConfine = 6,
    }
}
