using System;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Files;
using valreza.AF.Data.Repositories;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.CaptureThis.Common.Files;

namespace valreza.Learning.Data.IRepositories {
    /// <summary>
    /// Stores files, their field states and the processed and deleted status of documents keyed by
    /// archive id.
    /// </summary>
    public interface IFileRepository : IRepository,IDisposable
    {
        /// <summary>
        /// Marks an archive id as deleted; RemoveDeletedDocument takes the mark off again.
        /// </summary>
        void InsertDeletedDocument(string archiveId);
        void RemoveDeletedDocument(string archiveId);

        /// <summary>
        /// Saves a file to the database
        /// </summary>
        /// <param name="file">File to save to database</param>
        void InsertFile(File file);

        /// <summary>
        /// Removes a relation between a file and a fieldstate associated with it in database
        /// </summary>
        /// <param name="fileId">identifier of the relation to remove from database</param>
        void DeleteFileFieldStateByFile(int fileId);

        Dictionary<int, FileFieldState> GetFileFieldStates(int fileId);

        /// <summary>
        /// Removes a relation between a file and a fieldstate associated with it in database
        /// </summary>
        /// <param name="fieldId">identifier of the relation to remove from database</param>
        void DeleteFileFieldStateByField(int fieldId);

        /// <summary>
        /// Removes a file from the database
        /// </summary>
        /// <param name="file">File to remove from database</param>
        void DeleteFile(File file);

        /// <summary>
        /// Updates a file in the database
        /// </summary>
        /// <param name="file">File to update in database</param>
        void UpdateFile(File file);

        /// <summary>
        /// Gets all files belonging to a archive Id
        /// </summary>
        /// <param name="archiveId">Archive Identifier</param>
        List<File> GetFilesByArchiveId(string archiveId);

        /// <summary>
        /// Gets a file with a archiveId and row id in the document file table
        /// </summary>
        /// <param name="archiveId">Archive Identifier</param>
        /// <param name="documentFileRowId">Row in document file table</param>
        File GetFileByArchiveId(string archiveId, Guid documentFileRowId);

        /// <summary>
        /// Gets a file from the database with WITHOUT EXTENDED DATA by filename
        /// </summary>
        /// <param name="filename">name of the file to get from database</param>
        File GetFile(string filename);

        /// <summary>
        /// Gets a file from the database with WITHOUT EXTENDED DATA by Id
        /// </summary>
        /// <param name="id">Id of the file to get from database</param>
        File GetFile(int id);

        /// <summary>
        /// Gets all files from the database WITH EXTENDED DATA
        /// </summary>
        List<File> GetFiles();

        /// <summary>
        /// Sets the ProfileId of all files that link to the given profileId to NULL. 
        /// Purpose: Some databases have files without one and it even can happen the profile in files is assigned wrong.
        /// This method is used to fix the problem and kind of reset the failure
        /// 
        /// (<code>valreza.Learning.Data.Repositories.FileRepository</code> has a problem with reading null value of database attribute Profile.)
        /// </summary>
        void NullProfileId(int profileId);

        /// <summary>
        /// Gets the count of documents for a list of fields
        /// </summary>
        /// <param name="learningFieldIds">List of learning fields that we want to check if they have been recognized</param>
        /// <returns></returns>
        int GetDocumentCount(List<int> learningFieldIds);
        /// <summary>
        /// Maps each given archive id to whether it has been processed.
        /// </summary>
        Dictionary<string, bool> GetProcessedStatus(List<string> archiveIds);
        /// <summary>
        /// Returns the processed archive ids, either from the given list or, without an argument,
        /// across all documents.
        /// </summary>
        List<string> GetProcessedDocs(List<string> archiveIds);
        List<string> GetProcessedDocs();
        bool DocumentProcessed(string archiveId);
        /// <summary>
        /// Processing is recorded together with a type, a comment and a DMS flag. Because the DMS
        /// flag is stored too, a DMS record and a normal record are removed by two different
        /// methods.
        /// </summary>
        void SetDocumentProcessed(string archiveId, DateTime processingTime,FileProcessedType type,string comment,bool dms);
        void RemoveFromProcessedDocumentsDms(string archiveId);
        void RemoveFromProcessedDocuments(string archiveId);
        /// <summary>
        /// Moves training data to another fingerprint and supplier. The second method does this for
        /// the files of a single archive id only.
        /// </summary>
        void MoveTrainingToNewSupplier(int destinationFingerprintId,int supplierIdForFiles);
        void MoveTrainingForFileToSupplier(int destinationFingerprintId, string archiveId);
    }
}
