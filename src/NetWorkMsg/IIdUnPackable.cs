/*
 * Extends IUnPackable with a uint UnPackableId; implementers supply UnPack and the id.
 */
namespace NetWorkMsg
{
    public interface IIdUnPackable : IUnPackable
    {
        uint UnPackableId { get; }
    }
}
