/*
 * Converts an object's text to a nullable DateTime with DateTime.TryParse under the current
 * culture; null input or unparsable text gives null.
 */
using System;

namespace valreza.AF.Common.Parser
{
    public static class DateTimeNullParser
    {
        #region Methods

        public static DateTime? Parse(object input)
        {
            DateTime? result = null;

            if (input != null)
            {
                if (DateTime.TryParse(input.ToString().ToLower(), out DateTime resultParse))
                {
                    result = resultParse;
                }
            }

            return result;
        }

        #endregion
    }
}
