/*
 * Serves IFileRepository for the web variant by forwarding file updates, file look-up by archive
 * id and file field-state reads to WebConnection.Proxy, while most other members throw
 * NotImplementedException. The forwarding calls pass their arguments and results through unchanged
 * and keep no state of their own. One read is answered locally with a new empty dictionary instead
 * of a proxy call. Processed-document tracking, deletion, insertion and training moves are not
 * available through this type.
 */
using System;
using System.Collections.Generic;
using valreza.AF.Common.Logging;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Files;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Files;
using valreza.Learning.Domain.ValueObjects.Files.FileLoading;


namespace valreza.Learning.Data.Repositories.Web
{
    /// <summary>
    /// Of the interface members, only GetNotTrainableFieldsForVariants, GetFileFieldStates,
    /// UpdateFile and the one-argument GetFileByArchiveId return without throwing.
    /// </summary>
    public class FileRepositoryWeb : RepositoryBase, IFileRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(FileRepositoryWeb));

        /// <summary>
        /// Passes the unit of work to RepositoryBase and stores nothing else.
        /// </summary>
        public FileRepositoryWeb(IUnitOfWork unitOfWork) : base(unitOfWork)
        {

        }

        /// <summary>
        /// Creates a new empty dictionary on each call without using either argument, so callers
        /// always get zero entries and can add to the result without affecting later calls.
        /// </summary>
        public Dictionary<int, List<int>> GetNotTrainableFieldsForVariants(int supplierId, int profileId)
        {
            return new Dictionary<int, List<int>>();
        }

        /// <summary>
        /// Returns the proxy's dictionary for the file id as it is; the result is keyed by int with
        /// a FileFieldState for each entry.
        /// </summary>
        public Dictionary<int, FileFieldState> GetFileFieldStates(int fileId)
        {
            return WebConnection.Proxy.GetFileFieldStates(fileId);
        }

        /// <summary>
        /// Sends the whole File object to the proxy; no fields are checked or changed first.
        /// </summary>
        public void UpdateFile(File file)
        {
            WebConnection.Proxy.UpdateFile(file);
        }

        /// <summary>
        /// Looks up by archive id alone and returns whatever the proxy gives back.
        /// </summary>
        public File GetFileByArchiveId(string archiveId)
        {
            return WebConnection.Proxy.GetFileByArchiveId(archiveId);
        }

        /// <summary>
        /// From here to the end of the class every member throws NotImplementedException.
        /// </summary>
        public void DeleteFile(File file)
        {
            throw new NotImplementedException();
        }

        public void DeleteFileFieldStateByField(int fieldId)
        {
            throw new NotImplementedException();
        }

        public void DeleteFileFieldStateByFile(int fileId)
        {
            throw new NotImplementedException();
        }

        public bool DocumentProcessed(string archiveId)
        {
            throw new NotImplementedException();
        }

        public int GetDocumentCount(List<int> learningFieldIds)
        {
            throw new NotImplementedException();
        }

        public File GetFile(int id)
        {
            throw new NotImplementedException();
        }

        public File GetFile(string filename)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// This overload also takes a document-file row Guid, but unlike the one-argument form
        /// above it throws instead of calling the proxy.
        /// </summary>
        public File GetFileByArchiveId(string archiveId, Guid documentFileRowId)
        {
            throw new NotImplementedException();
        }

        public List<File> GetFiles()
        {
            throw new NotImplementedException();
        }

        public List<File> GetFilesByArchiveId(string archiveId)
        {
            throw new NotImplementedException();
        }

        public List<string> GetProcessedDocs()
        {
            throw new NotImplementedException();
        }

        public List<string> GetProcessedDocs(List<string> archiveIds)
        {
            throw new NotImplementedException();
        }

        public Dictionary<string, bool> GetProcessedStatus(List<string> archiveIds)
        {
            throw new NotImplementedException();
        }

        public void InsertDeletedDocument(string archiveId)
        {
            throw new NotImplementedException();
        }

        public void InsertFile(File file)
        {
            throw new NotImplementedException();
        }

        public void MoveTrainingForFileToSupplier(int destinationFingerprintId, string archiveId)
        {
            throw new NotImplementedException();
        }

        public void MoveTrainingToNewSupplier(int destinationFingerprintId, int supplierIdForFiles)
        {
            throw new NotImplementedException();
        }

        public void NullProfileId(int profileId)
        {
            throw new NotImplementedException();
        }

        public void RemoveDeletedDocument(string archiveId)
        {
            throw new NotImplementedException();
        }

        public void RemoveFromProcessedDocuments(string archiveId)
        {
            throw new NotImplementedException();
        }

        public void RemoveFromProcessedDocumentsDms(string archiveId)
        {
            throw new NotImplementedException();
        }

        public void SetDocumentProcessed(string archiveId, DateTime processingTime, FileProcessedType type, string comment, bool dms)
        {
            throw new NotImplementedException();
        }
    }
}
