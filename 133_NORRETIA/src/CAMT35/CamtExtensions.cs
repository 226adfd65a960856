using System.Linq;
using valreza.CAMT35.Models;

namespace valreza.CAMT35
{
    /// <summary>
    /// Reads balances and entries of a camt.053 statement in the terms of the MT940 export: "C"/"D"
    /// for credit and debit, and a booking text of the party names followed by the purpose lines.
    /// </summary>
    public static class CamtExtensions
    {
        public static string GetDebitCreditIdentifier(this CashBalance8 balance)
        {
            return ToIdentifier(balance.CdtDbtInd);
        }

        public static string GetDebitCreditIdentifier(this ReportEntry10 entry)
        {
            return ToIdentifier(entry.CdtDbtInd);
        }

        public static decimal GetTransactionAmount(this ReportEntry10 entry)
        {
            return entry.Amt.Value;
        }

        public static string GetCurrency(this ReportEntry10 entry)
        {
            return entry.Amt.Ccy;
        }

        public static string GetBookingText(this ReportEntry10 entry)
        {
            var text = string.Join(" ", entry.RltdPtyNames.Concat(entry.Ustrd));
            return string.IsNullOrEmpty(text) ? entry.AddtlNtryInf ?? string.Empty : text;
        }

        private static string ToIdentifier(CreditDebitCode code)
        {
            return code == CreditDebitCode.DBIT ? "D" : "C";
        }
    }
}
