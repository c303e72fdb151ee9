/*
 * Three task item kinds; Gift is 0 and therefore the default value.
 */
namespace NetMsg
{
    public enum TaskItemType
    {
        Gift = 0,
        Equip = 1,
        Food = 2,
    }
}
