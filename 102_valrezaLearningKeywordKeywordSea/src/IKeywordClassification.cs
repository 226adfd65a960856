namespace valreza.Learning.Keyword.KeywordSearch {
    /// <summary>
    /// interface to provide an method for classification.
    /// </summary>
    public interface IKeywordClassification {
        /// <summary>
        /// Classifies the specified keyword.
        /// </summary>
        /// <param name="keyword">The keyword.</param>
        /// <returns>classification points.</returns>
        double Classify(string keyword);
        /// <summary>
        /// Gets or sets the weight.
        /// </summary>
        /// <value>
        /// The weight.
        /// </value>
        double Weight { get; set; }
        /// <summary>
        /// Gets or sets the points.
        /// </summary>
        /// <value>
        /// The points.
        /// </value>
        double Points { get; set; }
        /// <summary>
        /// Gets or sets the fieldname.
        /// </summary>
        /// <value>
        /// The fieldname.
        /// </value>
        string Fieldname { get; set; }
    }
}
