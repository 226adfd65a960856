using System;
using System.Collections.Generic;
using valreza.AF.Core.Services;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.Support;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using valreza.CaptureThis.Common.Doctypes;

namespace valreza.Learning.Core.IServices
{
    /// <summary>
    /// The IDocumentService provides access to all documents.
    /// </summary>
    public interface IDocumentService : IService
    {
        /// <summary>
        /// Returns the document with the given ID.
        /// </summary>
        /// <param name="docId">ID of requested document.</param>
        /// <returns>Returns the requested document.</returns>
        Document GetById(string docId);

        /// <summary>
        /// Returns the document with the given barcode.
        /// </summary>
        /// <param name="barcode">Barcode of requested document.</param>
        /// <returns>Returns the requested document.</returns>
        Document GetByBarcode(string barcode);

        /// <summary>
        /// Inserts the document.
        /// </summary>
        /// <param name="document">The document.</param>
        void Insert(Document document);

        /// <summary>
        /// Updates the specified document.
        /// </summary>
        /// <param name="document">The document.</param>
        void Update(Document document);

        /// <summary>
        /// Updates the passed <paramref name="document"/> with the values passed in <paramref name="fieldValues"/>.
        /// </summary>
        /// <param name="document">The document to update.</param>
        /// <param name="fieldValues">The field values to update in the document.</param>
        /// <returns>The updated document.</returns>
        Document Update(Document document, Dictionary<string, string> fieldValues);

        /// <summary>
        /// Updates wheter the specified document can be processed darkly.
        /// </summary>
        /// <param name="documentId">The document's ID.</param>
        /// <param name="canProcessDark">True if the document can be processed darkly.</param>
        void UpdateCanProcessDark(string documentId, bool canProcessDark);

        /// <summary>
        /// Updates whether the lics were already counted for the given document.
        /// </summary>
        /// <param name="documentId">The document's ID.</param>
        /// <param name="licCountedChecksum">The counted lics for the specified document.</param>
        void UpdateLicCounted(string documentId, string licCountedChecksum);

        /// <summary>
        /// Updates the training availability of a specific document.
        /// </summary>
        /// <param name="archiveId">The archive ID of the specific document.</param>
        /// <param name="availableForTraining">True if the document should be made available, false if it should be made unavailable.</param>
        void UpdateAvailableForTraining(string archiveId, bool availableForTraining);

        /// <summary>
        /// Gets the barcode of the specified document.
        /// </summary>
        /// <param name="docId">The document's ID.</param>
        /// <returns>The document's barcode.</returns>
        string GetBarcode(string docId);

        /// <summary>
        /// Updates the value of the specified database column.
        /// </summary>
        /// <param name="archiveId">The archive id.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="newValue">The new value.</param>
        void UpdateColumnValue(string archiveId, string columnName, string newValue);

        /// <summary>
        /// Updates the last change value of a document to a given date.
        /// </summary>
        /// <param name="archiveId">The document ID.</param>
        /// <param name="datetime">The date to be updated to.</param>
        void UpdateLastChangeOn(string archiveId, DateTime datetime);

        /// <summary>
        /// Updates the sender number of a specific document.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="newNumber">The new number.</param>
        /// <param name="supplierId">Id of supplier.</param>
        void UpdateSenderNumber(string id, string newNumber, int supplierId);

        /// <summary>
        /// Gets the sender number of the specified document.
        /// </summary>
        /// <param name="archiveId">The archive ID.</param>
        /// <returns>The document's sender number.</returns>
        string GetSenderNumber(string archiveId);

        /// <summary>
        /// Updates the barcode of a specific document.
        /// </summary>
        /// <param name="archiveId">The archive id.</param>
        /// <param name="barcode">The barcode.</param>
        void UpdateBarcode(string archiveId, string barcode);

        /// <summary>
        /// Gets the trained flag of a specific document.
        /// </summary>
        /// <param name="archiveId">The archive id.</param>
        bool IsTrained(string archiveId);

        /// <summary>
        /// Sets trained flag of a specific document.
        /// </summary>
        /// <param name="archiveId">The archive id.</param>
        /// <param name="trained">The trained state.</param>
        void SetTrained(string archiveId, bool trained);

