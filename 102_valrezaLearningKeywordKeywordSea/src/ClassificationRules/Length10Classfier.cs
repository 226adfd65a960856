namespace valreza.Learning.Keyword.KeywordSearch.ClassificationRules {
    /// <summary>
    /// Classifies the keyword if it has an length between &gt;=10 and &lt; 15.
    /// </summary>
    public class Length10Classfier : KeywordClassificationBase {
        /// <summary>
        /// Initializes a new instance of the <see cref="Length10Classfier"/> class.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <param name="weight">The weight of that point group. e.g. "Length between 0 and &lt; 5" set to 20%.</param>
        public Length10Classfier(double point, double weight) {
            Weight = weight;
            Points = point;
            this.RuleName = "10 <= Length < 15";
        }

        /// <summary>
        /// Classifies the specified keyword.
        /// </summary>
        /// <param name="keyword">The keyword.</param>
        /// <returns></returns>
        public override double Classify(string keyword) {
            if (!string.IsNullOrEmpty(keyword)) {
                // This range leaves no gap with the rules for five to nine and fifteen or more.
                if (keyword.Length >= 10 && keyword.Length < 15) {
                    return base.Classify(keyword);
                }
            }
            return 0;
        }
    }
}
