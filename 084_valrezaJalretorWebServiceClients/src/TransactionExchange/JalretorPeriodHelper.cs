/*
 * Converts between DateTime values and "MM.yyyy" posting-period strings, for example March 2024 as
 * "03.2024". Parsing returns null for blank input or months above 13. It maps month 13 to 31
 * December of that year. Any other failure is rethrown as a FormatException that wraps the cause.
 */
namespace valreza.Jalretor.WebServiceClients.TransactionExchange
{
    using System;

    public static class JalretorPeriodHelper
    {
        public static string FormatPostingPeriod(DateTime buchungsPeriode)
        {
            return string.Format("{0:00}.{1:0000}", buchungsPeriode.Month, buchungsPeriode.Year);
        }

        public static DateTime? ParsePostingPeriod(string period)
        {
            if (string.IsNullOrWhiteSpace(period))
                return null;

            try
            {
                string[] periodArray = period.Split('.');
                var month = int.Parse(periodArray[0]);
                var year = int.Parse(periodArray[1]);
                // "13.2023" returns 31 Dec 2023. Input without a dot, non-numeric parts, or month
                // 0 make the split, parse or DateTime constructor throw, which ends up as a
                // FormatException.
                if (month == 13)
                {
                    return new DateTime(year, 12, 31);
                }

                if (month > 13)
                    return null;

                return new DateTime(year, month, 1);
            }
            catch (Exception exception)
            {
                throw new FormatException(period + " can not parsed!", exception);
            }
        }
    }
}
