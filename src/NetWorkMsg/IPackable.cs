/*
 * Declares one method, Pack, which receives a System.IO.MemoryStream from its caller.
 */
using System.IO;

namespace NetWorkMsg
{
    public interface IPackable
    {
        void Pack(MemoryStream stream);
    }
}
