/*
 * Turns free-form date text into a "dd.mm.yyyy" string, or null when it cannot. Normalize
 * uppercases the input and passes it to each DateFormatNormalizer delegate in a list, returning
 * the first non-empty result. GermanFormat is the only delegate in that list. GermanFormat cleans
 * the text, matches day, month and year, and hands the numbers to BuildDateString. BuildDateString
 * range-checks the numbers, zero-pads them and expands two-digit years. Parse failures come back
 * as null rather than as exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using valreza.AF.Core;
using valreza.Learning.Domain;
using valreza.Learning.Core.Services;

namespace valreza.Recognition.Learning
{
    public static class DateNormalizationLearning
    {
        #region Private Methods

        /// <summary>
        /// Yields a value only when the cleaned text is one or two digits, a separator, one or two
        /// digits, a separator, and two to four digits. For example "3 / 7 / 85" becomes "3/7/85",
        /// then "3.7.85", then BuildDateString(3, 7, 85).
        /// </summary>
        private static string GermanFormat(string dateString)
        {
            string normalizedDate = null;

            try
            {
                string tmpDateString = Regex.Replace(dateString, @"\s", "");
                // Each non-digit becomes its own dot, so the separator must be a single character:
                // "3//7/85" turns into "3..7.85" and does not match.
                tmpDateString = Regex.Replace(tmpDateString, @"[^0-9]", ".");
                // A three-digit year such as "850" matches this pattern but is later rejected by
                // BuildDateString's year range.
                string strRegex = @"^([0-9]{1,2})\.([0-9]{1,2})\.([0-9]{2,4})$";
                Match matched = Regex.Match(tmpDateString, strRegex);
                if (matched.Success)
                {
                    normalizedDate = BuildDateString(Convert.ToInt32(matched.Groups[1].Value)
                                , Convert.ToInt32(matched.Groups[2].Value)
                                , Convert.ToInt32(matched.Groups[3].Value));
                }

                    
                // Runs only when the first attempt produced nothing, for example when
                // BuildDateString rejected the numbers.
                if (string.IsNullOrEmpty(normalizedDate))
                {
                     matched = Regex.Match(tmpDateString, strRegex);
                     if (matched.Success)
                     {
                         normalizedDate = BuildDateString(Convert.ToInt32(matched.Groups[1].Value)
                                     , Convert.ToInt32(matched.Groups[2].Value)
                                     , Convert.ToInt32(matched.Groups[3].Value));
                     }
                     if (string.IsNullOrEmpty(normalizedDate))
                     {
                         matched = Regex.Match(tmpDateString, strRegex);
                         if (matched.Success)
                         {
                             normalizedDate = BuildDateString(Convert.ToInt32(matched.Groups[1].Value)
                                         , Convert.ToInt32(matched.Groups[2].Value)
                                         , Convert.ToInt32(matched.Groups[3].Value));
                         }
                         if (string.IsNullOrEmpty(normalizedDate))
                         {
                             matched = Regex.Match(tmpDateString, strRegex);
                             if (matched.Success)
                             {
                                 normalizedDate = BuildDateString(Convert.ToInt32(matched.Groups[1].Value)
                                             , Convert.ToInt32(matched.Groups[2].Value)
                                             , Convert.ToInt32(matched.Groups[3].Value));
                             }
                         }
                     } 
                }
            }
            catch (FormatException )
            {
                // A conversion failure is reported the same way as a non-matching string, as null.
                normalizedDate = null;
            }
            catch (OverflowException )
            {
                normalizedDate =  null;
            }

            return normalizedDate;

        }

        #endregion

        /// <summary>
        /// Normalizes a date value.
        /// </summary>
        /// <param name="dateString">The date to normalize.</param>
        /// <returns>If normalizing is succeeded the normalized date value will be returned
        /// otherwise the return value is null.</returns>
        public static string Normalize(string dateString)
        {

            // The normalizers are tried in list order, and the first non-empty result wins.
            List<DateFormatNormalizer> day = new List<DateFormatNormalizer>();
            day.Add(new DateFormatNormalizer(DateNormalizationLearning.GermanFormat));
            string normalizedValue = null;

            // dateString must not be null, because ToUpper is called on it directly.
            dateString = dateString.ToUpper();

            foreach (DateFormatNormalizer normalizerFunction in day)
            {
                normalizedValue = normalizerFunction(dateString);
                // An empty result counts as failure, the same as null, so the next normalizer is
                // tried.
                if (!string.IsNullOrEmpty(normalizedValue))
                {
                    return normalizedValue;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds date string in from day, month and year parameters.
        /// </summary>
        /// <param name="day">The day to build date value from.</param>
        /// <param name="month">The month to build date value from.</param>
        /// <param name="year">The year to build date value from.</param>
        /// <returns>The date string catenated from day, month and year values.</returns>
        /// <remarks>Day, month and year are validated on inside.
        /// If any of the values are invalid null will be returned.</remarks>
        private static string BuildDateString(int day, int month, int year)
        {
            string normalizedDate = null;
            // The day is only checked against 1 to 31, not against the month's length. A
            // four-digit year must fall between 1900 and the current year. A two-digit year must
            // be 1 to 99, so "00" is rejected.
            if (day > 0 && day <= 31 && month > 0 && month <= 12 && (((year >= 1900 && year <= DateTime.Now.Year) || (year > 0 && year <= 99))))
            {
                string aday = "";
                if (day < 10)
                    aday = "0" + day.ToString();
                else
                    aday = day.ToString();
                string amonth = "";
                if (month < 10)
                    amonth = "0" + month.ToString();
                else
                    amonth = month.ToString();
                string ayear = "";
                if (year >= 1900)
                    ayear = year.ToString();
                else if ((year + 2000) <= DateTime.Now.Year)    
                {
                    // Single-digit years need the extra zero: 7 becomes "2007", not "207".
                    if (year < 10)
                        ayear = "200" + year.ToString();
                    else
                        ayear = "20" + year.ToString();
                }
                else
                {
                    if (year < 10)
                        ayear = "190" + year.ToString();
                    else
                        ayear = "19" + year.ToString();
                }

                // The result always has a two-digit day, a two-digit month and a four-digit year:
                // (3, 7, 85) gives "03.07.1985".
                normalizedDate = aday + "." + amonth + "." + ayear;
            }
            return normalizedDate;
        }
    }
}
