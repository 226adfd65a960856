namespace valreza.DocumentClassifier.Data
{
    /// <summary>
    /// One row of a FeatureBase: how often a doctype was counted and its probability.
    /// </summary>
    [System.Serializable]
    public class DocType
    {
        public DocType(int count, double propability)
        {
            this.Count = count;
            this.Propability = propability;
        }

        public int Count { get; set; }

        public double Propability { get; set; }
    }
}
