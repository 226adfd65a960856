/*
 * Works out a text file's encoding from its byte order mark. When no mark matches, it falls back
 * to the caller's default, or to Encoding.Default when that is null. Detect delegates to the
 * StreamReader approach. DetectByFirstBytes reads five bytes itself, compares them against fixed
 * marks and logs a warning when none match. GetEncoding maps an encoding name to an Encoding, with
 * blank names giving Encoding.Default.
 */
using System;
using System.IO;
using System.Text;
using valreza.AF.Common.Logging;


namespace valreza.CaptureThis.Common.Tools
{
    public static class EncodingHelper
    {
        public static Encoding Detect(string srcFile, Encoding defaultEncoding)
        {
            return DetectByStreamReader(srcFile, defaultEncoding);
        }

        public static Encoding DetectByFirstBytes(string srcFile, Encoding defaultEncoding)
        {
            if (srcFile == null) throw new ArgumentNullException("srcFile");
            if (defaultEncoding == null) defaultEncoding = Encoding.Default;
            Encoding encodingOfFile;
            // For files shorter than five bytes the unread positions stay zero, so the comparisons
            // run against zeros instead of throwing.
            byte[] fileStart = ReadFirstBytes(srcFile);
            // Checks run top to bottom and the first match wins; for example, EF BB BF at the
            // start returns UTF8.
            if (fileStart[0] == 0xEF && fileStart[1] == 0xBB && fileStart[2] == 0xBF)
            {
                encodingOfFile = Encoding.UTF8;
            }
            else if (fileStart[0] == 0xfe && fileStart[1] == 0xff)
            {
                encodingOfFile = Encoding.BigEndianUnicode;
            }
            else if (fileStart[0] == 0xff && fileStart[1] == 0xfe)
            {
                encodingOfFile = Encoding.Unicode;
            }
            else if (fileStart[0] == 0 && fileStart[1] == 0 && fileStart[2] == 0xfe && fileStart[3] == 0xff)
            {
                encodingOfFile = Encoding.UTF32;
            }
            else if (fileStart[0] == 0x2b && fileStart[1] == 0x2f && fileStart[2] == 0x76)
            {
                encodingOfFile = Encoding.UTF7;
            }
            else
            {
                // The warning only reports that no mark matched; the fallback encoding is still
                // returned.
                _log.Warn("Can not detect Encoding for File " + srcFile);
                encodingOfFile = defaultEncoding;
            }
            return encodingOfFile;
        }

        public static Encoding DetectByStreamReader(string srcFile, Encoding defaultEncoding)
        {
            if (srcFile == null) throw new ArgumentNullException("srcFile");
            if (defaultEncoding == null) defaultEncoding = Encoding.Default;
            // With BOM detection enabled, the reader keeps the default encoding unless the file
            // starts with a recognised byte order mark.
            using (var reader = new StreamReader(srcFile, defaultEncoding, true))
            {
                // CurrentEncoding reflects BOM detection only after a read, so Peek forces the
                // first buffer fill.
                reader.Peek();
                return reader.CurrentEncoding;
            }
        }

        private static byte[] ReadFirstBytes(string srcFile)
        {
            var fileStart = new byte[5];
            using (var stream = new FileStream(srcFile, FileMode.Open, FileAccess.Read))
            {
                stream.Read(fileStart, 0, fileStart.Length);
                stream.Close();
            }
            return fileStart;
        }

        public static Encoding GetEncoding(string headerNameOfEncoding)
        {
            Encoding encoding = Encoding.Default;

            if (!string.IsNullOrWhiteSpace(headerNameOfEncoding))
            {
                // Unknown names make Encoding.GetEncoding throw; no fallback is applied here.
                encoding = Encoding.GetEncoding(headerNameOfEncoding);
            }

            return encoding;
        }

        private static readonly ILog _log = LogManager.GetLogger(typeof(EncodingHelper));
    }
}
