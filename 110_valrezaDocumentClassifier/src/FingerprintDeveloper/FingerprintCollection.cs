/*
 * Gathers FeaturePercent entries and a file count, turns each entry's count into a whole-number
 * percentage of FileCount, and filters the entries by a minimum percentage.
 */
using System.Collections.Generic;

namespace valreza.DocumentClassifier.FingerprintDeveloper
{
    public class FingerprintCollection
    {
        public List<FeaturePercent> FeatureListe = new List<FeaturePercent>();
        public int FileCount = 0;

        /// <summary>
        /// Finds an entry by a linear scan with exact, case-sensitive string comparison, and
        /// returns null when no entry matches.
        /// </summary>
        public FeaturePercent Contains(string feature)
        {
            foreach (FeaturePercent fp in FeatureListe)
            {
                if (fp.Feature == feature) return fp;
            }
            return null;
        }

        public void SetPercent()
        {
            foreach (FeaturePercent fp in FeatureListe)
            {
                // The result is truncated rather than rounded; for example, a count of 2 in 3
                // files gives 66.
                fp.Percent = (int)(((double)fp.Count / (double)FileCount) * 100.0);
            }
        }

        public List<FeaturePercent> GetFeaturesByPercent(int percent)
        {
            double dPercent = percent;
            List<FeaturePercent> l = new List<FeaturePercent>();
            foreach (FeaturePercent fp in FeatureListe)
            {
                // The threshold is inclusive, so 66 passes a threshold of 66.
                if (fp.Percent >= dPercent) l.Add(fp);
            }
            return l;
        }
    }
}
