/*
 * Formats a byte count with 1024-sized steps from B to GB and at most two decimals.
 */
namespace valreza.AF.Common.Tools;

public static class ByteToHumanReadableSize
{
    public static string ConvertByteLengthToHumanReadableSize(this int numberOfBytes)
    {
        return ConvertByteLengthToHumanReadableSize((long)numberOfBytes);
    }

    public static string ConvertByteLengthToHumanReadableSize(this long numberOfBytes)
    {
        string[] suf =
        {
            "B",
            "KB",
            "MB",
            "GB"
        };
        double num = numberOfBytes;
        int current = 0;

        // The loop stops at GB for larger values: 1536 gives "1.5 KB", and 5 TB gives "5120 GB".
        while (num >= 1024.0 && current + 1 < suf.Length)
        {
            current++;
            num /= 1024.0;
        }

        return $"{num:0.##} {suf[current]}";
    }
}
