/*
 * Three frame states; Lock is 0 and so the default value.
 */
namespace UI.Set
{
    public enum FrameState
    {
        Lock = 0,
        Head = 1,
        UseHead = 2,
    }
}
