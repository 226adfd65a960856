/*
 * Copies one stream into another in 16 KB chunks until Read returns zero, and closes neither
 * stream.
 */
using System.IO;

namespace valreza.AF.Common.Tools
{
    public static class CopyToExtension
    {
        public static void CopyTo(this Stream input, Stream output)
        {
            var buffer = new byte[16384];
            int count;

            while ((count = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, count);
            }
        }
    }
}
