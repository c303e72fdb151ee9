/*
 * Declares one method, UnPack, which receives a System.IO.MemoryStream from its caller.
 */
using System.IO;

namespace NetWorkMsg
{
    public interface IUnPackable
    {
        void UnPack(MemoryStream stream);
    }
}
