/*
 * Converts values between their typed form and a text form using one shared format provider,
 * German culture by default. GetInternalValue parses through GenericParser.
 * GetStringForInternalValue formats numbers and dates. It also checks that dates survive a round
 * trip and logs an error when they don't.
 */
using valreza.AF.Common.Logging;
using System;
using System.Globalization;
using valreza.AF.Common.Parser;

namespace valreza.Learning.Domain.ValueObjects.ValueLists
{
    public static class ValueRowDataParser
    {
        #region Private Fields

        private static readonly ILog _log = LogManager.GetLogger(typeof(ValueRowDataParser));
   
        /// <summary>
        /// Static and shared by every caller in the process. Replacing it through
        /// SetDefaultFormatProvider changes how all later formatting and parsing treat decimal
        /// separators and date order.
        /// </summary>
        private static IFormatProvider _defaultFormatProvider = new CultureInfo(1031); // de-DE

        #endregion Private Fields

        #region Public Methods

        public static IFormatProvider GetFormatProvider()
        {
            return _defaultFormatProvider;
        }

        public static void SetDefaultFormatProvider(IFormatProvider formatProvider)
        {
            // Rejects null, so GetFormatProvider always returns a usable provider.
            _defaultFormatProvider = formatProvider ?? throw new ArgumentNullException(nameof(formatProvider));
        }

        /// <summary>
        /// Extension method on any object. Parsing uses whatever provider is current at the time of
        /// the call, so text must be produced and parsed under the same provider.
        /// </summary>
        public static T GetInternalValue<T>(this object internalValue)
        {
            var formatProvider = GetFormatProvider();
            var valueToken = GenericParser.InternalValueParser<T>(internalValue, formatProvider);
            return valueToken;
        }

        /// <summary>
        /// decimal, double and DateTime values are formatted with the shared provider. Any other
        /// value uses its own ToString, and null becomes an empty string.
        /// </summary>
        public static string GetStringForInternalValue(object valueFromImport)
        {
            string text;

            if (valueFromImport is decimal)
            {
                var formatProvider = GetFormatProvider();
                var valueText = ((decimal)valueFromImport).ToString(formatProvider);
                text = valueText;
            }
            else if (valueFromImport is double)
            {
                var formatProvider = GetFormatProvider();
                var valueText = ((double)valueFromImport).ToString(formatProvider);
                text = valueText;
            }
            else if (valueFromImport is DateTime)
            {
                var formatProvider = GetFormatProvider();
                var valueDate = (DateTime)valueFromImport;
                var valueText = valueDate.ToString(formatProvider);
                text = valueText;
                // Parses the text back and compares it to the original. The default date format
                // drops fractions of a second, so a DateTime with milliseconds does not
                // round-trip. That case is only logged; the text is still returned.
                var backDate = GenericParser.InternalValueParser<DateTime>(text, formatProvider);
                if (!Equals(valueDate, backDate))
                {
                    _log.Error($"{valueDate} != {backDate}");
                }
            }
            else
            {
                text = valueFromImport?.ToString() ?? "";
            }

            // Debug logging is skipped for blank results, such as those from null input.
            if (!string.IsNullOrWhiteSpace(text))
            {
                _log.DebugFormat("'{0}' as '{1}'", valueFromImport, text);
            }

            return text;
        }

        #endregion Public Methods
    }
}
