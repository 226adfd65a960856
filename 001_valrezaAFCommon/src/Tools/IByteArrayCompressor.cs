/*
 * Zips one byte array into another and unzips it back.
 */
using System.IO.Compression;

namespace valreza.AF.Common.Tools
{
    public interface IByteArrayCompressor
    {
        byte[] UnzipArray(byte[] zipped);

        byte[] ZipArray(byte[] unzipped);
    }
}
