/*
 * Like NetWorkMsg.IPackable, but Pack takes a StringOutputStream; code using both namespaces must
 * qualify the name.
 */
namespace StringMsg
{
    public interface IPackable
    {
        void Pack(StringOutputStream stream);
    }
}
