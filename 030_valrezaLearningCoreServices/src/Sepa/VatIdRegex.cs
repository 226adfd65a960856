/*
 * Scans text for European VAT identification numbers, each country's format being one pattern in a
 * fixed static list built once by the static constructor. Get strips spaces, runs every pattern
 * case-insensitively, rewrites look-alike prefixes (0E, OE, R0) to real country codes, keeps only
 * results whose normalized text starts with two uppercase letters, and returns them with
 * duplicates removed and the longest first.
 */
namespace valreza.Learning.Core.Services.Sepa
{
    using valreza.Learning.Core.Services.SupplierFinder;

    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;

    public class VatIdRegex : IRegexFinder
    {
        private static readonly string[] _regexes;

        /// <summary>
        /// Initializes the <see cref="VatIdRegex"/> class.
        /// </summary>
        static VatIdRegex()
        {
            // Patterns overlap on purpose of coverage, so one number can be found more than once;
            // for example "GB123456789012" matches both GB\d{9} (as "GB123456789") and GB\d{12}.
            _regexes = new[]
                           {
                               @"((EU|EE|DE|0E|OE|EL|LT|PT)(-)?\d{9})", @"((DK|FI|HU|LU|MT|SI)(-)?\d{8})", @"((PL|SK|BE)(-)?\d{10})", @"((IT|LV)(-)?\d{11})",
                               @"((LT|SE)(-)?\d{12})", @"((ATU)\d{8})", @"(CY(-)?\d{8}[A-Z])", @"(CZ(-)?\d{8,10})", @"(FR(-)?[\dA-HJ-NP-Z]{2}\d{9})", @"(NL(-)?\d{9}B\d{2})",
                               @"(ES(-)?[A-Z\d]\d{7}[A-Z\d])", @"(GB(-)?\d{9})", @"(GB(-)?\d{12})", @"(R(O|0)(-)?\d{5,10})", @"(BG(-)?\d{9})", @"(BG(-)?\d{10})", @"(HR(-)?\d{11})", @"(ES(-)?\d{9})", @"(ES(-)?\d{8}[A-Z])", @"(ES[A-Z](-)?\d{8})", 
                               @"(ES[A-Z](-)?\d{7}[A-Z])", @"(IE(-)?\d[A-Z]\d{5}[A-Z])", @"(IE(-)?\d{7}[A-W][A-I]?)"
                           };

            for (var i = 0; i < _regexes.Count(); i++)
            {
                // Adds an outer capture group around each pattern; the text a pattern matches
                // stays the same.
                _regexes[i] = "(" + _regexes[i] + ")";
            }
        }

        /// <summary>
        /// Gets the specified input.
        /// </summary>
        /// <param name="input">The input.</param>
        public PossibleSenderAttribute[] Get(string input)
        {
            var matchList = new List<PossibleSenderAttribute>();
            // Only plain spaces are removed, so "DE 123 456 789" becomes "DE123456789" and can
            // match a nine-digit pattern.
            input = input.Replace(" ", "");

            foreach (var regex in _regexes)
            {
                var matches = Regex.Matches(input, regex, RegexOptions.IgnoreCase);
                foreach (Match match in matches)
                {
                    var possibleSender = new PossibleSenderAttribute(match.Value);
                    if (Regex.IsMatch(possibleSender.NormalizedText, @"OE\d{8}", RegexOptions.IgnoreCase))
                    {
                        possibleSender.NormalizedText = possibleSender.NormalizedText.Replace("OE", "DE");
                        possibleSender.NormalizedText = possibleSender.NormalizedText.Replace("oE", "DE");
                    }

                    if (Regex.IsMatch(possibleSender.NormalizedText, @"0E\d{8}"))
                    {
                        possibleSender.NormalizedText = possibleSender.NormalizedText.Replace("0E", "DE");
                    }

                    // Only an R0 prefix followed by eight digits is rewritten, though the pattern
                    // allows five to ten; "R012345" keeps its zero and is then rejected below
                    // because '0' is not a letter.
                    if (Regex.IsMatch(possibleSender.NormalizedText, @"R0\d{8}"))
                    {
                        possibleSender.NormalizedText = possibleSender.NormalizedText.Replace("R0", "RO");
                    }

                    // Case-sensitive, so a lowercase match is kept only if NormalizedText begins
                    // with two uppercase A–Z letters.
                    var isFormatValid = Regex.IsMatch(possibleSender.NormalizedText, @"^[A-Z]{2}");
                    if (isFormatValid)
                    {
                        matchList.Add(possibleSender);
                    }
                }
            }

            // Longest first, so "GB123456789012" comes before the shorter "GB123456789" found in
            // the same digits.
            var uniqueMatchCollection = matchList.Distinct().OrderByDescending(x => x.NormalizedText.Length).ToArray();
            return uniqueMatchCollection;
        }
    }
}
