/*
 * Compression choices, Unknown by default: none, TIFF G4, or three JPEG quality levels.
 */
namespace valreza.Imaging.Common
{
    public enum CompressionType
    {
        Unknown = 0,
        None,
        Tiffg4,
        JpgHighQuality,
        JpgMiddleQuality,
        JpgLowQuality
    }
}
