/*
 * Counts, per field name, how many statistic rows have recognition equal to completion, then logs
 * one summary line per field. Extend works on a sorted copy and leaves the given list and its
 * items unchanged.
 */
namespace valreza.QualityAssurance.RecognitionRate
{
    using System.Linq;
    using valreza.AF.Common.Logging;
    using System.Collections.Generic;

    public class TotalRateCalculator
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(TotalRateCalculator));

        public void Extend(List<StatisticRowItem> totalResults)
        {
            List<StatisticRowItem> list = totalResults.OrderBy(x => x.ArchiveId).ToList();

            var fieldSummary = new Dictionary<string, StatisticCounterForField>();

            foreach (var totalResult in list)
            {
                // The first row of a field creates its counter, so every counter ends with a Total
                // of at least one; a null FieldName would make the dictionary throw.
                if (!fieldSummary.ContainsKey(totalResult.FieldName))
                {
                    fieldSummary.Add(
                        totalResult.FieldName,
                        new StatisticCounterForField() { FieldName = totalResult.FieldName });
                }

                StatisticCounterForField currentField = fieldSummary[totalResult.FieldName];

                if (totalResult.RecEqualsCompl) currentField.Equal += 1;

                currentField.Total += 1;
            }

            foreach (var processing in fieldSummary.Values)
            {
                _log.InfoFormat("{0}", processing);
            }
        }
    }

    public class StatisticCounterForField
    {
        public StatisticCounterForField()
        {
            this.Total = 0;
            this.Equal = 0;
        }

        public string FieldName { get; set; }

        public int Total { get; set; }

        public int Equal { get; set; }

        public double Percent
        {
            get
            {
                // Equal is cast to double before dividing, so 3 equal out of 4 total gives 75
                // rather than an integer division result of zero.
                return (double)this.Equal / this.Total * 100d;
            }
        }

        public override string ToString()
        {
            return string.Format("FieldName: {0}, Equal: {1}, Total: {2}, Percent: {3}", this.FieldName, this.Equal, this.Total, this.Percent);
        }
    }
}
