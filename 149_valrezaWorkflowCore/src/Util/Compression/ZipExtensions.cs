/*
 * Turns any object into zlib-compressed bytes through BinarySerializer and back again. UnzipObject
 * only reverses ZipObject's output, and the caller must cast the result to the expected type.
 */
using Ionic.Zlib;
using valreza.AF.Common.Serialization;

namespace valreza.Workflow.Core.Util.Compression
{
    /// <summary>
    /// Binary serialization with Ionic (DotNetZip) zlib compression (CompressionEngine.Ionic).
    /// </summary>
    public static class ZipExtensions
    {
        public static byte[] ZipObject(this object obj)
        {
            return ZlibStream.CompressBuffer(BinarySerializer.Serialize(obj));
        }

        public static object UnzipObject(this byte[] compressed)
        {
            return BinarySerializer.Deserialize(ZlibStream.UncompressBuffer(compressed));
        }
    }
}
