/*
 * Contact delete outcomes: Success (0) or NotExists.
 */
namespace NetMsg
{
    public enum DeleteContactR
    {
        Success = 0,
        NotExists,
    }    
}
