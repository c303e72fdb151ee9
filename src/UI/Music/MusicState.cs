/*
 * Three music states; Lock is 0, so an unset state reads as Lock.
 */
namespace UI.Music
{
    public enum MusicState
    {
        Lock = 0,
        Stop = 1,
        Play = 2,
    }
}
