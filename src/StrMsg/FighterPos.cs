/*
 * Three fighter positions, Left 0, Centre 1 and Right 2, in left-to-right order.
 */
namespace StrMsg
{
    public enum FighterPos
    {
        Left = 0,
        Centre = 1,
        Right = 2,
    }
}
