namespace valreza.Learning.Core.Services.SupplierFinder
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Finds IBAN candidates in free text: country code, two check digits and 11 to 30 letters or digits; spaces
    /// are removed first, so an IBAN printed in groups of four is found as one.
    /// </summary>
    public class IBANRegex : IRegexFinder
    {
        private const string IbanPattern = @"[A-Z]{2}\d{2}[A-Z0-9]{11,30}";

        public PossibleSenderAttribute[] Get(string input)
        {
            var matchList = new List<PossibleSenderAttribute>();
            input = input.Replace(" ", "");
            foreach (Match match in Regex.Matches(input, IbanPattern, RegexOptions.IgnoreCase))
            {
                var possibleSender = new PossibleSenderAttribute(match.Value);
                possibleSender.NormalizedText = possibleSender.NormalizedText.ToUpperInvariant();
                matchList.Add(possibleSender);
            }

            return matchList.Distinct().ToArray();
        }
    }
}
