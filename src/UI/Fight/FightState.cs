/*
 * Fight stages 0 to 3; Init is the default and End the highest.
 */
namespace UI.Fight
{
    public enum FightState
    {
        Init = 0,
        Wait = 1,
        Running = 2,
        End = 3,
    }
}
