using valreza.AF.Common.Extensions;

namespace valreza.Learning.Keyword.KeywordSearch.ClassificationRules {
    /// <summary>
    /// Classifies if the keyword equals the fieldname
    /// </summary>
    public class KeywordAndFieldEqualClassifier : KeywordClassificationBase {
        /// <summary>
        /// Initializes a new instance of the <see cref="KeywordAndFieldEqualClassifier"/> class.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <param name="weight">The weight.</param>
        public KeywordAndFieldEqualClassifier(double point, double weight) {
            Weight = weight;
            Points = point;
            this.RuleName = "KeywordAndFieldEqual";
        }

        /// <summary>
        /// Classifies the specified keyword.
        /// </summary>
        /// <param name="keyword">The keyword.</param>
        /// <returns></returns>
        public override double Classify(string keyword) {
            if (!string.IsNullOrEmpty(keyword)) {
                // Special characters are removed from both sides and case is ignored, so
                // punctuation or casing differences still count as equal. A null Fieldname is not
                // caught here.
                if (keyword.RemoveSpecialChars(true).ToUpper() == Fieldname.RemoveSpecialChars(true).ToUpper()) {
                    return base.Classify(keyword);
                }
            }
            return 0;
        }
    }
}
