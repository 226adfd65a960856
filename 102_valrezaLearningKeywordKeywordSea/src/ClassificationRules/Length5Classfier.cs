namespace valreza.Learning.Keyword.KeywordSearch.ClassificationRules {
    /// <summary>
    /// Classifies the keyword if it has an length between &gt;=5 and &lt; 10.
    /// </summary>
    public class Length5Classfier : KeywordClassificationBase {
        /// <summary>
        /// Initializes a new instance of the <see cref="Length5Classfier"/> class.
        /// </summary>
        /// <param name="point">The point.</param>
        /// <param name="weight">The weight of that point group. e.g. "Length between 0 and &lt; 5" set to 20%.</param>
        public Length5Classfier(double point, double weight) {
            Weight = weight;
            Points = point;
            this.RuleName = "5 <= length < 10";
        }

        /// <summary>
        /// Classifies the specified keyword.
        /// </summary>
        /// <param name="keyword">The keyword.</param>
        /// <returns></returns>
        public override double Classify(string keyword) {
            if (!string.IsNullOrEmpty(keyword)) {
                // This range leaves no gap with the rules for one to four and ten to fourteen
                // characters.
                if (keyword.Length >= 5 && keyword.Length < 10) {
                    return base.Classify(keyword);
                }
            }
            return 0;
        }
    }
}