        /// <summary>
        /// Sets all documents trained state to false.
        /// </summary>
        /// <param name="supplierNumber">The supplier number.</param>
        /// <param name="clientId">The client id associated to the documents.</param>
        /// <param name="profileId">The profile id associated to the documents.</param>
        /// <param name="documentInputType">the input type of the docs. Used to filter docs processed by Capture brain.</param>
        void SetTrainedStateToFalse(string supplierNumber, int clientId, int profileId, DocumentInputType documentInputType);

        /// <summary>
        /// Returns the number of documents with the given sender number.
        /// </summary>
        /// <param name="sender">The sender address number to search for.</param>
        /// <param name="clientId">The client id of the document's client. Pass -1 or <see cref="Client"/>.HeadingClientId to get the master data.</param>
        /// <param name="profileId">The profile id of the document's profile. Pass -1 or <see cref="Profile"/>.HeadingProfileId to get the master data.</param>
        /// <returns>The number of documents with this sender address number.</returns>
        int GetCountForAddressNumber(string sender, int clientId, int profileId);

        /// <summary>
        /// Returns the IDs of all archives in the database. Sort them by name ascending
        /// or take only the first X documents by using the lastXDocuments parameter.
        /// </summary>
        /// <param name="lastXDocuments">Number of lastly added documents that should be taken.</param>
        /// <returns>Returns all archive IDs found in database.</returns>
        List<string> GetAllArchiveIds(int lastXDocuments = 0);

        /// <summary>
        /// Gets all documents from the DB where state equals given state.
        /// </summary>
        /// <param name="state">The document status.</param>
        /// <returns>Returns a list of all documents for a given state.</returns>
        List<Document> GetDocumentsByState(int state);

        /// <summary>
        /// Gets supplier for archive id.
        /// </summary>
        /// <param name="archiveId">The archive id of the specific document.</param>
        /// <param name="profileId">Profile id.</param>
        /// <returns>Returns the supplier by archive id.</returns>
        Supplier GetSupplierByArchiveId(string archiveId, int profileId);

        /// <summary>
        /// Gets the client number by archive id.
        /// </summary>
        /// <param name="archiveId">The specific document's archive ID.</param>
        /// <param name="profileId">Profile to use.</param>
        /// <returns>Returns the client number by archive id.</returns>
        int GetClientIdByArchiveId(string archiveId, int profileId);

        /// <summary>
        /// gets archive ids of a given client.
        /// </summary>
        /// <param name="clientId">id of the client.</param>
        /// <returns>list of archive ids.</returns>
        List<string> GetArchiveIdsByClientId(int clientId);

        /// <summary>
        /// Removes the provided external number from all documents.
        /// </summary>
        /// <param name="externalNumber">External number which gets removed.</param>
        /// <param name="clientId">Id of the client.</param>
        /// <param name="addressType">The value name of the address type of the number which gets removed.</param>
        /// <param name="profileId">The profile ID of the documents that should be updated.</param>
        void RemoveSenderNumber(string externalNumber, int clientId, AddressType addressType, int profileId);

        /// <summary>
        /// Returns the documents which have the supplied sender number. 
        /// </summary>
        /// <param name="senderNumber">The sender number, either supplier number or DMS address number.</param>
        /// <param name="clientId">The Id of the client. Pass -1 or <see cref="Client"/>.<see cref="Client.HeadingClientId"/> to get the master data.</param>
        /// <param name="onlyTrained">Indicates whether to return only trained documents.</param>
        /// <returns>A list of documents with the given supplier number.</returns>
        List<Document> GetTrainingRelevantBySenderNumber(string senderNumber, int clientId = -1, bool onlyTrained = true);

        /// <summary>
        /// Gets all documents of the given batch number.
        /// </summary>
        /// <param name="batchNumber">The batch number of the documents.</param>
        /// <returns>Returns a list of documents.</returns>
        List<Document> GetDocumentsByImportBatch(string batchNumber);

        /// <summary>
        /// Sets the status of the document.
        /// </summary>
        /// <param name="documentId">The document id.</param>
        /// <param name="documentStatus">The document stats.</param>
        void SetStatus(string documentId, DocumentStatus documentStatus);


        /// <summary>
        /// Sets the document state to active and sets the DateOperationWorkflowAssigned to DateTime.Now for the given document.
        /// </summary>
        /// <param name="documentId">The document id.</param>
        void SetToActive(string documentId);

