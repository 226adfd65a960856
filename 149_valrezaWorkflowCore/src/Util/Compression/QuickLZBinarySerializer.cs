using K4os.Compression.LZ4;
using valreza.AF.Common.Serialization;

namespace valreza.Workflow.Core.Util.Compression
{
    /// <summary>
    /// Binary serialization with fast LZ compression (CompressionEngine.QuickLZ); the LZ block is written by the served LZ4 package.
    /// </summary>
    public static class QuickLZBinarySerializer
    {
        public static byte[] ZipObject(object obj)
        {
            return LZ4Pickler.Pickle(BinarySerializer.Serialize(obj));
        }

        public static object UnzipObject(byte[] compressed)
        {
            return BinarySerializer.Deserialize(LZ4Pickler.Unpickle(compressed));
        }
    }
}
