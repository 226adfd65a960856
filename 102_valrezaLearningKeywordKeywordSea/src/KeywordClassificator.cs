using System.Collections.Generic;
using valreza.Learning.Keyword.KeywordSearch.ClassificationRules;

namespace valreza.Learning.Keyword.KeywordSearch {
    /// <summary>
    /// Classifies a keyword by given rules and weights
    /// </summary>
    public class KeywordClassificator {
        /// <summary>
        /// Gets or sets the classifiers.
        /// </summary>
        /// <value>
        /// The classifiers.
        /// </value>
        private List<IKeywordClassification> classifiers;
        public List<IKeywordClassification> Classifiers {
            get {
                return classifiers;
            }
            set {
                classifiers = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="KeywordClassificator"/> class.
        /// </summary>
        /// <param name="fieldName">Name of the field.</param>
        public KeywordClassificator(string fieldName) {
            #region Initalizing classifiers
            // The weights add up to 1.01, and the equal rule uses 2 points, so a score can exceed
            // one. The length rules cover disjoint ranges and at most one of them fires.
            classifiers = new List<IKeywordClassification>();
            classifiers.Add(new ContainsSubstringClassifier(1, 0.2));
            classifiers.Add(new FieldContainsKeywordClassifier(1, 0.1));
            classifiers.Add(new KeywordAndFieldEqualClassifier(2, 0.21));
            classifiers.Add(new Length0Classfier(1, 0.02));
            classifiers.Add(new Length10Classfier(1, 0.07));
            classifiers.Add(new Length5Classfier(1, 0.04));
            classifiers.Add(new Length15Classfier(1, 0.11));
            classifiers.Add(new ContainsSpecialKeywordValueClassifier(1, 0.16));
            classifiers.Add(new KeywordContainsFieldClassifier(1, 0.1));
            #endregion
            // Every rule gets the same field name here, and rules added later through Classifiers
            // must have it set by the caller.
            foreach (IKeywordClassification classifier in classifiers) {
                classifier.Fieldname = fieldName;
            }
        }

        /// <summary>
        /// Classifies the specified keyword.
        /// </summary>
        /// <param name="keyword">The keyword.</param>
        /// <returns></returns>
        public double Classify(string keyword) {
            double points = 0;
            // A null list, which the public setter allows, yields zero instead of throwing.
            if (classifiers != null) {
                foreach (IKeywordClassification classify in classifiers) {
                    // Scores simply add up, so the order of the rules does not change the total.
                    double currentPoints = classify.Classify(keyword);
                    points += currentPoints;
                }
            }
            return points;
        }
    }
}
