using valreza.AF.Data.Repositories;
using System;
using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Data.IRepositories
{
    /// <summary>
    /// Recognition documents per RecognitionSource. Every member except Delete(string) needs the
    /// source, so the same archive id can have entries under several sources.
    /// </summary>
    public interface IRecognitionDocumentRepository : IRepository, IDisposable
    {
        /// <summary>
        /// Insert the RecognitionDocument
        /// </summary>
        /// <param name="document">The RecognitionDocument</param>
        /// <param name="source"></param>
        void Insert(RecognitionDocument document, RecognitionSource source);

        /// <summary>
        /// Updates the recognition document.
        /// </summary>
        /// <param name="document">The RecognitionDocument</param>
        /// <param name="source"></param>
        void Update(RecognitionDocument document, RecognitionSource source);

        /// <summary>
        /// Deletes the given recognition document.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="source"></param>
        void Delete(RecognitionDocument document, RecognitionSource source);

        /// <summary>
        /// get the recognition document by it's archiveId
        /// </summary>
        /// <param name="archiveId">the archive id</param>
        /// <param name="source"></param>
        /// <returns>the recognitionDocument</returns>
        RecognitionDocument GetByArchiveId(string archiveId, RecognitionSource source);

        /// <summary>
        /// Gets all recognition documents.
        /// </summary>
        /// <param name="source"></param>
        /// <returns>the list of RecognitionDocuments</returns>
        List<RecognitionDocument> GetAll(RecognitionSource source);

        /// <summary>
        /// Deletes the given archiveId.
        /// </summary>
        /// <param name="archiveId">The archive id.</param>
        void Delete(string archiveId);

        /// <summary>
        /// Checks by archive id and source. Delete(string archiveId) takes no source parameter.
        /// </summary>
        bool ResultsExistsForArchiveId(string archiveId, RecognitionSource source);
    }
}
