namespace valreza.Learning.Keyword.KeywordSearch {
    /// <summary>
    /// Provides the containing logic to the classification
    /// </summary>
    public abstract class KeywordClassificationBase : IKeywordClassification {
        /// <summary>
        /// Gets or sets the name of the rule.
        /// </summary>
        /// <value>
        /// The name of the rule.
        /// </value>
        private string ruleName;
        public string RuleName {
            get {
                return ruleName;
            }
            set {
                ruleName = value;
            }
        }

        /// <summary>
        /// Gets or sets the weight.
        /// The weight of that point group. e.g. "Length between 0 and &lt; 5" set to 20%.
        /// </summary>
        /// <value>
        /// The weight.
        /// </value>
        public double weight = 0;
        /// <summary>
        /// The weight scales the points of one rule, so 0.2 means a rule counts with twenty
        /// percent. It is also a public field, so it can be set without this property.
        /// </summary>
        public double Weight {
            get {
                return weight;
            }
            set {
                weight = value;
            }
        }
        /// <summary>
        /// Gets or sets the points.
        /// </summary>
        /// <value>
        /// The points.
        /// </value>
        private double points = 0;
        /// <summary>
        /// Points is multiplied by Weight in Classify, so zero for either one silences the rule.
        /// </summary>
        public double Points {
            get {
                return points;
            }
            set {
                points = value;
            }
        }

        /// <summary>
        /// Gets or sets the fieldname.
        /// </summary>
        /// <value>
        /// The fieldname.
        /// </value>
        private string fieldName;
        /// <summary>
        /// Rules compare the keyword against this value, and several of them read its Length or
        /// call ToUpper without a null check, so it must be set before Classify runs.
        /// </summary>
        public string Fieldname {
            get {
                return fieldName;
            }
            set {
                fieldName = value;
            }
        }

        /// <summary>
        /// The base classify method: Performs the matching and calculation of points.
        /// </summary>
        /// <param name="keyword">The keyword.</param>
        /// <returns></returns>
        public virtual double Classify(string keyword) {
            // Every rule scores either weight times points or zero, so one rule adds at most that
            // product. For example 0.21 weight and 2 points give 0.42. The keyword is ignored here
            // and checked only by the overriding rules.
            return weight * points;
        }
    }
}
