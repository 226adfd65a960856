/*
 * Stores and retrieves RecognitionDocument objects by archive id and RecognitionSource, and
 * extends IService.
 */
using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.IServices
{
    public interface IRecognitionDocumentService : IService
    {
        void Insert(RecognitionDocument document, RecognitionSource source);
        void Update(RecognitionDocument document, RecognitionSource source);
        void InsertOrUpdate(RecognitionDocument document, RecognitionSource source);
        RecognitionDocument GetByArchiveId(string archiveId, RecognitionSource source);
        List<RecognitionDocument> GetAll(RecognitionSource source);
        /// <summary>
        /// Delete takes only the archive id, whereas every read and write method here also needs a
        /// RecognitionSource.
        /// </summary>
        void Delete(string archiveId);
    }
}
