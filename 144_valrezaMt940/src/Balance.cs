using System;
using System.Globalization;
namespace valreza.Mt940
{
    public class Balance
    {
        public string DebitCreditIdentifier;
        public string BookingDate;
        public string Currency;
        public string Amount;

        /// <summary>
        /// Expects the field text after the tag: one-letter D/C mark, six-digit YYMMDD date,
        /// three-letter currency, then the amount, e.g. "C230131EUR1234,5". The amount is parsed
        /// with a comma or period as decimal mark and stored with a comma and two decimals, e.g. "1234,50".
        /// </summary>
        public Balance(string line)
        {
            DebitCreditIdentifier = line.Substring(0, 1);
            BookingDate = line.Substring(1, 6);
            Currency = line.Substring(7, 3);
            var lineValue = line.Substring(10);
            var numValue = decimal.Parse(lineValue.Replace(",", "."), CultureInfo.InvariantCulture);
            Amount = numValue.ToString("0.00").Replace(".", ",");
        }


        /// <summary>
        /// Two-digit years are placed in 2000–2099; an unparsable part becomes 0 and makes the
        /// DateTime constructor throw.
        /// </summary>
        public DateTime GetBookingDate()
        {
            //year
            int.TryParse(BookingDate.Substring(0, 2), out var year);
            //month
            int.TryParse(BookingDate.Substring(2, 2), out var month);
            //day
            int.TryParse(BookingDate.Substring(4, 2), out var day);
            return new DateTime(year + 2000, month, day);
        }
        /// <summary>
        /// Maps D to S and C to H; any other mark is returned unchanged.
        /// </summary>
        public string ConvertDebitCreditIdentifier()
        {

            if (DebitCreditIdentifier.Equals("D"))  return "S";
            return DebitCreditIdentifier.Equals("C") ? "H" : DebitCreditIdentifier;
        }

        public override string ToString()
        {
            return Amount;
        }
    }
}
