/*
 * Reads the linker timestamp from a PE file's header and turns it into a local build date. The
 * parameterless overload passes the calling assembly's file to the path overload. That overload
 * checks the path, reads the first 2048 bytes and follows the header offset stored at byte 60. It
 * then reads the 32-bit seconds count eight bytes past that offset.
 */
using System;
using System.IO;

namespace valreza.AF.Common.Tools
{
    public static class BuildDateTool
    {
        /// <summary>
        /// Retrieves the date compiled of the assembly
        /// if the Assembly does not reference itself
        /// </summary>
        /// <example>RetrieveLinkerTimestamp(typeof(SomeClassNotInThisAssembly).Assembly.Location);</example>
        public static DateTime RetrieveLinkerTimestamp()
        {
            // GetCallingAssembly names the assembly whose code called this method, so the date is
            // that of the caller's file, not of this library.
            return RetrieveLinkerTimestamp(System.Reflection.Assembly.GetCallingAssembly().Location);
        }

        /// <summary>
        /// Retrieves the linker timestamp.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns>Compile Date</returns>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="FileNotFoundException"></exception>
        public static DateTime RetrieveLinkerTimestamp(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException(nameof(filePath));
            }

            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException(filePath);
            }
            const int peHeaderOffset = 60;
            const int linkerTimestampOffset = 8;
            byte[] bytes = new byte[2048];
            Stream fileStream = null;
            try
            {
                fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                fileStream.Read(bytes, 0, 2048);
            }
            finally
            {
                fileStream?.Close();
            }
            // The offset must leave twelve bytes before the end of the buffer, or ToInt32 throws;
            // an offset of 128 reads the timestamp from bytes 136 to 139.
            int headerPos = BitConverter.ToInt32(bytes, peHeaderOffset);
            int linkerTimestamp = BitConverter.ToInt32(bytes, headerPos + linkerTimestampOffset);

            DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0);
            DateTime epochGmtOffset = epoch.AddSeconds(linkerTimestamp);
            // Only the whole hours of the local offset are added, so at +05:30 the result moves by
            // 5 hours.
            epochGmtOffset = epochGmtOffset.AddHours(TimeZone.CurrentTimeZone.GetUtcOffset(epochGmtOffset).Hours);
            return epochGmtOffset;
        }
    }
}
