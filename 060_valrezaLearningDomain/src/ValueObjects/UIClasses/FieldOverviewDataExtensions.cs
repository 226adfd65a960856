/*
 * Summarises a collection of per-field statistics: one check that every entry reached the full
 * recognition quota, an overall percentage computed from summed counts, and plain sums of
 * recognised and document counts.
 */
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Domain.ValueObjects.UIClasses
{
    public static class FieldOverviewDataExtensions
    {
        /// <summary>
        /// QuotaRecognized is capped at 100, so this is true only when every entry sits exactly at
        /// the cap. An empty sequence yields true, because All on no elements succeeds.
        /// </summary>
        public static bool AllResultsAreOK(this IEnumerable<StatisticOverviewData> fieldQuotas)
        {
            bool allOk = fieldQuotas.All(x => x.QuotaRecognized >= 100);
            return allOk;
        }

        /// <summary>
        /// Weights every entry by its raw counts rather than averaging the per-entry quotas. For
        /// example, 30 recognised and 10 not recognised give 75. With no input, or all counts zero,
        /// the double division is 0/0 and returns NaN.
        /// </summary>
        public static double TotalQuote(this IEnumerable<StatisticOverviewData> fieldQuotas)
        {
            int recognized = 0;
            int notRecognized = 0;

            foreach (var fieldQuota in fieldQuotas)
            {
                recognized += fieldQuota.RecognizedCount;
                // NotRecognizedCount is clamped at zero, so an entry with more recognitions than
                // documents adds nothing here.
                notRecognized += fieldQuota.NotRecognizedCount;
            }
            int documentCount = recognized + notRecognized;
            double totalQuote = ((double)recognized / documentCount) * 100;
            return totalQuote;
        }

        public static int RecognizedCount(this IEnumerable<StatisticOverviewData> fieldQuotas)
        {
            return fieldQuotas.Sum(x => x.RecognizedCount);
        }

        public static int DocumentCount(this IEnumerable<StatisticOverviewData> fieldQuotas)
        {
            return fieldQuotas.Sum(x => x.DocumentCount);
        }
    }
}
