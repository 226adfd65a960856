/*
 * Compares money amounts as text by normalising both strings to decimals and testing them for
 * equality.
 */
using System;
using System.Text.RegularExpressions;

namespace valreza.AF.Common.Comparer
{
    [Serializable]
    public class AmountComparer : ComparerBase
    {
        /// <summary>
        /// trys to find ',' and '.' to convert the '.' into a ',',
        /// in addition it removes eur from a string
        /// eg. 20.25 = 20,25
        ///     20.250.000,26 = 20250000,26
        /// </summary>
        /// <param name="amount"></param>
        /// <returns></returns>
        private decimal? ConvertAmount(string amount)
        {
            if (amount == null)
                return null;
            // Removes euro and dollar signs, spaces, a trailing "EUR" or "EURO" and "Yen",
            // ignoring case.
            amount = Regex.Replace(amount, @"[€$ ]|EUR(O)?$|Yen", "", RegexOptions.IgnoreCase);

            // Drops one trailing character after two decimal digits, e.g. "20.25-" becomes
            // "20.25".
            if (Regex.IsMatch(amount, @"(\.|,)[0-9]{2}.$"))
                amount = amount.Substring(0, amount.Length - 1);

            // A dot followed by exactly two final digits is taken as the decimal point. Commas are
            // removed and the dot becomes a comma, e.g. "1,234.56" becomes "1234,56".
            if (Regex.IsMatch(amount, @"\.[0-9]{2}$"))
            {
                if (amount.IndexOf(',') > -1)
                    amount = amount.Replace(",", "");
                amount = amount.Substring(0, amount.Length - 3) + "," + amount.Substring(amount.Length - 2, 2);
            }

            decimal d;
            // Parsing follows the current thread culture's separators. Unparseable text yields
            // null.
            if (decimal.TryParse(amount, out d))
                return d;

            return null;
        }
        /// <summary>
        /// safe converter if missed ',','.' adds it and converts it into decimal
        /// </summary>
        /// <param name="amount">string containing double value</param>
        /// <returns>null if cant convert decimal</returns>
        private decimal? ConvertAmountSafe(string amount)
        {
            if (amount == null)
                return null;
            amount = Regex.Replace(amount, @"[€$ ]|EUR(O)?$|Yen", "", RegexOptions.IgnoreCase);

            // Same normalisation as above, but without dropping a trailing character after the
            // decimals.
            if (Regex.IsMatch(amount, @"\.[0-9]{2}$"))
            {
                if (amount.IndexOf(',') > -1)
                    amount = amount.Replace(",", "");
                amount = amount.Substring(0, amount.Length - 3) + "," + amount.Substring(amount.Length - 2, 2);
            }

            decimal d;
            if (decimal.TryParse(amount, out d))
                return d;

            return null;
        }
        /// <summary>
        /// Returns 0 only when both strings parse to the same value. Unequal or unparseable input
        /// gives -1, and a positive result never occurs.
        /// </summary>
        public override int Compare(string referenceWord, string wordFromRecognition)
        {
            decimal? currencyValue1 = ConvertAmountSafe(referenceWord);
            decimal? currencyValue2 = ConvertAmountSafe(wordFromRecognition);
            if (currencyValue1 == null || currencyValue2 == null)
                return -1;

            if (currencyValue1 == currencyValue2)
                return 0;

            return -1;
        }

        /// <summary>
        /// Behaves the same as Compare.
        /// </summary>
        public int CompareEUR(string x, string y)
        {
            decimal? currencyValue1 = ConvertAmountSafe(x);
            decimal? currencyValue2 = ConvertAmountSafe(y);
            if (currencyValue1 == null || currencyValue2 == null)
                return -1;

            if (currencyValue1 == currencyValue2)
                return 0;

            else return -1;
        }
    }
}
