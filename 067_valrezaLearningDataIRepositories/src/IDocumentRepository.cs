using System;
using System.Collections.Generic;
using valreza.Learning.Domain.ValueObjects.Support;
using valreza.AF.Data.Repositories;
using valreza.CaptureThis.Common.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;

namespace valreza.Learning.Data.IRepositories {
    /// <summary>
    /// Repository interface for accessing the document table
    /// </summary>
    public interface IDocumentRepository : IRepository, IDisposable {
        /// <summary>
        /// Documents are keyed by string archive ids.
        /// </summary>
        Document GetById(string docId);
        List<Document> GetDocumentsByState(int state);
        void Insert(Document document);
        /// <summary>
        /// Updates the given document
        /// </summary>
        /// <param name="document"></param>
        void Update(Document document);
        /// <summary>
        /// Updates the checksum for licence counting for the given document
        /// </summary>
        /// <param name="documentId"></param>
        /// <param name="licCountedChecksum">the checksum</param>
        void UpdateLicCounted(string documentId, string licCountedChecksum);
        /// <summary>
        /// Writes a value into one named column. The column name is passed as a string, so it must
        /// match an existing column.
        /// </summary>
        void UpdateColumnValue(string archiveId, string columnName, string newValue);
        void UpdateLastChangeOn(string archiveId, DateTime datetime);
        void UpdateSenderNumber(string id, string newNumber, int supplierId);
        /// <summary>
        /// Removes the given sender number from a client's documents.
        /// </summary>
        void RemoveSenderNumber(string currentExternalNumber, int clientId);
        string GetSenderNumber(string archiveId);
        void UpdateBarcode(string archiveId, string barcode);
        string GetBarcode(string archiveId);
        void UpdateCanProcessDark(string documentId, bool canProcessDark);
        void UpdateAvailableForTraining(string archiveId, bool availableForTraining);
        void UpdateTrained(string archiveId, bool trained);
        /// <summary>
        /// Marks the training of one sender as invalid, scoped to client, profile and input type,
        /// so those documents can be trained again.
        /// </summary>
        void SetTrainedStateToFalse(string supplierNumber, int clientId, Profile profile,DocumentInputType documentInputType);
        /// <summary>
        /// Gets the count of a document for a specific sender from the archive and document table
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="clientId"></param>
        /// <param name="profileName"></param>
        /// <returns></returns>
        int GetCountForAddressNumber(string sender, int clientId, string profileName);
        /// <summary>
        /// Narrows the given archive ids to those that must be recognized. The overload with client
        /// id and sender number restricts the result further.
        /// </summary>
        List<string> MustRecognize(List<string> archiveIds, int clientId, string senderNumber);
        List<string> MustRecognize(List<string> archiveIds);
        /// <summary>
        /// Gets all archiveIds in documents_table
        /// </summary>
        /// <param name="lastXDocuments">Optional param to get only the last X processed documents</param>
        /// <returns></returns>
        List<string> GetAllArchiveIds(int lastXDocuments = 0);
        /// <summary>
        /// Returns only archive ids; use GetDocuments when full documents are needed.
        /// </summary>
        List<string> GetArchiveIdsByClientId(int clientId);
        Document GetByBarcode(string barcode);
        bool IsTrained(string archiveId);
        List<Document> GetTrainingRelevantBySenderNumber(string senderNumber, int clientId, bool onlyTrained);
        /// <summary>
        /// The flags select whether only trained documents are counted and whether dark-processed
        /// documents are included.
        /// </summary>
        int GetCountForTraining(string senderNumber, int clientId, bool onlyTrained, bool loadProcessedDark);
        List<Document> GetDocumentsByImportBatch(string batchNumber);

        /// <summary>
        /// Changes a document's status; SetToActive is a shortcut for one particular state.
        /// </summary>
        void SetStatus(string documentId, DocumentStatus documentStatus);
        void SetToActive(string documentId);
        List<Document> GetDocuments();
        void SetDocumentIssue(string archiveId, string documentIssue);
        /// <summary>
        /// Will correct the trained flag in the documents table. Only use this in exceptional circumstances!!!
        /// It will basically set the flag to false on all documents that do not have a fingerprint relation!
        /// </summary>
        void CorrectTrainedInDocumentsTable();
        /// <summary>
        /// Resolves the supplier stored for the given archive id.
        /// </summary>
        int GetSupplierIdByArchiveId(string archiveId);
        /// <summary>
        /// Sets the client number for a given archiveid. This should not be necessary, as the client number is set during import.
        /// However this ensures that all the client numbers are set!
        /// </summary>
        /// <param name="archiveId"></param>
        /// <param name="clientId"></param>
        void UpdateClientNumber(string archiveId, int clientId);
        /// <summary>
        /// Returns the next archive id that should be used for completion.
        /// </summary>
        /// <param name="sortOrder">The sort order to use for getting the next archive id.
        /// the order by list will be taken as given. If the list is empty, it will sort
        /// based on priority and on age of the documents.</param>
        /// <exception cref="Valreza.Learning.Data.Exceptions.NoDocumentFoundException">Thrown if no archive id was found</exception>
        /// <returns></returns>
        string GetNextArchiveIdForCompletion(string sortOrder);

        /// <summary>
        /// Counts documents that match any of the given statuses and any of the given next steps.
        /// </summary>
        int GetDocumentCount(DocumentStatus[] documentStatus, int[] nextStep);
        List<string> GetArchiveIdsByStateAndNextStep(int state, int nextStep);
        /// <summary>
        /// Only documents newer than dateLimit are returned.
        /// </summary>
        List<string> GetArchiveIdsBySupplierId(int supplierId, DateTime dateLimit);
        List<Document> GetDocumentsByStateAndNextStep(int state, int nextStep);
        /// <summary>
        /// Each call creates a new revision; GetRevision reads the current revision number.
        /// </summary>
        void GenerateNewRevision(string archiveId);
        int GetRevision(string archiveId);
        /// <summary>
        /// Returns the documents whose sender number still needs fixing.
        /// </summary>
        List<Document> GetDocumentsToSenderFix();
        IList<DocumentFile> GetDocumentFiles(string docid);
        /// <summary>
        /// Document files are stored separately from the document row. Delete them with
        /// DeleteDocumentFiles before inserting a replacement set.
        /// </summary>
        void InsertDocumentFiles(IList<DocumentFile> documentFiles);
        void DeleteDocumentFiles(string documentId);
    }
}
