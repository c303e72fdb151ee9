/*
 * Counterpart whose UnPack takes a StringIntputStream; it shares its name with
 * NetWorkMsg.IUnPackable.
 */
namespace StringMsg
{
    public interface IUnPackable
    {
        void UnPack(StringIntputStream stream);
    }
}
