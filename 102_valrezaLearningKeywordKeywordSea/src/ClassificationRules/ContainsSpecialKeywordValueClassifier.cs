using System.Text.RegularExpressions;

namespace valreza.Learning.Keyword.KeywordSearch.ClassificationRules {
    /// <summary>
    /// Classify if the keyword contains number, amount, value, date.
    /// </summary>
    public class ContainsSpecialKeywordValueClassifier : KeywordClassificationBase {
        /// <summary>
        /// The regex machines match.
        /// </summary>
        private Match match;

        /// <summary>
        /// Initializes a new instance of the <see cref="ContainsSpecialKeywordValueClassifier"/> class.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <param name="weight">The weight.</param>
        public ContainsSpecialKeywordValueClassifier(double point, double weight) {
            Weight = weight;
            Points = point;
            this.RuleName = "ContainsSpecialKeywordValue";
        }

        /// <summary>
        /// Classifies the specified keyword.
        /// </summary>
        /// <param name="keyword">The keyword.</param>
        /// <returns></returns>
        public override double Classify(string keyword) {
            if (!string.IsNullOrEmpty(keyword)) {
                // Keywords of three characters or fewer never score here, even an exact term such
                // as "No" or "Nr".
                if (keyword.Length > 3) {
                    // The optional prefix, dot and colon do not limit the match, so a term
                    // anywhere inside the keyword counts, including inside longer words that
                    // contain "no" or "tag".
                    match = Regex.Match(keyword, @"(\s|-)?(No|Nummer|Number|N°|Nr|#|Date|Datum|Zeichen|Tag|Amount|Betrag|Wert|Value|Amt)\.?\:?", RegexOptions.IgnoreCase);
                    if (match.Success) {
                        return base.Classify(keyword);
                    }
                }
            }
            return 0;
        }
    }
}
