/*
 * Finds every run of five digits in the input and returns each as a PossibleSenderAttribute with
 * duplicates removed. Unlike VatIdRegex, spaces are kept, no prefix check is made and results are
 * not sorted by length.
 */
namespace valreza.Learning.Core.Services.Sepa
{
    using valreza.Learning.Core.Services.SupplierFinder;

    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;

    public class ZipRegex : IRegexFinder
    {
        /// <summary>
        /// Possible expressions
        /// </summary>
        private static string[] regexes;

        static ZipRegex()
        {
            regexes = new[] { @"\d{5}" };

            // Wraps each pattern in an extra group without changing what it matches.
            for (var i = 0; i < regexes.Count(); i++)
            {
                regexes[i] = "(" + regexes[i] + ")";
            }
        }

        /// <summary>
        /// Gets the specified input.
        /// </summary>
        /// <param name="input">The input.</param>
        public PossibleSenderAttribute[] Get(string input)
        {
            var matchList = new List<PossibleSenderAttribute>();
            foreach (var regex in regexes)
            {
                // Matches do not overlap and are not bounded, so "1234567890" yields "12345" and
                // "67890", and "123456" yields only "12345".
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

                    matchList.Add(possibleSender);
                }
            }

            // Results stay in the order the matches were found.
            return matchList.Distinct().ToArray();
        }
    }
}
