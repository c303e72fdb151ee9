/*
 * Three fighter positions numbered Left 0 to Right 2.
 */
namespace   NetMsg
{
    public enum FighterPos
    {
        Left = 0,
        Centre,
        Right,
    }
}
