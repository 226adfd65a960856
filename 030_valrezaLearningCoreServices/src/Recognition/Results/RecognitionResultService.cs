/*
 * Reads a single recognition result by archive id and field id in its own committed unit of work.
 * Every other member of the service interface throws NotSupportedException, so callers must write
 * and delete results through the document.
 */
using System;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Data.IRepositories;

namespace valreza.Learning.Core.Services.Recognition.Results
{
    /// <summary>
    /// Single stored recognition results (RecognitionResults table), read per archive id and
    /// field. The results are written with their document (IResultService), so the repository
    /// offers no single-row writes.
    /// </summary>
    public class RecognitionResultService : ServiceBase.ServiceBase, IRecognitionResultService
    {
        public RecognitionResult Read(string archiveId, int fieldId)
        {
            using (var unitOfWork = CreateUnitOfWork())
            {
                // The pair of archive id and field id identifies the result; the repository offers
                // no read by a numeric id.
                var result = RepositoryFactory.Get<IRecognitionResultRepository>(unitOfWork).Read(archiveId, fieldId);
                unitOfWork.Commit();
                return result;
            }
        }

        public void Create(RecognitionResult recognitionResult)
        {
            throw new NotSupportedException("Recognition results are stored with their document (IResultService).");
        }

        /// <summary>
        /// This overload by numeric id always throws, while the overload taking archive id and
        /// field id above does the work.
        /// </summary>
        public RecognitionResult Read(int id)
        {
            throw new NotSupportedException("Recognition results are read by archive id and field.");
        }

        public bool Update(RecognitionResult recognitionResult)
        {
            throw new NotSupportedException("Recognition results are stored with their document (IResultService).");
        }

        /// <summary>
        /// Like Create and Update, Delete throws before touching the database, so no unit of work
        /// is opened.
        /// </summary>
        public bool Delete(int id)
        {
            throw new NotSupportedException("Recognition results are deleted with their document (IResultService).");
        }
    }
}
