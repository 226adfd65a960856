/*
 * Stores and reads recognition documents for one recognition source, keyed by archive id. Every
 * method opens its own unit of work, gets the document repository from it, makes its calls and
 * commits before returning, so no state carries over between calls. InsertOrUpdate is the only
 * method that makes two repository calls, and both run in the same unit.
 */
using System.Collections.Generic;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.ValueObjects.Recognition;

namespace valreza.Learning.Core.Services.RecogitionDocuments
{
    /// <summary>
    /// The recognized documents with their results, stored per recognition source.
    /// </summary>
    public class RecognitionDocumentService : ServiceBase.ServiceBase, IRecognitionDocumentService
    {
        public void Insert(RecognitionDocument document, RecognitionSource source)
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                // Insert does not check for an existing entry; InsertOrUpdate chooses between the
                // two writes.
                RepositoryFactory.Get<IRecognitionDocumentRepository>(unitOfWork).Insert(document, source);
                unitOfWork.Commit();
            }
        }

        public void Update(RecognitionDocument document, RecognitionSource source)
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                // The source goes along with the document, so the update touches only what is
                // stored for that source.
                RepositoryFactory.Get<IRecognitionDocumentRepository>(unitOfWork).Update(document, source);
                unitOfWork.Commit();
            }
        }

        /// <summary>
        /// Updates the document when results of this source are stored for its archive id, else
        /// inserts it.
        /// </summary>
        public void InsertOrUpdate(RecognitionDocument document, RecognitionSource source)
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                var repository = RepositoryFactory.Get<IRecognitionDocumentRepository>(unitOfWork);
                // The existence check and the write share one unit of work and one commit. For
                // example, archive id "A1" with stored results for source S is updated, and the
                // same id under another source without results is inserted.
                if (repository.ResultsExistsForArchiveId(document.ArchiveId, source))
                    repository.Update(document, source);
                else
                    repository.Insert(document, source);
                unitOfWork.Commit();
            }
        }

        public RecognitionDocument GetByArchiveId(string archiveId, RecognitionSource source)
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                // Reads also commit their unit of work before the result is returned.
                var result = RepositoryFactory.Get<IRecognitionDocumentRepository>(unitOfWork).GetByArchiveId(archiveId, source);
                unitOfWork.Commit();
                return result;
            }
        }

        public List<RecognitionDocument> GetAll(RecognitionSource source)
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                var result = RepositoryFactory.Get<IRecognitionDocumentRepository>(unitOfWork).GetAll(source);
                unitOfWork.Commit();
                return result;
            }
        }

        public void Delete(string archiveId)
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                // Delete takes only the archive id and no source, unlike the other methods; what
                // it removes is decided by the repository.
                RepositoryFactory.Get<IRecognitionDocumentRepository>(unitOfWork).Delete(archiveId);
                unitOfWork.Commit();
            }
        }
    }
}
