/*
 * Extension helpers for the parsers. IsNumberType tells whether a value's runtime type is one of
 * six numeric types. FixDecimalSeparator swaps ',' and '.' when a point comes last, so the text
 * fits a culture that uses ',' as decimal separator.
 */
using System;
using System.Collections.Generic;

namespace valreza.AF.Common.Parser
{
    public static class NumberHelper
    {
        #region Methods

        public static bool IsNumberType(this object internalValue)
        {
            if (internalValue == null) return false;

            var typesToCheck = new List<Type>();
            typesToCheck.Add(typeof(decimal));
            typesToCheck.Add(typeof(double));
            typesToCheck.Add(typeof(float));
            typesToCheck.Add(typeof(short));
            typesToCheck.Add(typeof(int));
            typesToCheck.Add(typeof(long));

            Type type = internalValue.GetType();

            foreach (Type typeToCheck in typesToCheck)
            {
                // Only an exact type match counts, so byte, uint, ulong and other numeric types
                // give false.
                if (type == typeToCheck) return true;
            }

            return false;
        }

        public static string FixDecimalSeparator(this string input)
        {
            if (string.IsNullOrEmpty(input)) return input;

            int posOfLastComma = input.LastIndexOf(",");
            int posOfLastPoint = input.LastIndexOf(".");

            // '§' holds the commas during the swap. "1,000.5" becomes "1.000,5", while "1.000,5"
            // or text without a point stays as it is.
            if (posOfLastPoint > posOfLastComma)
            {
                // statt "," wird "." als Separator genutzt
                input = input.Replace(',', '§');
                input = input.Replace('.', ',');
                input = input.Replace('§', '.');
            }

            return input;
        }

        #endregion
    }
}
