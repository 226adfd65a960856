using valreza.CaptureThis.Common.Presentation;
using System.Globalization;

namespace valreza.ElectronicDataInterchange.Parser
{
    /// <summary>
    /// Parses a value and outputs a <see cref="decimal"/> object.
    /// </summary>
    [DisplayName("Dezimalwert")]
    public class DecimalParser : IEdiParser
    {
        /// <summary>
        /// Parses the given <paramref name="valueToParse"/> as a decimal value.
        /// </summary>
        /// <param name="valueToParse"></param>
        /// <returns>Decimal value if parsing was successful; otherwise, null.</returns>
        public object Parse(string valueToParse)
        {
            // NumberStyles.Number with the invariant culture accepts "1,234.56" as 1234.56, with
            // the comma as a group separator. "1234,56" also parses, as 123456, not as a decimal
            // comma. Null, empty or invalid input returns null.
            if (decimal.TryParse(valueToParse, NumberStyles.Number, CultureInfo.InvariantCulture, out var parsedValue))
            {
                return parsedValue;
            }

            return null;
        }
    }
}
