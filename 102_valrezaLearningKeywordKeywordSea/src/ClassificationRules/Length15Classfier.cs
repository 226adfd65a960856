namespace valreza.Learning.Keyword.KeywordSearch.ClassificationRules {
    /// <summary>
    /// Classifies the keyword if it has at least an length of 15.
    /// </summary>
    public class Length15Classfier : KeywordClassificationBase {
        /// <summary>
        /// Initializes a new instance of the <see cref="Length15Classfier"/> class.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <param name="weight">The weight of that point group. e.g. "Length between 0 and &lt; 5" set to 20%.</param>
        public Length15Classfier(double point, double weight) {
            Weight = weight;
            Points = point;
            this.RuleName = "Length >= 15";
        }

        /// <summary>
        /// Classifies the specified keyword.
        /// </summary>
        /// <param name="keyword">The keyword.</param>
        /// <returns></returns>
        public override double Classify(string keyword) {
            if (!string.IsNullOrEmpty(keyword)) {
                // The range has no upper limit, so every long keyword gets this rule's score.
                if (keyword.Length >= 15) {
                    return base.Classify(keyword);
                }
            }
            return 0;
        }
    }
}
