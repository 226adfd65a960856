using valreza.CaptureThis.Common.Presentation;
using System;
using System.Globalization;

namespace valreza.ElectronicDataInterchange.Parser
{
    /// <summary>
    /// Parses a value and outputs a <see cref="DateTime"/> object.
    /// </summary>
    [DisplayName("Datum")]
    public class DateParser : IEdiParser
    {
        /// <summary>
        /// Parses the given <paramref name="valueToParse"/> in the format yyyy-MM-dd or yyyyMMdd if possible.
        /// </summary>
        /// <param name="valueToParse"></param>
        /// <returns>Date object or null if valueToParse is not a valid date.</returns>
        public object Parse(string valueToParse)
        {
            if (string.IsNullOrEmpty(valueToParse))
            {
                return null;
            }

            // The dashed format is tried first. An eight-digit value such as 20240131 fails it and
            // falls through to the compact format, giving 31 January 2024.
            if (DateTime.TryParseExact(valueToParse, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var parsedDate))
            {
                return parsedDate;
            }

            // Exact matching rejects time parts, other separators and impossible dates such as
            // 20230230, so these return null rather than throwing.
            if (DateTime.TryParseExact(valueToParse, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out parsedDate))
            {
                return parsedDate;
            }

            return null;
        }
    }
}
