/*
 * Accumulates counts of imported fingerprints and sender fingerprints, plus a list of unmatched
 * sender information, so results from several imports can be merged into one total.
 */
using System.Collections.Generic;

namespace valreza.Learning.Core.Services.Support
{
    public class TrainingDataImportStatistics : valreza.Learning.Core.IServices.ITrainingDataImportStatistics
    {
        public int FingerprintCount
        {
            get;
            set;
        }

        public int SenderFingerprintCount
        {
            get;
            set;
        }

        /// <summary>
        /// Adds the other object's counts onto these and appends its not-found entries, keeping
        /// duplicates; a null argument throws.
        /// </summary>
        public void Sum(valreza.Learning.Core.IServices.ITrainingDataImportStatistics trainingDataImportStatistics)
        {
            FingerprintCount = FingerprintCount + trainingDataImportStatistics.FingerprintCount;
            SenderFingerprintCount = SenderFingerprintCount + trainingDataImportStatistics.SenderFingerprintCount;
            NotFoundSenderInformation.AddRange(trainingDataImportStatistics.NotFoundSenderInformation);
        }

        /// <summary>
        /// The list is created once and never replaced, but callers can still add to it.
        /// </summary>
        public List<string> NotFoundSenderInformation { get; } = new List<string>();
    }
}
