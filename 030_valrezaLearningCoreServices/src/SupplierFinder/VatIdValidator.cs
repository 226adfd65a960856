using System.Text.RegularExpressions;

namespace valreza.Learning.Core.Services.SupplierFinder
{
    /// <summary>
    /// A VAT ID matches when it starts with its country code; a German one (DE and nine digits) must also carry
    /// its check digit (ISO 7064, MOD 11,10).
    /// </summary>
    public class VatIdValidator : SenderAttributeValidatorBase, ISenderAttributeValidator
    {
        public override bool IsMatch(string input)
        {
            var vatId = (input ?? string.Empty).Replace(" ", "").Replace("-", "").ToUpperInvariant();
            if (!Regex.IsMatch(vatId, @"^[A-Z]{2}"))
            {
                return false;
            }

            if (!vatId.StartsWith("DE"))
            {
                return true;
            }

            if (!Regex.IsMatch(vatId, @"^DE\d{9}$"))
            {
                return false;
            }

            var product = 10;
            for (var i = 2; i < 10; i++)
            {
                var sum = (vatId[i] - '0' + product) % 10;
                if (sum == 0) sum = 10;
                product = sum * 2 % 11;
            }

            var checkDigit = 11 - product;
            if (checkDigit == 10) checkDigit = 0;
            return checkDigit == vatId[10] - '0';
        }
    }
}
