/*
 * Field-level report keyed by field id. Its lazily created dictionary holds one FieldQuotaResult
 * per field, and CalculateFieldQuotaResultComplete sums those entries into one total row.
 */
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Core.Services.Reports.StandardReport
{
    public class FieldQuotas : ReportBase
    {
        private Dictionary<int, FieldQuotaResult> _fieldQuotaResults;

        public Dictionary<int, FieldQuotaResult> FieldQuotaResults
        {
            get { return _fieldQuotaResults ?? (_fieldQuotaResults = new Dictionary<int, FieldQuotaResult>()); }
            set { _fieldQuotaResults = value; }
        }

        /// <summary>
        /// Sums only Count, Safe, Unsafe and NotRecognized across all fields; the other counters
        /// keep their default 0. FieldId -1 and the name "Gesamt" mark the total row. An empty
        /// dictionary gives all zeros, so every quota reads 0.
        /// </summary>
        public FieldQuotaResult CalculateFieldQuotaResultComplete()
        {
            if (FieldQuotaResults != null)
            {
                var count = FieldQuotaResults.Values.Sum(c => c.Count);
                var safe = FieldQuotaResults.Values.Sum(c => c.Safe);
                var plausible = FieldQuotaResults.Values.Sum(c => c.Unsafe);
                var notrecognized = FieldQuotaResults.Values.Sum(c => c.NotRecognized);

                return new FieldQuotaResult()
                           {
                               Count = count,
                               FieldId = -1,
                               FieldName = "Gesamt",
                               NotRecognized = notrecognized,
                               Unsafe = plausible,
                               Safe = safe
                           };
            }
            return null;
        }
    }
}
