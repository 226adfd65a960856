/*
 * Converts an object's text to a nullable int. It tries integer text first, then decimal text
 * truncated toward zero, then Convert.ToInt32. Null or blank text gives null.
 */
using System;

namespace valreza.AF.Common.Parser
{
    public static class IntegerNullParser
    {
        #region Methods

        public static int? Parse(object input)
        {
            int? result = null;

            if (input != null)
            {
                string inputString = input.ToString();
                if (string.IsNullOrWhiteSpace(inputString) == false)
                {
                    if (int.TryParse(inputString, out int inputInteger))
                    {
                        result = inputInteger;
                        return result;
                    }

                    if (decimal.TryParse(inputString, out decimal inputDecimal))
                    {
                        result = (int) inputDecimal;
                        return result;
                    }

                    // This is reached only after both parses failed, so Convert.ToInt32 throws
                    // here rather than returning null.
                    result = Convert.ToInt32(inputString);
                }
            }

            return result;
        }

        #endregion
    }
}
