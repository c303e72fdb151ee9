/*
 * Character creation outcomes: Succ (0) or already created.
 */
namespace NetMsg
{
    public enum CreateResult
    {
        Succ = 0,    //创建成功
        Again, //角色创建过了
    }
}
