/*
 * Pairs a feature string with its count; Percent stays zero until FingerprintCollection.SetPercent
 * computes it from Count.
 */
namespace valreza.DocumentClassifier.FingerprintDeveloper
{
    public class FeaturePercent
    {
        public string Feature;
        public int Count;
        public int Percent = 0;
        public FeaturePercent(string feature, int count)
        {
            Count = count;
            Feature = feature;
        }
    }
}
