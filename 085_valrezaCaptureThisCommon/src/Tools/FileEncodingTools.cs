/*
 * Guesses a file's encoding from its first four bytes and returns ASCII when no byte order mark is
 * recognised.
 */
using System.IO;
using System.Text;

namespace valreza.CaptureThis.Common.Tools
{
    public static class FileEncodingTools
    {
        public static Encoding GetEncoding(string filename)
        {
            byte[] bom = new byte[4];
            using (FileStream file = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                // Files shorter than four bytes leave the remaining array entries zero, and they
                // are compared as such.
                file.Read(bom, 0, 4);
            }

            // Analyze the byte order mark characters.
            if (bom[0] == 0x2b && bom[1] == 0x2f && bom[2] == 0x76) return Encoding.UTF7;
            if (bom[0] == 0xef && bom[1] == 0xbb && bom[2] == 0xbf) return Encoding.UTF8;
            // This four-byte check must run before the two-byte FF FE check below, otherwise
            // UTF-32 little-endian files would be returned as UTF-16 little-endian.
            if (bom[0] == 0xff && bom[1] == 0xfe && bom[2] == 0 && bom[3] == 0) return Encoding.UTF32; //UTF32LE 
            if (bom[0] == 0xff && bom[1] == 0xfe) return Encoding.Unicode; //UTF16LE 
            if (bom[0] == 0xfe && bom[1] == 0xff) return Encoding.BigEndianUnicode; //UTF16BE 
            // UTF32Encoding(true, true) is the big-endian UTF-32 encoding that emits a byte order
            // mark.
            if (bom[0] == 0 && bom[1] == 0 && bom[2] == 0xfe && bom[3] == 0xff) return new UTF32Encoding(true, true); //UTF32BE

            // No byte order mark found: fall back to ASCII
            return Encoding.ASCII;
        }
    }
}
