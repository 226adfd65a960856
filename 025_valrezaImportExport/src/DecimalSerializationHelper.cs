/*
 * Rounds decimal or int values to a fixed number of fractional digits by formatting them with the
 * invariant "n" format and parsing the text back, optionally turning negatives positive first.
 */
namespace valreza.ImportExport
{
    using System.Globalization;

    public static class DecimalSerializationHelper
    {
        public static decimal WithTwoDecimals(this decimal d, bool toPositive = false)
        {
            return WithNDecimals(d, 2, toPositive);
        }

        public static decimal WithNDecimals(this decimal d, int n, bool toPositive = false)
        {
            if (toPositive)
            {
                if (d < 0)
                {
                    d *= -1;
                }
            }

            // For 1234.567 and n = 2 this gives "1,234.57"; NumberStyles.Any accepts the group
            // separator when parsing back, and 5 comes back as 5.00 with its scale kept.
            var s = d.ToString("n" + n, CultureInfo.InvariantCulture);

            return decimal.Parse(s, NumberStyles.Any, CultureInfo.InvariantCulture);
        }

        public static decimal WithTwoDecimals(this int x, bool toPositive = false)
        {
            return WithNDecimals(x, 2, toPositive);
        }

        public static decimal WithNDecimals(this int x, int n, bool toPositive = false)
        {
            return WithNDecimals((decimal) x, n, toPositive);
        }
    }
}
