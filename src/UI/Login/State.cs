/*
 * Two two-member enums; UP and Normal are 0, so each is its default.
 */
namespace UI.Login
{
    public enum State
    {
        UP = 0,
        Down = 1,
    }

    public enum CaptionType
    {
        Normal = 0,
        Special = 1,
    }
}
