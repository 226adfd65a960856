using System;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.IServices.Recognition
{
    /// <summary>
    /// <para><b>ResetDocumentsToRecognition offers methods for:</b></para>
    /// - ResetDocumentsToRecognition.
    /// </summary>
    public interface IResetDocumentsToRecognitionService
    {
        /// <summary>
        /// <para><b>Resets all:</b></para>
        /// - Documents that are waiting in master data checks (MDC) and
        /// - Documents that are waiting in CoR tables checks (FC) and
        /// - Documents that are waiting for a specific period due to factual check timespans (FC) and
        /// - Documents that are waiting for a specific period due to master data check timespans (MDC).
        /// <para>This can only happen on sundays.</para>
        /// </summary>
        void ResetDocuments();

        /// <summary>
        /// Get the current factual check timespan setting.
        /// </summary>
        FactualCheckTimeSpanSetting GetCurrentFactualCheckTimeSpanSetting(
            FactualCheckSettings profileFactualCheckSettings, DateTime documentCreationDate, string archiveId);

        /// <summary>
        /// Log the start of waiting time due to factual check timespans into database.
        /// </summary>
        void SetFactualCheckTimeTracing(string archiveId);

        /// <summary>
        /// Returns true if the given document is waiting in master data checks (MDC) or
        /// it is waiting in CoR tables checks (FC) or it is waiting in CoR tables checks and
        /// the waiting time is still over the <see cref="CorTableCheckStandardTimeInHours"/>.
        /// </summary>
        bool ShouldDocumentWaitInRecognition(Profile profile, RecognitionDocument document);
    }

}
