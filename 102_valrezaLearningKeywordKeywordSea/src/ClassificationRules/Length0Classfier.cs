namespace valreza.Learning.Keyword.KeywordSearch.ClassificationRules {
    /// <summary>
    /// Classifies the keyword if it has an length between &gt;0 and &lt; 5.
    /// </summary>
    public class Length0Classfier : KeywordClassificationBase {
        /// <summary>
        /// Initializes a new instance of the <see cref="Length0Classfier"/> class.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <param name="weight">The weight.</param>
        public Length0Classfier(double point, double weight) {
            Weight = weight;
            Points = point;
            RuleName = "0 < Length < 5";
        }

        /// <summary>
        /// Classifies the specified keyword.
        /// </summary>
        /// <param name="keyword">The keyword.</param>
        /// <returns></returns>
        public override double Classify(string keyword) {
            if (!string.IsNullOrEmpty(keyword)) {
                // Length one to four scores. The lower bound only repeats the empty check above.
                if (keyword.Length > 0 && keyword.Length < 5) {
                    return base.Classify(keyword);
                }
            }
            return 0;
        }
    }
}
