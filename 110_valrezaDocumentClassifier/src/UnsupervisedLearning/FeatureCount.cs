/*
 * Pairs a feature string with an integer count; both values stay settable after construction.
 */
namespace valreza.DocumentClassifier.UnsupervisedLearning
{
    public class FeatureCount
    {
        #region Properties
        private string feature;
        public string Feature
        {
            get { return feature; }
            set { feature = value; }
        }

        private int count;
        public int Count
        {
            get { return count; }
            set { count = value; }
        }
        #endregion

        /// <summary>
        /// Stores both values as given, with no checks on them.
        /// </summary>
        public FeatureCount(string feature, int count)
        {
            this.feature = feature;
            this.count = count;
        }
    }
}
