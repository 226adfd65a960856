/*
 * Compresses and decompresses byte arrays with GZip entirely in memory. After either direction it
 * logs both sizes and their ratio when debug logging is enabled.
 */
using System.IO;
using System.IO.Compression;
using System.Text;
using valreza.AF.Common.Logging;

namespace valreza.AF.Common.Tools;

public class ByteArrayCompressor : IByteArrayCompressor
{
    private static readonly ILog _log = LogManager.GetLogger(typeof(ByteArrayCompressor));

    public byte[] UnzipArray(byte[] zipped)
    {
        using GZipStream gzipStream = new(new MemoryStream(zipped), CompressionMode.Decompress);

        using MemoryStream resultStream = new();

        gzipStream.CopyTo(resultStream);

        byte[] unzipped = resultStream.ToArray();

        ShowDebugInfo(unzipped, zipped);

        return unzipped;
    }

    public byte[] ZipArray(byte[] unzipped)
    {
        using MemoryStream inputStream = new(unzipped);

        using MemoryStream outputStream = new();

        // The GZip stream is disposed before ToArray so that its last block and footer are written
        // to outputStream; reading earlier would give a truncated archive.
        using (GZipStream gzipStream = new(outputStream, CompressionMode.Compress))
        {
            inputStream.CopyTo(gzipStream);
        }

        byte[] zipped = outputStream.ToArray();

        ShowDebugInfo(unzipped, zipped);

        return zipped;
    }

    private static void ShowDebugInfo(byte[] unzipped, byte[] zipped)
    {
        // The check avoids formatting sizes when debug output is off.
        if (_log.IsDebugEnabled)
        {
            var debugInfo = new StringBuilder();
            debugInfo.AppendFormat("Zipped  : {0} ", ByteToHumanReadableSize.ConvertByteLengthToHumanReadableSize(zipped.Length));
            debugInfo.AppendFormat("Unzipped: {0} ", ByteToHumanReadableSize.ConvertByteLengthToHumanReadableSize(unzipped.Length));
            // The rate is unzipped length over zipped length as a percentage, so 1000 bytes
            // compressed to 250 logs 400%.
            debugInfo.AppendFormat("Rate: {0:0.##}% ", (double)unzipped.Length / zipped.Length * 100.0);
            _log.Debug(debugInfo);
        }
    }
}
