/*
 * Three egg states; None is 2, not 0, so the default is Identify.
 */
namespace UI.Egg
{
    public enum EggStateType
    {
        Identify = 0,
        Analysis = 1,
        None = 2,
    }
}
