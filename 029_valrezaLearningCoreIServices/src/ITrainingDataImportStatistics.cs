/*
 * Counts imported fingerprints and sender fingerprints and lists sender information that was not
 * found; Sum takes another instance to combine with.
 */
using System.Collections.Generic;

namespace valreza.Learning.Core.IServices
{
    public interface ITrainingDataImportStatistics
    {
        int FingerprintCount { get; set; }
        int SenderFingerprintCount { get; set; }
        List<string> NotFoundSenderInformation { get; }

        void Sum(ITrainingDataImportStatistics trainingDataImportStatistics);
    }
}