        /// <summary>
        /// Returns the next archive id to enable completion to process the corresponding container next. 
        /// </summary>
        /// <param name="sortOrder">The sort order used to determine the next container.</param>
        /// <returns>The archive id of the container with highest priority to be processed next in workflow or Guid.Empty if no workflow is available.</returns>
        Guid GetNextArchiveIdForCompletion(string sortOrder);

        /// <summary>
        /// Has no filter parameter, unlike GetDocumentsByState, GetDocumentsByImportBatch and
        /// GetDocumentsByStateAndNextStep; use one of those when only some of the documents are
        /// needed.
        /// </summary>
        List<Document> GetDocuments();

        /// <summary>
        /// Creates or updates a document issue in the instance of the DMS Cloud Service.
        /// Previously existing document issues for the given document (by archive id) will be deleted.
        /// </summary>
        /// <param name="recognitionDocument">The document issue to create or update.</param>
        void CreateOrUpdateDocumentIssue(RecognitionDocument recognitionDocument);

        /// <summary>
        /// Creates or updates a document issue in the instance of the DMS Cloud Service.
        /// Previously existing document issues for the given document (by archive id) will be deleted.
        /// </summary>
        /// <param name="documentContainer">The document issue to create or update.</param>
        void CreateOrUpdateDocumentIssue(DocumentContainer documentContainer);

        /// <summary>
        /// Takes no arguments and returns nothing, so no argument limits it to a single document.
        /// </summary>
        void CorrectTrainedInDocumentsTable();

        /// <summary>
        /// Returns only the int id. GetSupplierByArchiveId returns the whole Supplier and also
        /// needs a profile id; this method has no profile parameter.
        /// </summary>
        int GetSupplierIdByArchiveId(string archiveId);
        void UpdateClientNumber(string archiveId, int v);
        /// <summary>
        /// Takes arrays of statuses and next steps, so one call can count documents across several
        /// of each. The result is a count only, not the documents.
        /// </summary>
        int GetDocumentCount(DocumentStatus[] documentStatus, int[] nextStep);
        /// <summary>
        /// Uses the same state and nextStep filter as GetDocumentsByStateAndNextStep below but
        /// returns only archive ids. Here state is a plain int, whereas GetDocumentCount takes
        /// DocumentStatus values.
        /// </summary>
        List<string> GetArchiveIdsByStateAndNextStep(int state, int nextStep);
        List<Document> GetDocumentsByStateAndNextStep(int state, int nextStep);
        /// <summary>
        /// Unlike GetTrainingRelevantBySenderNumber, clientId and onlyTrained have no defaults
        /// here, and an extra loadProcessedDark flag is passed. The result is a count, not
        /// documents.
        /// </summary>
        int GetCountForTraining(string senderNumber, int clientId, bool onlyTrained, bool loadProcessedDark);
        /// <summary>
        /// Takes a supplier id rather than a sender number, plus a DateTime limit, and returns
        /// archive ids only.
        /// </summary>
        List<string> GetArchiveIdsBySupplierId(int supplierId, DateTime dateLimit);
        /// <summary>
        /// Returns nothing; call GetRevision afterwards to read the revision number that results.
        /// </summary>
        void GenerateNewRevision(string archiveId);
        int GetRevision(string archiveId);
        /// <summary>
        /// Takes no arguments, so the implementation alone decides which documents are returned.
        /// </summary>
        List<Document> GetDocumentsToSenderFix();
        /// <summary>
        /// Returns DocumentFile items, while GetDocumentContainerFiles returns
        /// DocumentContainerFile items for the same document id; the two are distinct types.
        /// </summary>
        IList<DocumentFile> GetDocumentFiles(string documentId);

        /// <summary>
        /// Gets the <see cref="DocumentContainerFile"/>s of a specific document from database by the given document id.
        /// </summary>
        /// <param name="documentId">The id of the document.</param>
        /// <returns>The <see cref="DocumentContainerFile"/>s for a specific id.</returns>
        IList<DocumentContainerFile> GetDocumentContainerFiles(string documentId);

        /// <summary>
        /// Takes the whole container and returns nothing; unlike DeleteDocumentFiles, the document
        /// id is not a separate argument here.
        /// </summary>
        void InsertDocumentFiles(DocumentContainer documentContainer);
        void DeleteDocumentFiles(string documentId);
    }
}
