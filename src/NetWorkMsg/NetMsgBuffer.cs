/*
 * A window of Used bytes from Offset in Data; Clear empties it while keeping Data.
 */
namespace NetWorkMsg
{
    public class NetMsgBuffer
    {
        public byte[] Data;
        public int Offset;
        public int Used;
        public void Clear()
        {
            Offset = 0;
            Used = 0;
        }
    }
}
