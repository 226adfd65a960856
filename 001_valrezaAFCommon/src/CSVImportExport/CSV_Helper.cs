/*
 * Converts CSV text values to DateTime or decimal for the reader, returning null for blank input
 * so the caller can store it as is.
 */
using System;
using System.Globalization;

namespace valreza.AF.Common.CSVImportExport
{
    public static class CSV_Helper
    {
        /// <summary>
        /// Parse String to Datetime-Object
        /// </summary>
        /// <param name="strValue"></param>
        /// <param name="field"></param>
        /// <returns>DateTime or Null</returns>
        public static object ParseDateTime(string strValue, CSVImportExportField field)
        {
            object result = null;
            if (!string.IsNullOrWhiteSpace(strValue))
            {
                CultureInfo culture = CultureInfo.InvariantCulture;
                if (!string.IsNullOrWhiteSpace(field.Format))
                {
                    // With a Format the text must match it exactly in the invariant culture. A
                    // mismatch throws, as does unparsable text in the branch below.
                    result = DateTime.ParseExact(strValue, field.Format, culture);
                }
                else
                {
                    result = DateTime.Parse(strValue, culture);
                }
            }
            return result;
        }

        public static object ParseDecimal(CSVImportExportField field, string orgStrValue)
        {
            object result = null;
            if (!string.IsNullOrWhiteSpace(orgStrValue))
            {
                // The sign is taken from any '-' in the text, and every '+' and '-' is removed
                // before parsing.
                bool negative = orgStrValue.Contains("-");

                string v = orgStrValue.Replace("+", "").Replace("-", "");
                if (field.DecimalDigits > 0)
                {
                    var kommaSeparator = ",";
                    if (!v.Contains(kommaSeparator))
                    {
                        // Without a comma, the digits are read as scaled by DecimalDigits. With 2,
                        // "1234" becomes "12,34", and "5" is padded to "005" and becomes "0,05".
                        v = v.PadLeft(field.DecimalDigits + 1, '0');
                        v = v.Insert(v.Length - field.DecimalDigits, kommaSeparator);
                    }
                }

                // Parsed with the culture created from 1031; the sign found earlier is applied
                // afterwards.
                var d = decimal.Parse(v, new CultureInfo(1031));
                if (negative)
                {
                    d = d * decimal.MinusOne;
                }

                result = d;
            }
            return result;
        }

    }
}
