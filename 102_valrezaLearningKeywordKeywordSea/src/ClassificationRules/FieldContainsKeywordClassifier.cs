namespace valreza.Learning.Keyword.KeywordSearch.ClassificationRules {
    /// <summary>
    /// Classifies if the keyword is contained by the fieldname
    /// </summary>
    public class FieldContainsKeywordClassifier : KeywordClassificationBase {
        /// <summary>
        /// Initializes a new instance of the <see cref="FieldContainsKeywordClassifier"/> class.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <param name="weight">The weight.</param>
        public FieldContainsKeywordClassifier(double point, double weight) {
            Weight = weight;
            Points = point;
            this.RuleName = "FieldContainsKeyword";
        }

        /// <summary>
        /// Classifies the specified keyword.
        /// </summary>
        /// <param name="keyword">The keyword.</param>
        /// <returns></returns>
        public override double Classify(string keyword) {
            if (!string.IsNullOrEmpty(keyword)) {
                // Keywords of four characters or fewer are skipped so that short fragments do not
                // match inside the field name. A null Fieldname throws here.
                if (Fieldname.ToUpper().IndexOf(keyword.ToUpper()) > -1 && keyword.Length > 4) {
                    return base.Classify(keyword);
                }
            }
            return 0;
        }
    }
}
