/*
 * Turns an object into a nullable bool by its lowercased ToString text. It accepts anything
 * bool.TryParse accepts, plus fixed German and English yes and no words, "1" and "x" for true, and
 * "0" for false. Null input or any other text yields defaultValue.
 */
using System;

namespace valreza.AF.Common.Parser
{
    public static class BoolNullParser
    {
        #region Methods

        public static bool? Parse(object input, bool? defaultValue = null)
        {
            // Example: Parse("maybe", false) returns false, and Parse(null) returns null.
            bool? result = defaultValue;

            if (input != null)
            {
                // Lowercasing lets "JA", "Yes" or "X" match the lowercase literals below;
                // bool.TryParse itself ignores case anyway.
                string inputString = input.ToString().ToLower();
                if (bool.TryParse(inputString, out bool resultParse))
                {
                    result = resultParse;
                }
                else if (inputString == "j")
                {
                    result = true;
                }
                else if (inputString == "1")
                {
                    result = true;
                }
                else if (inputString == "ja")
                {
                    result = true;
                }
                else if (inputString == "y")
                {
                    result = true;
                }
                else if (inputString == "yes")
                {
                    result = true;
                }
                else if (inputString == "x")
                {
                    result = true;
                }
                else if (inputString == "n")
                {
                    result = false;
                }
                else if (inputString == "nein")
                {
                    result = false;
                }
                else if (inputString == "0")
                {
                    result = false;
                }
                else if (inputString == "no")
                {
                    result = false;
                }
            }

            return result;
        }

        #endregion
    }
}
