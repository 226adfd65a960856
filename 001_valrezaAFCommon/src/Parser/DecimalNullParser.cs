/*
 * Converts an object to a nullable decimal. Numeric CLR values are converted directly. Text is
 * parsed with the given format provider; without one, it is first normalised by
 * FixDecimalSeparator and then parsed with the German (Germany) culture. Unparsable text or null
 * input gives null.
 */
using System;
using System.Globalization;

namespace valreza.AF.Common.Parser
{
    public static class DecimalNullParser
    {
        #region Properties

        private static CultureInfo _defaultCultureForParse;

        /// <summary>
        /// Created on first use; the private setter can replace it.
        /// </summary>
        private static CultureInfo DefaultCultureForParse
        {
            get
            {
                if (_defaultCultureForParse == null)
                {
                    _defaultCultureForParse = new CultureInfo(1031); // Deutsch (Deutschland)
                }

                return _defaultCultureForParse;
            }
            set { _defaultCultureForParse = value; }
        }

        #endregion

        #region Methods

        public static decimal? Parse(object input)
        {
            return Parse(input, null);
        }

        public static decimal? Parse(object input, IFormatProvider formatProvider)
        {
            decimal? result = null;

            if (input != null)
            {
                if (NumberHelper.IsNumberType(input))
                {
                    result = Convert.ToDecimal(input);
                    return result;
                }

                string inputString = input?.ToString() ?? "";
                // With a provider, a parse failure gives null without falling back to the German
                // path.
                if (formatProvider != null && decimal.TryParse(inputString, NumberStyles.Any, formatProvider, out decimal resultParse))
                {
                    result = resultParse;
                }
                else if (formatProvider == null)
                {
                    // Example: "1,234.56" becomes "1.234,56", which the German culture reads as
                    // 1234.56.
                    inputString = NumberHelper.FixDecimalSeparator(inputString);

                    if (decimal.TryParse(inputString, NumberStyles.Any, DefaultCultureForParse, out decimal resultParse2))
                    {
                        result = resultParse2;
                    }
                }
            }

            return result;
        }

        #endregion
    }
}
