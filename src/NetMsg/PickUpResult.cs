/*
 * Gives pick-up outcomes; Success is 0, so default(PickUpResult) reads as Success.
 */
namespace NetMsg
{
    public enum PickUpResult
    {
        Success = 0,
        NotHasCard = 1,
    }
}
