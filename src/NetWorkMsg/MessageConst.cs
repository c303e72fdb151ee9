/*
 * Two int constants; being const, their values are baked into callers when compiled.
 */
namespace NetWorkMsg
{
    public static class MessageConst
    {
        public const int StreamBufferSize = 65536; // 流缓存区大小
        public const int MessageHeadSize = 2; // 消息头大小
    }
}
