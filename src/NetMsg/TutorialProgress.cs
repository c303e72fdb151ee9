/*
 * Orders tutorial stages 0 to 3, so stages compare numerically, e.g. Advanced < End.
 */
namespace NetMsg
{
    public enum TutorialProgress
    {
        Base = 0,
        Advanced = 1,
        Challenge = 2,
        End = 3,
    }
}
