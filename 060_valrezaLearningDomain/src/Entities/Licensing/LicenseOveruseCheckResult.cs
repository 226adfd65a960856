using System;

namespace valreza.Learning.Domain.Entities.Licensing
{
    /// <summary>
    /// Class LicenseOveruseCheckResult.
    /// </summary>
    [Serializable]
    public class LicenseOveruseCheckResult
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LicenseOveruseCheckResult"/> class.
        /// </summary>
        /// <param name="possibleOverusageDetected">Whether or not a license over-usage was detected.</param>
        /// <param name="message">If over-usage was detected, this message can be displayed to the user.</param>
        public LicenseOveruseCheckResult(bool possibleOverusageDetected, string message)
        {
            PossibleOverusageDetected = possibleOverusageDetected;
            Message = message;
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not a license over-usage was detected.
        /// </summary>
        /// <value><c>true</c> if detected; otherwise, <c>false</c>.</value>
        public bool PossibleOverusageDetected { get; set; }

        /// <summary>
        /// Gets or sets the message that will result from the over-usage.
        /// </summary>
        /// <value>The message to display to the user.</value>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the license type does not block any documents at all.
        /// </summary>
        /// <value><c>true</c> if this license is unlimited; otherwise, <c>false</c>.</value>
        public bool IsUnlimited { get; set; }

        /// <summary>
        /// Gets or sets the start of the current interval. Could be the start of the billing interval
        /// or the start of the current license session.
        /// </summary>
        /// <value>The interval start.</value>
        public DateTime IntervalStart { get; set; }

        /// <summary>
        /// Gets or sets the end of the current interval. Could be the end of the billing interval
        /// or the end of the current license session.
        /// </summary>
        /// <value>The interval end.</value>
        public DateTime IntervalEnd { get; set; }

        /// <summary>
        /// Gets the time to the interval end.
        /// </summary>
        /// <value>The time to interval end.</value>
        public TimeSpan TimeToIntervalEnd
        {
            get
            {
                // This measures from midnight today, not from the current time. For example, with
                // IntervalEnd at 18:00 tomorrow, the result is 1 day 18 hours, however late it is
                // today. A past IntervalEnd gives a negative span.
                TimeSpan t = IntervalEnd - DateTime.Today;
                return t;
            }
        }

        /// <summary>
        /// Gets or sets the total number of documents that were allowed to be processed rather than
        /// checking how many were remaining at the time (by subtracting <see cref="DocumentsUsedInInterval"/>)
        /// from <see cref="DocumentsRemainingInInterval"/>.
        /// </summary>
        /// <value>The documents total at beginning of interval.</value>
        public int DocumentsTotalAtBeginningOfInterval { get; set; }

        /// <summary>
        /// Gets or sets the documents remaining in interval.
        /// </summary>
        /// <value>The documents remaining in interval.</value>
        public int DocumentsRemainingInInterval { get; set; }

        /// <summary>
        /// Gets or sets the number of documents that were used in the interval.
        /// </summary>
        /// <value>The documents used in interval.</value>
        public int DocumentsUsedInInterval { get; set; }

        /// <summary>
        /// Gets the maximum total documents.
        /// </summary>
        /// <value>The maximum total documents.</value>
        public int MaxTotalDocuments
        {
            get
            {
                // This is rebuilt from the two counters rather than read from
                // DocumentsTotalAtBeginningOfInterval, so the two can differ. For example, 30
                // remaining plus 70 used gives 100.
                int totalMaxDocs = DocumentsRemainingInInterval + DocumentsUsedInInterval;
                return totalMaxDocs;
            }
        }

        /// <summary>
        /// Gets a value indicating whether all documents were used up in this interval.
        /// </summary>
        /// <value><c>true</c> if all documents were consumed; otherwise, <c>false</c>.</value>
        public bool AllDocumentsConsumed
        {
            // "<= 0" also treats a negative remaining count, which happens after over-use, as
            // consumed.
            get { return DocumentsRemainingInInterval <= 0; }
        }

        /// <summary>
        /// Gets or sets the ratio between documents per day used.
        /// </summary>
        /// <value>The daily document ratio.</value>
        public double? DailyDocumentRatio { get; set; }

        /// <summary>
        /// Gets the estimated number of total documents usable per year.
        /// </summary>
        /// <value>The estimated max documents per year.</value>
        public int? EstimatedDocumentsPerYear
        {
            get
            {
                // With no ratio set, there is no estimate, rather than zero.
                if (!DailyDocumentRatio.HasValue)
                {
                    return null;
                }

                // 365.25 averages in leap years. The cast truncates, so a ratio of 2.5 gives 913
                // (from 913.125). Very large ratios overflow int, and the result is unspecified
                // outside a checked context.
                return (int)((365.25) * DailyDocumentRatio.Value);
            }
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            // This never returns null, so callers can print the result directly.
            return Message ?? "";
        }
    }
}
