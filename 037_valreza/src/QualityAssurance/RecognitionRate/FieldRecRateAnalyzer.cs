/*
 * Builds per-field statistic rows from final recognition results, fetched either by message id or
 * for a date range, and hands them to the shared base Run for conversion. The fileName overload
 * queries the whole DateTime range, and its rows get an empty file name.
 */
namespace valreza.QualityAssurance.RecognitionRate
{
    using System;
    using System.Collections.Generic;

    using valreza.AF.Common.Logging;
    using valreza.CaptureThis.Common.Recognition;

    public class FieldRecRateAnalyzer : FieldRecRateAnalyzerBase, IFieldRecRateAnalyzer
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(FieldRecRateAnalyzer));

        public List<StatisticRowItem> Run(string fileName)
        {
            return this.Run(DateTime.MinValue, DateTime.MaxValue);
        }

        public List<StatisticRowItem> Run(List<string> messageIds)
        {
            // The capacity of 15 per message id is only a size hint; an empty id list still
            // reaches the base Run and yields an empty list.
            var results = new List<RecognitionResult>(messageIds.Count * 15);

            foreach (string messageId in messageIds)
            {
                List<RecognitionResult> message = this.ResultService.GetFinalResults(messageId);
                results.AddRange(message);
            }

            return this.Run(results, string.Empty);
        }

        public List<StatisticRowItem> Run(DateTime begin, DateTime end)
        {
            var results = this.ResultService.GetFinalResults(begin, end);

            return this.Run(results, string.Empty);
        }
    }
}
