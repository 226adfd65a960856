using System.Text.RegularExpressions;

namespace valreza.Learning.Core.Services.SupplierFinder
{
    /// <summary>
    /// An IBAN matches when its check digits hold (ISO 13616: the number with the first four characters moved to
    /// the end and letters as 10 to 35 leaves 1 modulo 97).
    /// </summary>
    public class IbanValidator : SenderAttributeValidatorBase, ISenderAttributeValidator
    {
        public override bool IsMatch(string input)
        {
            var iban = (input ?? string.Empty).Replace(" ", "").ToUpperInvariant();
            if (!Regex.IsMatch(iban, @"^[A-Z]{2}\d{2}[A-Z0-9]{11,30}$"))
            {
                return false;
            }

            var rearranged = iban.Substring(4) + iban.Substring(0, 4);
            var remainder = 0;
            foreach (var c in rearranged)
            {
                var value = char.IsDigit(c) ? c - '0' : c - 'A' + 10;
                remainder = (value > 9 ? remainder * 100 + value : remainder * 10 + value) % 97;
            }

            return remainder == 1;
        }
    }
}
