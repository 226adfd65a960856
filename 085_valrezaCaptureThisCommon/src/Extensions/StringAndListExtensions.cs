using System;
using System.Collections.Generic;
using System.Net;
using valreza.CaptureThis.Common.Tools;

namespace valreza.CaptureThis.Common.Extensions
{
    /// <summary>
    /// Small helpers for texts written to the database and the debug output.
    /// </summary>
    public static class StringAndListExtensions
    {
        /// <summary>
        /// Bytes the text takes in the encoding (UTF-16 when none is given).
        /// </summary>
        public static int GetByteLength(this string text, System.Text.Encoding encoding = null)
        {
            return (encoding ?? System.Text.Encoding.Unicode).GetByteCount(text ?? string.Empty);
        }

        /// <summary>
        /// The longest start of the text that fits into maxBytes in the encoding (UTF-16 when none is given).
        /// </summary>
        public static string TrimToMaxBytes(this string text, int maxBytes, System.Text.Encoding encoding = null)
        {
            if (string.IsNullOrEmpty(text) || maxBytes <= 0)
            {
                return string.Empty;
            }
            var length = text.Length;
            while (length > 0 && text.Substring(0, length).GetByteLength(encoding) > maxBytes)
            {
                length--;
            }
            return text.Substring(0, length);
        }

        /// <summary>
        /// An archive id is a document id: a Guid.
        /// </summary>
        public static bool IsArchiveId(this string text)
        {
            Guid guid;
            return !string.IsNullOrWhiteSpace(text) && Guid.TryParse(text.Trim(), out guid);
        }

        /// <summary>The text cut to the length of its nvarchar column; null stays null.</summary>
        public static string TrimToMaxSqlNVarCharLength(this string text, int maxLength)
        {
            return text != null && text.Length > maxLength ? text.Substring(0, maxLength) : text;
        }

        /// <summary>The text in consecutive parts of at most blockLength characters.</summary>
        public static List<string> SplitStringInBlocks(this string text, int blockLength)
        {
            var blocks = new List<string>();
            for (var i = 0; text != null && i < text.Length; i += blockLength)
            {
                blocks.Add(text.Substring(i, Math.Min(blockLength, text.Length - i)));
            }
            return blocks;
        }

        public static void WriteLine4Debug(this string message, bool addTime = true)
        {
            DebugCTTools.WriteLine4Debug(message, addTime);
        }

        /// <summary>True for a server name that means this machine (".", "(local)", localhost, its name or a loopback address).</summary>
        public static bool IsLocal(this string server)
        {
            if (string.IsNullOrWhiteSpace(server)) return false;
            var host = server.Split('\\', ',')[0].Trim();
            return host == "." || host.Equals("(local)", StringComparison.OrdinalIgnoreCase) || host.Equals("localhost", StringComparison.OrdinalIgnoreCase)
                   || host.Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase)
                   || (IPAddress.TryParse(host, out var address) && IPAddress.IsLoopback(address));
        }

        public static bool IsNullOrZero<T>(this ICollection<T> collection)
        {
            return collection == null || collection.Count == 0;
        }
    }
}
