/*
 * Extends IPackable with a uint PackableId; implementers supply Pack and the id.
 */
namespace NetWorkMsg
{
    public interface IIdPackable : IPackable
    {
        uint PackableId { get; }
    }
}
