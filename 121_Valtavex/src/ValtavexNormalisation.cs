/*
 * Normalizes a document number into a four-character year, a hyphen, and a number that starts with
 * "23". Normalize removes spaces, then tries its rules in a fixed order and returns at the first
 * match. The rules cover values that are already hyphenated, a year given without the hyphen, a
 * bare number with no year, and extra characters around a hyphenated value. Input that matches no
 * rule comes back space-stripped but otherwise unchanged. Exceptions are logged and never
 * rethrown.
 */
using valreza.AF.Common.Logging;
using System;

namespace Valtavex
{
    public class ValtavexNormalisation
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ValtavexNormalisation));
        #region Invoice

        private const int InvoiceNoLengthSince2017 = 8;
        private const int InvoiceNoLengthPre2017 = 7;
        private const string SplittChar = "-";
        private const string InvoiceNoLastPartStartCondition = "23";
        /// <summary>
        /// Each rule below returns early, so the order of the checks decides which form wins when a
        /// value fits more than one.
        /// </summary>
        public string Normalize(string belegnummerDokument, DateTime? belegDatum)
        {
            try
            {
                // Null or whitespace input is returned exactly as given, without stripping spaces.
                if (string.IsNullOrWhiteSpace(belegnummerDokument))
                {
                    return belegnummerDokument;
                }
                belegnummerDokument = belegnummerDokument.Replace(" ", "");
                // lengthEin and lengthVier are both 12, lengthZwei is 11 and lengthDrei is 13.
                // These cover a year plus an 8-digit number with no hyphen (12), a year plus a
                // 7-digit number with a hyphen (12), a year plus 7 digits with no hyphen (11), and
                // a year plus 8 digits with a hyphen (13).
                int lengthEin = InvoiceNoLengthSince2017 + 4;
                int lengthZwei = lengthEin - 1;
                int lengthDrei = lengthEin + 1;
                int lengthVier = lengthZwei + 1;
                // A length of 12 or 13 with a hyphen at index 4 is taken as already normalized,
                // e.g. "2017-23345678".
                if ((belegnummerDokument.Length == lengthVier || belegnummerDokument.Length == lengthDrei) && belegnummerDokument.Substring(4, 1) == SplittChar)
                {
                    return belegnummerDokument;
                }

                // The length test (at least seven characters) runs first and short-circuits, so
                // Substring(4, 2) cannot run past the end.
                var condition1 = belegnummerDokument.Length > InvoiceNoLengthPre2017 - 1 && belegnummerDokument.Substring(4, 2) == InvoiceNoLastPartStartCondition;
                var condition2 = (belegnummerDokument.Length == lengthEin || belegnummerDokument.Length == lengthZwei) && condition1;
                if (condition2)
                {
                    // For example, "20152334567" (11 characters, with "23" at index 4) becomes
                    // "2015-2334567".
                    return belegnummerDokument.Insert(4, SplittChar);
                }
                // A bare 7- or 8-character number starting with "23" gets a year prefix.
                if ((belegnummerDokument.Length == InvoiceNoLengthPre2017 || belegnummerDokument.Length == InvoiceNoLengthSince2017) && belegnummerDokument.StartsWith(InvoiceNoLastPartStartCondition))
                {
                    // A missing date, DateTime.MinValue or DateTime.MaxValue falls back to the
                    // current year, so the result then depends on the clock.
                    if (!belegDatum.HasValue || belegDatum == DateTime.MinValue || belegDatum == DateTime.MaxValue)
                    {
                        return belegnummerDokument.Insert(0, DateTime.Now.Year.ToString() + SplittChar);
                    }
                    return belegnummerDokument.Insert(0, belegDatum.Value.Year.ToString() + SplittChar);
                }

                // For example, "1236542015-2334567" (18 characters) splits into "1236542015" and
                // "2334567". The year keeps its last four characters, "2015", and the result is
                // "2015-2334567".
                if (belegnummerDokument.Length > lengthEin && belegnummerDokument.Contains("-"))
                {
                    try
                    {
                        String[] yearAndPre2017 = belegnummerDokument.Split('-');
                        // With more than one hyphen the split yields more than two parts, and the
                        // value falls through unchanged.
                        if (yearAndPre2017.Length == 2)
                        {
                            string year = yearAndPre2017[0];
                            // A first part shorter than four characters is used whole as the year.
                            if (year.Length >= 4)
                                year = year.Substring(year.Length - 4, 4);
                            string invoiceNumber = yearAndPre2017[1];
                            // The year picks the truncation length: seven characters for 2014 to
                            // 2016, eight otherwise. Shorter numbers are not padded.
                            if (IsPre2017_7DigiitInvoiceNo(year))
                            {
                                if (invoiceNumber.Length >= InvoiceNoLengthPre2017)
                                {
                                    invoiceNumber = invoiceNumber.Substring(0, InvoiceNoLengthPre2017);
                                }
                            }
                            else
                            {
                                if (invoiceNumber.Length >= InvoiceNoLengthSince2017)
                                {
                                    invoiceNumber = invoiceNumber.Substring(0, InvoiceNoLengthSince2017);
                                }
                            }
                            // The rebuilt value is returned only when the number begins with "23";
                            // otherwise control falls through to the final return.
                            if (invoiceNumber.StartsWith(InvoiceNoLastPartStartCondition))
                                return year + SplittChar + invoiceNumber;
                        }
                    }
                    catch (Exception e)
                    {
                        _log.Error(e);
                    }
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
            // Reached when no rule matched or after a logged exception. It returns the
            // space-stripped value once stripping has run.
            return belegnummerDokument;
        }

        /// <summary>
        /// True only for the exact strings "2014", "2015" and "2016".
        /// </summary>
        private static bool IsPre2017_7DigiitInvoiceNo(string year)
        {
            return year == "2016" || year == "2015" || year == "2014";
        }
        #endregion
    }
}
