/*
 * Serves IDocumentRepository calls for the web variant by handing a small set of them to
 * WebConnection.Proxy and throwing NotImplementedException for the rest. The forwarding members
 * add no checks, caching or mapping of their own: arguments go to the proxy unchanged, and results
 * or exceptions come back unchanged. No state is kept between calls apart from what RepositoryBase
 * holds, so forwarded calls can be made in any order. Callers therefore get reads, inserts,
 * updates, trained-state changes and must-recognize filtering through this type, while every other
 * document operation fails at runtime.
 */
using valreza.Workflow.Core;
using System;
using valreza.CaptureThis.Common.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using System.Collections.Generic;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Data.Repositories;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.ValueObjects.Support;

namespace valreza.Learning.Data.Repositories.Web
{
    /// <summary>
    /// Only GetById, Insert, Update, both UpdateTrained overloads and both MustRecognize overloads
    /// reach the proxy, and every later member throws.
    /// </summary>
    public class DocumentRepositoryWeb : RepositoryBase, IDocumentRepository
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(DocumentRepositoryWeb));

        /// <summary>
        /// Hands the unit of work to RepositoryBase; the forwarding methods use WebConnection.Proxy
        /// rather than anything stored here.
        /// </summary>
        public DocumentRepositoryWeb(IUnitOfWork unitOfWork) : base(unitOfWork)
        {

        }

        /// <summary>
        /// Returns whatever the proxy gives for the id, with no null check or fallback in this
        /// method.
        /// </summary>
        public Document GetById(string docId)
        {
            return WebConnection.Proxy.GetDocumentById(docId);
        }

        /// <summary>
        /// Insert and Update each send the whole Document object to the proxy in one call; nothing
        /// is changed or validated on this side first.
        /// </summary>
        public void Insert(Document document)
        {
            WebConnection.Proxy.InsertDocument(document);
        }

        public void Update(Document document)
        {
            WebConnection.Proxy.UpdateDocument(document);
        }

        /// <summary>
        /// Sets the trained flag for a single archive id, while the overload below works from
        /// supplier number, client, profile and input type instead.
        /// </summary>
        public void UpdateTrained(string archiveId, bool trained)
        {
            WebConnection.Proxy.UpdateTrained(archiveId, trained);
        }

        /// <summary>
        /// Forwards all four values unchanged to the proxy's UpdateTrained overload with the same
        /// shape; the fully qualified parameter types name the same Profile and DocumentInputType
        /// that SetTrainedStateToFalse uses in short form.
        /// </summary>
        public void UpdateTrained(string supplierNumber, int clientId, Domain.Entities.Profiles.Profile profile, CaptureThis.Common.Doctypes.DocumentInputType documentInputType)
        {
            WebConnection.Proxy.UpdateTrained(supplierNumber, clientId, profile, documentInputType);
        }

        /// <summary>
        /// This overload calls the proxy method MustRecognizeDocuments and passes on the client id
        /// and sender number, whereas the one-argument overload below calls the proxy's
        /// MustRecognize; the two overloads reach different remote calls.
        /// </summary>
        public List<string> MustRecognize(List<string> archiveIds, int clientId, string senderNumber)
        {
            return WebConnection.Proxy.MustRecognizeDocuments(archiveIds, clientId, senderNumber);
        }

        public List<string> MustRecognize(List<string> archiveIds)
        {
            // Sends only the archive id list, so any filtering by client or sender is left to the
            // proxy side.
            return WebConnection.Proxy.MustRecognize(archiveIds);
        }

        /// <summary>
        /// From here to the end of the class every member throws NotImplementedException whatever
        /// its arguments are.
        /// </summary>
        public void CorrectTrainedInDocumentsTable()
        {
            throw new NotImplementedException();
        }

        public void DeleteDocumentFiles(string documentId)
        {
            throw new NotImplementedException();
        }

        public void GenerateNewRevision(string archiveId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The default lastXDocuments of 0 is part of the interface signature only; the call throws
        /// for that value and for any other.
        /// </summary>
        public List<string> GetAllArchiveIds(int lastXDocuments = 0)
        {
            throw new NotImplementedException();
        }

        public List<string> GetArchiveIdsByClientId(int clientId)
        {
            throw new NotImplementedException();
        }

        public List<string> GetArchiveIdsByStateAndNextStep(int state, int nextStep)
        {
            throw new NotImplementedException();
        }

        public List<string> GetArchiveIdsBySupplierId(int supplierId, DateTime dateLimit)
        {
            throw new NotImplementedException();
        }

        public string GetBarcode(string archiveId)
        {
            throw new NotImplementedException();
        }

        public Document GetByBarcode(string barcode)
        {
            throw new NotImplementedException();
        }

        public int GetCountForAddressNumber(string sender, int clientId, string profileName)
        {
            throw new NotImplementedException();
        }

        public int GetCountForTraining(string senderNumber, int clientId, bool onlyTrained, bool loadProcessedDark)
        {
            throw new NotImplementedException();
        }

        public int GetDocumentCount(DocumentStatus[] documentStatus, int[] nextStep)
        {
            throw new NotImplementedException();
        }

        public IList<DocumentFile> GetDocumentFiles(string docid)
        {
            throw new NotImplementedException();
        }

        public List<Document> GetDocuments()
        {
            throw new NotImplementedException();
        }

        public List<Document> GetDocumentsByImportBatch(string batchNumber)
        {
            throw new NotImplementedException();
        }

        public List<Document> GetDocumentsByState(int state)
        {
            throw new NotImplementedException();
        }

        public List<Document> GetDocumentsByStateAndNextStep(int state, int nextStep)
        {
            throw new NotImplementedException();
        }

        public List<Document> GetDocumentsToSenderFix()
        {
            throw new NotImplementedException();
        }

        public string GetNextArchiveIdForCompletion(string sortOrder)
        {
            throw new NotImplementedException();
        }

        public int GetRevision(string archiveId)
        {
            throw new NotImplementedException();
        }

        public string GetSenderNumber(string archiveId)
        {
            throw new NotImplementedException();
        }

        public int GetSupplierIdByArchiveId(string archiveId)
        {
            throw new NotImplementedException();
        }

        public List<Document> GetTrainingRelevantBySenderNumber(string senderNumber, int clientId, bool onlyTrained)
        {
            throw new NotImplementedException();
        }

        public void InsertDocumentFiles(IList<DocumentFile> documentFiles)
        {
            throw new NotImplementedException();
        }

        public bool IsTrained(string archiveId)
        {
            throw new NotImplementedException();
        }

        public void RemoveSenderNumber(string currentExternalNumber, int clientId)
        {
            throw new NotImplementedException();
        }

        public void SetDocumentIssue(string archiveId, string documentIssue)
        {
            throw new NotImplementedException();
        }

        public void SetStatus(string documentId, DocumentStatus documentStatus)
        {
            throw new NotImplementedException();
        }

        public void SetToActive(string documentId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Takes the same four arguments as the forwarding UpdateTrained overload but throws, so
        /// trained state can only be changed through UpdateTrained on this type.
        /// </summary>
        public void SetTrainedStateToFalse(string supplierNumber, int clientId, Profile profile, DocumentInputType documentInputType)
        {
            throw new NotImplementedException();
        }

        public void UpdateAvailableForTraining(string archiveId, bool availableForTraining)
        {
            throw new NotImplementedException();
        }

        public void UpdateBarcode(string archiveId, string barcode)
        {
            throw new NotImplementedException();
        }

        public void UpdateCanProcessDark(string documentId, bool canProcessDark)
        {
            throw new NotImplementedException();
        }

        public void UpdateClientNumber(string archiveId, int clientId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Takes a free column name and a value but never uses them, since the call throws before
        /// any update could happen.
        /// </summary>
        public void UpdateColumnValue(string archiveId, string columnName, string newValue)
        {
            throw new NotImplementedException();
        }

        public void UpdateLastChangeOn(string archiveId, DateTime datetime)
        {
            throw new NotImplementedException();
        }

        public void UpdateLicCounted(string documentId, string licCountedChecksum)
        {
            throw new NotImplementedException();
        }

        public void UpdateSenderNumber(string id, string newNumber, int supplierId)
        {
            throw new NotImplementedException();
        }
    }
}
