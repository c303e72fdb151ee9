/*
 * Six property kinds, HP 0 through Attack 5; HP is the default.
 */
namespace UI
{
    public enum PropertyType
    {
        HP = 0,
        Exp = 1,
        Lv = 2,
        Frendship = 3,
        Happy = 4,
        Attack = 5,
    }
}
