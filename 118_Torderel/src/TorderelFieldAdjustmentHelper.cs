/*
 * Normalizes booking period values and limits invoice dates to the end of the booking period. An
 * invoice date after the last day of the period month is replaced by that day, while parse
 * failures are logged and leave the date unchanged. Year and month are validated strictly and
 * throw on bad input, and a two-digit year gets the current century prefixed.
 */
using System;
using valreza.AF.Common.Logging;
using System.Text.RegularExpressions;

namespace Torderel
{
    public static class TorderelFieldAdjustmentHelper
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(TorderelFieldAdjustmentHelper));

        public static string AdjustInvoiceDate(string invoiceDate, string periodYear, string periodMonth)
        {
            if (string.IsNullOrWhiteSpace(invoiceDate))
            {
                _log.WarnFormat("Rechnungsdatum ist leer");
                // A blank date is returned as given, with only a warning.
                return invoiceDate;
            }

            var newInvoiceDate = invoiceDate;
            try
            {
                var invoiceDateValue = DateTime.Parse(invoiceDate);
                // The text "1.<month>.<year>" is parsed with the current culture, so month "6" and
                // year "2012" read as the first of June only under a day-first culture.
                var yearMonth = DateTime.Parse("1." + periodMonth + "." + periodYear);
                // Dates on or before the first of the period month are returned unchanged.
                // Otherwise, for example, invoice 15.07.2012 with period 6/2012 exceeds the month
                // end 30.06.2012 and is replaced by it, while 20.06.2012 stays as it is.
                if (invoiceDateValue > yearMonth)
                {
                    var days = DateTime.DaysInMonth(yearMonth.Year, yearMonth.Month);
                    var endOfMonthDate = new DateTime(yearMonth.Year, yearMonth.Month, days);
                    if (invoiceDateValue > endOfMonthDate)
                    {
                        // ToShortDateString uses the current culture, so the returned text can be
                        // formatted differently from the input.
                        newInvoiceDate = endOfMonthDate.ToShortDateString();
                        _log.InfoFormat("Adjust Invoice Date {0} to {1}", invoiceDate, newInvoiceDate);
                    }

                }
            }
            catch (Exception exception)
            {
                // An unparsable date, month or year ends here and the original invoice date is
                // returned.
                _log.ErrorFormat("Error at AdjustingInvoiceDate: {0} {1} {2} {3}", invoiceDate, periodYear, periodMonth, exception.Message);
            }

            return newInvoiceDate;
        }

        public static string AdjustPeriodYear(string year)
        {
            if (string.IsNullOrEmpty(year))
            {
                throw new InvalidOperationException("Das Buchungsjahr konnte nicht ermittelt werden.");
            }

            if (year.Length == 2)
            {
                // The first two digits of the current year are prefixed; in a year starting with
                // 20, "12" becomes "2012".
                year = DateTime.Now.Year.ToString().Substring(0, 2) + year;
            }

            // Only four-digit years from 1000 to 2999 pass, so "123" or "12345" throw here.
            if (!Regex.IsMatch(year, "^[12][0-9]{3}$"))
            {
                throw new FormatException("Das Buchungsjahr muss eine 4 stellige Jahreszahl sein.");
            }

            return year;
        }

        public static string AdjustPeriodMonth(string month)
        {
            if (string.IsNullOrEmpty(month))
            {
                throw new InvalidOperationException("Der Buchungsmonat konnte nicht ermittelt werden.");
            }

            if (month.StartsWith("0"))
            {
                // Only one leading zero is removed: "06" becomes "6", "010" becomes "10" and
                // passes, and "00" becomes "0" and fails below.
                month = month.Substring(1);
            }

            // Accepts 1 to 9, or 10 to 12.
            if (!Regex.IsMatch(month, "^[1-9]$|^1[0-2]$"))
            {
                throw new FormatException("Der Buchungsmonat muss eine Zahl zwischen 1 und 12 sein.");
            }

            return month;
        }
    }
}
