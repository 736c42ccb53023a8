/*
 * Zlib option enums for flush kind, compress or decompress direction and strategy, plus internal
 * deflate block states, deflate flavors and stream formats.
 */
namespace MelnoFen.Decompression.Zlib
{
    public enum FlushType { None = 0, Partial, Sync, Full, Finish };

    public enum CompressionMode { Compress, Decompress }

    public enum CompressionStrategy { Default = 0, Filtered = 1, HuffmanOnly = 2 }
    
    internal enum BlockState { NeedMore = 0, BlockDone, FinishStarted, FinishDone }
    internal enum DeflateFlavor { Store, Fast, Slow }
    internal enum ZlibStreamFlavor { ZLIB = 1950, DEFLATE = 1951, GZIP = 1952 }
}
