/*
 * Two values; Female is 0, so an unset Sex field reads as Female.
 */
namespace NetMsg
{
    public enum Sex
    {
        Female = 0,
        Male = 1,
    }
}
