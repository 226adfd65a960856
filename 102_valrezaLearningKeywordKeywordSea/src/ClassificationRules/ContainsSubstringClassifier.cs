using System.Text.RegularExpressions;

namespace valreza.Learning.Keyword.KeywordSearch.ClassificationRules {
    /// <summary>
    /// Looks if the keyword contains the first 2 chars of the fieldname and matches
    /// </summary>
    public class ContainsSubstringClassifier : KeywordClassificationBase {
        /// <summary>
        /// Initializes a new instance of the <see cref="ContainsSubstringClassifier"/> class.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <param name="weight">The weight.</param>
        public ContainsSubstringClassifier(double point, double weight) {
            Weight = weight;
            Points = point;
        }

        /// <summary>
        /// Classifies the specified keyword.
        /// </summary>
        /// <param name="keyword">The keyword.</param>
        /// <returns></returns>
        public override double Classify(string keyword) {
            if (!string.IsNullOrEmpty(keyword)) {
                // Both strings need more than three characters so that the two character prefix
                // compares meaningful text. A null Fieldname throws here.
                if (Fieldname.Length > 3 && keyword.Length > 3) {
                    // The first two characters are compared case insensitively.
                    if (Fieldname.Substring(0, 2).ToUpper() == keyword.Substring(0, 2).ToUpper()) {
                        // A hyphen, a space or a number term anywhere in the keyword is also
                        // needed, so a prefix match alone scores nothing.
                        if (Regex.IsMatch(keyword, @"-|( )|No|Nummer|Number|N°|Nr|#", RegexOptions.IgnoreCase)) {
                            return base.Classify(keyword);
                        }
                    }
                }
            }
            return 0;
        }
    }
}
