namespace valreza.Learning.Keyword.KeywordSearch.ClassificationRules {
    /// <summary>
    /// Classifies if the keyword contains the fieldname
    /// </summary>
    public class KeywordContainsFieldClassifier : KeywordClassificationBase {
        /// <summary>
        /// Initializes a new instance of the <see cref="KeywordContainsFieldClassifier"/> class.
        /// </summary>
        /// <param name="points">The points.</param>
        /// <param name="weight">The weight.</param>
        public KeywordContainsFieldClassifier(double points, double weight) {
            Weight = weight;
            Points = points;
            RuleName = "KeywordContainsField";
        }

        /// <summary>
        /// Classifies the specified keyword.
        /// </summary>
        /// <param name="keyword">The keyword.</param>
        /// <returns></returns>
        public override double Classify(string keyword) {
            // An empty field name would be found inside every keyword, so it is rejected here.
            if (!string.IsNullOrEmpty(keyword) && !string.IsNullOrEmpty(Fieldname)) {
                // Case is ignored, and the field name may appear anywhere inside the keyword.
                if (keyword.ToUpper().IndexOf(Fieldname.ToUpper()) > -1) {
                    return base.Classify(keyword);
                }
            }
            return 0;
        }
    }
}
