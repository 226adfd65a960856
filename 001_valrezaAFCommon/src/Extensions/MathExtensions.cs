/*
 * Converts OCR-read amount text into decimals, and rounds and compares numeric values.
 * ConvertAmount applies an ordered series of regex repairs for misread characters, stray symbols
 * and mixed separators. It then parses the text using the given culture's currency rules, and both
 * other overloads feed into it. Round implements four rounding modes and has a nullable wrapper.
 * The IsSimilar family tests whether values lie within a tolerance of each other.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using valreza.AF.Common.PageOcr;

namespace valreza.AF.Common.Extensions
{
    public static class MathExtensions
    {
        #region Methods

        /// <summary>
        /// Converts the  item.text to decimal value, depending on the CultureInfo settings.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="ci">Defines the culture that should be used throughout this method.</param>
        /// <returns></returns>
        public static decimal? ConvertAmount( this OcrItem item, CultureInfo ci )
        {
            return ConvertAmount(item.Text, ci);
        }

        /// <summary>
        /// Converts the amounts based on the given cultur settings.
        /// </summary>
        /// <param name="amount"></param>
        /// <param name="ci">Defines the culture that should be used throughout this method.</param>
        /// <returns>Returns <see cref="Nullable{T}"/> type of <see cref="decimal"/> which value is depending on the CultureInfo.</returns>
        public static decimal? ConvertAmount( this string amount, CultureInfo ci )
        {
            decimal result;
            try
            {
                // Any exception raised during the repairs or parsing is swallowed by the catch
                // below and yields null, and so does text that still fails to parse.
                if(amount == null )
                {
                    return null; 
                }
                //Special cases: fix common OCR misreadings
                if (Regex.IsMatch(amount, @"B[,.]\d{2}"))
                {
                    // A B in front of a separator and two digits is read as 8, so 1B,50 becomes
                    // 18,50.
                    amount = amount.Replace("B,", "8,");
                    amount = amount.Replace("B.", "8.");
                }
                // Trailing noise after a two-digit fraction is dropped: 12,50E becomes 12,50, and
                // on the next rule 123,45_ becomes 123,45.
                if (Regex.IsMatch(amount, @"^\d{1,5},[0-9]{2}E$"))
                    amount = amount.Replace("E", "");
                if (Regex.IsMatch(amount, @"^\d{1,3},\d{2}_$"))
                    amount = amount.Replace("_", "");
                // A semicolon read in place of the decimal comma after a thousands group, as in
                // 1'234;56, becomes a comma.
                if (Regex.IsMatch(amount, @"^\d'?( )?\d{3}(\;)\d{2}$"))
                    amount = amount.Replace(";", ",");
                if (Regex.IsMatch(amount, @"^\d{1,5},\$\d$"))
                    amount = amount.Replace("$", "5");
                // A second decimal zero misread as C, D or ( is restored, so 12,0C and 12.0C both
                // become 12,00.
                if (Regex.IsMatch(amount, @"^\d{1,5}[,.]0(C|D|\()$"))
                {
                    amount = amount.Replace(",0C", ",00");
                    amount = amount.Replace(",0D", ",00");
                    amount = amount.Replace(",0(", ",00");
                    amount = amount.Replace(".0C", ",00");
                    amount = amount.Replace(".0D", ",00");
                    amount = amount.Replace(".0(", ",00");
                }
                if (Regex.IsMatch(amount, @"^\d{1,5},[0-9](D)$"))
                    amount = amount.Replace("D", "0");
                if (Regex.IsMatch(amount, @"[,.]\d{2}N$"))
                    amount = amount.TrimEnd( 'N');
                if (Regex.IsMatch(amount, @"^\d{1,5},\$\d$"))
                    amount = amount.Replace("$", "5");
                // Dashes in place of the cents mean zero, so 12,-- and 12.- become 12,00.
                if (Regex.IsMatch(amount, @"^\d{1,5}[,.]-?-$"))
                    amount = Regex.Replace(amount, @"[,.]-?-", ",00");
                if (Regex.IsMatch(amount, @"^\d{1,5}[,.]\d{2,3}\*\*?$"))
                    amount = amount.TrimEnd('*');
                // Apostrophe or space thousands grouping is removed, so 1'234.56 becomes 1234.56.
                if (Regex.IsMatch(amount, @"^\d'( )?\d{3}(\.|\,)\d{2}$"))
                    amount = amount.Replace("'", "").Replace(" ", "");
                //we don't want more than one separator
                if (Regex.IsMatch(amount, @"^\d{1,4}[,.]{2}\d{2,3}"))
                {
                    // Doubled separators collapse to one, so 12,,50 becomes 12,50.
                    amount = Regex.Replace(amount, @"[,]{2}", ",");
                    amount = Regex.Replace(amount, @"[.]{2}", ".");
                }
                // A low double quotation mark read for the comma is replaced by a comma.
                if (Regex.IsMatch(amount, @"^\d{1,4}[„]\d{2,3}"))
                    amount = Regex.Replace(amount, @"„", ",");
                // One or two trailing lower-case letters after the fraction are cut, so 12,50ab
                // becomes 12,50. Text ending in o is excluded.
                if (Regex.IsMatch(amount, @"^\d{1,4}[,.]\d{2,3}[a-z]{1,2}$") && !Regex.IsMatch(amount, @"[o]{1,2}$"))
                    amount = Regex.Replace(amount, @"[a-z]{1,2}$", "");
                // Spaces around the separator are closed up, so 12 , 50 becomes 12,50.
                if (Regex.IsMatch(amount, @"^\d{1,4} ?[,.] ?\d{2,3}$"))
                    amount = amount.Replace(" ", "");
                //"S" could only be a "5" in number strings
                amount = amount.Replace("S", "5");
                //remove a trailing % sym
                amount = amount.TrimEnd('%');
                //Handle Comma in Thousands Separator
                if (Regex.IsMatch(amount, @"^\d{1,2}\,\d{3}\,\d{2}$"))
                {
                    // Two commas, as in 1,234,56, are read as a thousands comma plus a decimal
                    // comma. The last ,dd is found from the right, the commas before it are
                    // removed, and it is appended again, giving 1234,56.
                    var matches = Regex.Match(amount, @"\,\d{2}$", RegexOptions.RightToLeft);
                    amount = amount.Substring(0, matches.Index).Replace(",", "");
                    amount += matches.Value;
                }
                // These rules apply only for German (LCID 1031) or LCID 0, and only the first
                // matching branch runs.
                if (ci.LCID == 1031 || ci.LCID == 0)
                {
                    //Remove last 0 on  ,X00
                    if (Regex.IsMatch(amount, @"(,)[0-9][0]{2}$"))
                    {
                        // A three-digit fraction ending in 00 loses its last zero, so 12,500
                        // becomes 12,50. This also keeps the later three-digit thousands rule from
                        // firing.
                        amount = amount.Substring(0, amount.Length - 1);
                    }
                    else if (Regex.IsMatch(amount, @"^(\d{1}\.?)\d{3}( )?\,( )?[0-9]{2}$"))  // 1.234,56
                    {
                        // Text in the 1.234 ,56 style only has its spaces removed, and the point
                        // stays as the thousands separator.
                        amount = amount.Replace(" ", "");
                    }
                    else if (Regex.IsMatch(amount, @"^\d{1,3}\;\d{2}$"))
                    {
                        amount = amount.Replace(";", ",");
                    }
                    else if (Regex.IsMatch(amount, @"^\d{1,3}( )?\,( )?[0-9]{2}$")) //123,56
                    {
                        amount = amount.Replace(" ", "");
                    }
                    else if (Regex.IsMatch(amount, @"( )[0-9]{2}$")) // 123 56
                    {
                        // A space before the last two digits is taken as the decimal separator, so
                        // 123 56 becomes 123,56.
                        amount = amount.Substring(0, amount.Length - 3) + "," + amount.Substring(amount.Length - 2, 2);
                    }
                    else if (Regex.IsMatch(amount, @"0(,)[0-9]{2}[0]$")) // 0,950 => 0,95
                    {
                        // Drops a trailing zero after two decimals, so 0,950 becomes 0,95.
                        amount = amount.Substring(0, amount.Length - 1);
                    }
                    else if (Regex.IsMatch(amount, @"^0(,)[0-9]{3}$")) // 0,334
                    {
                        // A zero with three decimals, such as 0,334, is parsed at once. This skips
                        // the later rule that would treat ,334 as a thousands group. A parse
                        // failure here is caught and gives null.
                        return decimal.Parse(amount, ci);;
                    }
                    else if (Regex.IsMatch(amount, @"^\d{2}\.\d$"))
                    {
                        // Two integer digits with one decimal use a point, so 12.5 becomes 12,5.
                        amount = amount.Replace('.', ',');
                    }
                }
                // A single digit on each side of a point, as in 2.2, is read as a decimal and
                // becomes 2,2.
                if (Regex.IsMatch(amount, @"^\d\.\d$"))
                //2.2
                {
                    amount = amount.Replace(".", ",");
                }
                // remove punctuations, spaces etc.
                amount = Regex.Replace(amount, @"[€£$ ]|EUR(O)?$|Yen|GBP|", "", RegexOptions.IgnoreCase);
                // Currency symbols, spaces and currency words were just removed, with EUR or EURO
                // only at the end and ignoring case. Now a separator followed by exactly three
                // final digits is treated as a thousands separator and dropped: 1.234 and 1,234
                // both become 1234.
                if (Regex.IsMatch(amount, @"(\.|,)[0-9]{3}$"))
                {
                    amount = amount.Substring(0, amount.Length - 4) + amount.Substring(amount.Length - 3, 3);
                }

                // Comma thousands with a point decimal, such as 1,234.56, become 1234,56.
                if (Regex.IsMatch(amount, @"^\d{1,2}\,[0-9]{3}\.\d{1,2}$"))
                {
                    amount = amount.Replace(",", "").Replace(".", ",");
                }
                //convert decimal point to comma
                if (Regex.IsMatch(amount, @"\.[0-9]{2}-?$"))
                {
                    // A point before two final digits is the decimal point. Any comma is then a
                    // thousands separator and is removed, a trailing minus moves to the front, and
                    // the point becomes the culture's currency decimal separator. For German,
                    // 4,283.32- becomes -4283,32.
                    if (amount.IndexOf(',') > -1)
                    {
                        //e.g. 4,283.32 (where , is thousand separator, has to be removed)
                        amount = amount.Replace(",", "");
                    }
                    if (amount.EndsWith("-"))
                    {
                        amount = amount.TrimEnd('-');
                        amount = "-" + amount;
                    }
                    amount = amount.Substring(0, amount.Length - 3) + ci.NumberFormat.CurrencyDecimalSeparator + amount.Substring(amount.Length - 2, 2);
                }

                //remove string end at amounts
                if (Regex.IsMatch(amount, @"^\d{1,4}(\.|,)\d{2}[a-züöä]{1,6}\.?$", RegexOptions.IgnoreCase))
                {
                    // A unit word after the amount is cut off, so 12,50Stk. becomes 12,50.
                    amount = Regex.Match(amount, @"^\d{1,4}(\.|,)\d{2}").Value;
                }

                //replace a single decimal point by a comma (e.g 12.5 -> 12,5)
                if (Regex.IsMatch(amount, @"^\d{1,4}(\.)\d{1}$", RegexOptions.IgnoreCase))
                {
                    // A point before one final decimal, after at most four integer digits, becomes
                    // a comma, so 12.5 becomes 12,5.
                    amount = amount.Replace(".", ",");
                }

                // NumberStyles.Currency allows the culture's currency symbol, group and decimal
                // separators, a leading or trailing sign, and parentheses.
                if (decimal.TryParse(amount, NumberStyles.Currency, ci, out result))
                {
                    return result;
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Matches of unitRegex are removed first. A null amount makes Regex.Replace throw here
        /// instead of returning null.
        /// </summary>
        public static decimal? ConvertAmount( this string amount, CultureInfo ci, string unitRegex)
        {
            // remove punctuations, spaces etc.
            amount = Regex.Replace(amount, unitRegex, "");
            return ConvertAmount(amount, ci);
        }
 


        /// <summary>
        /// Normal uses Math.Round's default banker's rounding, Mercantile rounds halves away from
        /// zero, Down takes the floor and Up the ceiling at the scaled position. For example, 2.345
        /// gives 2.34 with Normal and 2.35 with Mercantile, 2.349 Down gives 2.34, 2.341 Up gives
        /// 2.35, and -2.341 Down gives -2.35.
        /// </summary>
        public static decimal Round( this decimal decimalValue, int decimals = 2, RoundingMode mode = RoundingMode.Mercantile)
        {
            decimal ret;

            // Above 1e26, Down and Up switch to rounding halves away from zero instead of scaling,
            // because multiplying by 10^decimals could pass decimal's maximum of about 7.9e28.
            if (decimalValue > 100000000000000000000000000m)
            {
                if (mode == RoundingMode.Down || mode == RoundingMode.Up)
                {
                    ret = Math.Round(decimalValue, decimals, MidpointRounding.AwayFromZero);
                    return ret;
                }
            }

            switch (mode)
            {
                case RoundingMode.Normal:
                    ret = Math.Round(decimalValue, decimals);
                    break;

                case RoundingMode.Mercantile:
                    ret = Math.Round(decimalValue, decimals, MidpointRounding.AwayFromZero);
                    break;

                case RoundingMode.Down:
                    {
                        var pow = Math.Pow(10, decimals);
                        // Scales by 10^decimals, floors toward negative infinity, then scales
                        // back.
                        ret = Math.Floor(decimalValue * (decimal)pow) / (decimal)pow;
                        break;
                    }
                case RoundingMode.Up:
                    {
                        double pow = Math.Pow(10, decimals);
                        ret = Math.Ceiling(decimalValue * (decimal)pow) / (decimal)pow;
                        break;
                    }
                default:
                    throw new NotSupportedException(mode.ToString());
            }

            return ret;
        }
        /// <summary>
        /// Null is passed through. Otherwise the call goes to the decimal overload with the same
        /// arguments.
        /// </summary>
        public static decimal? Round( this decimal? decimalValue, int decimals = 2, RoundingMode mode = RoundingMode.Mercantile)
        {
            decimal? ret = null;

            if (decimalValue != null)
            {
                ret = decimalValue.Value.Round( decimals, mode);
            }

            return ret;
        }
        public static int GetPercent( this int countAllElements, int currentIndex )
        {
            if (countAllElements == 0)
                return 0;

            // The result is truncated, so 50 of 200 gives 25 and 1 of 3 gives 33. A total of zero
            // returns 0 before any division.
            return (int)((decimal)currentIndex / (decimal)countAllElements * 100);
        }

        /// <summary>
        /// Gets the distance to the specified number.
        /// </summary>
        /// <param name="b">The b.</param>
        /// <param name="a">a.</param>
        /// <returns></returns>
        public static int GetDistance(this int b, int a)
        {
            return Math.Abs(a - b);
        }

        /// <summary>
        /// Determines whether [is similar] [the specified b].
        /// </summary>
        /// <param name="b">The first value.</param>
        /// <param name="a">a.</param>
        /// <param name="tolerance">The tolerance.</param>
        /// <returns>
        ///   <c>true</c> if [is similar] [the specified b]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsSimilar(this int b, int a, int tolerance = 0)
        {
            // The default tolerance of 0 means only exact equality counts.
            return (Math.Abs(a - b) <= tolerance);
        }

        public static bool IsSimilar(this double b, double a, double tolerance)
        {
            return (Math.Abs(a - b) <= tolerance);
        }

        public static bool IsSimilar(this decimal b, decimal a, decimal tolerance)
        {
            return (Math.Abs(a - b) <= tolerance);
        }

        public static bool IsSimilar(this decimal? b, decimal? a, decimal tolerance = 0.01m)
        {
            // If either value is null the pair is not similar, even when both are null. The
            // default tolerance is 0.01.
            if(a == null || b == null)
            {
                return false;
            }
            return (Math.Abs(a.Value - b.Value) <= tolerance);
        }

        public static bool IsSimilarWithoutSign(this decimal b, decimal a, decimal tolerance)
        {
            // Compares magnitudes only, so -5 and 5 are similar at any tolerance.
            return (Math.Abs(Math.Abs(a) - Math.Abs(b)) <= tolerance);
        }

        public static bool IsSimilarWithoutSign(this decimal? b, decimal? a, decimal tolerance)
        {
            if(a == null || b == null)
            {
                return false;
            }
            return (Math.Abs(Math.Abs(a.Value) - Math.Abs(b.Value)) <= tolerance);
        }

        /// <summary>
        /// Determines whether [is similar] [the specified b].
        /// </summary>
        /// <param name="b">The first value.</param>
        /// <param name="ints">Collection of values.</param>
        /// <param name="tolerance">The tolerance.</param>
        /// <returns>
        ///   <c>true</c> if [is similar] [the specified ints]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsSimilar(this int b, int[] ints, int tolerance)
        {
            // Returns true at the first element within tolerance of b. An empty array gives false.
            foreach (int i in ints)
            {
                if (Math.Abs(i - b) <= tolerance)
                    return true;
            }
            return false;
        }

        public static bool IsNumeric(this String value)
        {
            try
            {
                int val;
                // Int32.TryParse uses the current culture and accepts integers only, so 1.5,
                // values beyond the int range and null all give false.
                return Int32.TryParse(value, out val);
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion
    }
}
