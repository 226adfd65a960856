/*
 * Stores, reads and deletes recognized line-item tables per archive id, and builds learning tables
 * that carry recommendations.
 */
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;

namespace valreza.Learning.Core.IServices
{
    public interface IRecognizedLineItemService : IService
    {
        /// <summary>
        /// Takes only the table and archive id, while GetRecognizedTable and
        /// RecognitionForTableNeeded also need a RecognitionSource.
        /// </summary>
        void InsertOrUpdateRecognizedTable(LineItemDataTable table, string archiveId);

        LineItemDataTable GetRecognizedTable(string archiveId, RecognitionSource source);
        bool RecognitionForTableNeeded(string archiveId, RecognitionSource source);

        void DeleteRecognizedTable(string archiveId);

        /// <summary>
        /// Merges the two tables of the recognized table
        /// and the table with the recommendations.
        /// </summary>
        LineItemDataTable CreateRecommendedLearningTable(LineItemDataTable recognizedTable,
            LineItemDataTable tableWithRecommendations);

        /// <summary>
        /// This overload works from an archive id instead of receiving both tables directly.
        /// </summary>
        LineItemDataTable CreateRecommendedLearningTable(string archiveId);
    }
}
