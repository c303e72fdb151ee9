/*
 * Requires Pack, PackableId and its own UnPackableId, a second id beside the packing one.
 */
namespace NetWorkMsg
{
    public interface IServerCallbackable : IIdPackable, IPackable
    {
        uint UnPackableId { get; }
    }
}
