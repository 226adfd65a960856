/*
 * Service layer over the document store. Most public methods follow one pattern: open an
 * ExternalParam unit of work, fetch IDocumentRepository from RepositoryFactory, make a single
 * repository call, commit, and return the result. A few methods do more. The dictionary Update
 * copies selected fields onto a document and then saves it. GetSupplierByArchiveId loads a
 * document and resolves its supplier through ISupplierService, stepping up to the sender-group
 * parent when there is one. The two CreateOrUpdateDocumentIssue overloads build a comma-separated
 * issue text from cached error log entries and write it to the container, to the DocumentIssue
 * field and to the repository. The document-file methods convert between stored DocumentFile
 * entities and in-memory DocumentContainerFile objects in both directions.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Data.UnitOfWork;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.Support;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using valreza.Learning.Data.Repositories;
using valreza.Learning.Domain.ValueObjects;
using valreza.CaptureThis.Common.Doctypes;

namespace valreza.Learning.Core.Services
{
    /// <summary>
    /// Holds no instance fields. Apart from the static logger, everything a call touches comes
    /// through CreateUnitOfWork, RepositoryFactory, ServiceFactory or EntityCache.
    /// </summary>
    public class DocumentService : ServiceBase.ServiceBase, IDocumentService
    {
        /// <summary>
        /// One logger shared by all instances. It records the missing-container error, the
        /// missing-field error, the no-files warning and the exceptions swallowed by the issue
        /// methods.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(DocumentService));

        #region Public Methods

        /// <summary>
        /// Loads one document by id in its own unit of work and returns whatever the repository
        /// gives back. GetSupplierByArchiveId and GetClientIdByArchiveId both build on this call.
        /// </summary>
        public Document GetById(string docId)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
            {
                IDocumentRepository documentRepository = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                Document document = documentRepository.GetById(docId);

                // The read is committed before the using block disposes the unit of work. The read
                // methods below repeat this open, read, commit shape.
                unitOfWork.Commit();
                return document;
            }
        }

        /// <summary>
        /// The numeric state goes to the repository unchanged; no range check is made here.
        /// </summary>
        public List<Document> GetDocumentsByState(int state)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
            {
                IDocumentRepository documentRepository = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                List<Document> documents = documentRepository.GetDocumentsByState(state);

                unitOfWork.Commit();
                return documents;
            }
        }

        /// <summary>
        /// Returns only archive id strings, not full documents, for the given state and next-step
        /// pair.
        /// </summary>
        public List<string> GetArchiveIdsByStateAndNextStep(int state, int nextStep)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
            {
                IDocumentRepository documentRepository = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                List<string> documents = documentRepository.GetArchiveIdsByStateAndNextStep(state, nextStep);

                unitOfWork.Commit();
                return documents;
            }
        }

        /// <summary>
        /// Same filter as GetArchiveIdsByStateAndNextStep, but returns full Document objects
        /// instead of ids.
        /// </summary>
        public List<Document> GetDocumentsByStateAndNextStep(int state, int nextStep)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
            {
                IDocumentRepository documentRepository = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                List<Document> documents = documentRepository.GetDocumentsByStateAndNextStep(state, nextStep);

                unitOfWork.Commit();
                return documents;
            }
        }

        /// <summary>
        /// Looks up only the barcode string for a document id, without loading the whole document.
        /// </summary>
        public string GetBarcode(string docId)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
            {
                IDocumentRepository documentRepository = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                string barcode = documentRepository.GetBarcode(docId);

                unitOfWork.Commit();
                return barcode;
            }
        }

        /// <summary>
        /// clientId defaults to -1 and onlyTrained to true. Both are forwarded unchanged, so the
        /// repository decides what -1 selects.
        /// </summary>
        public List<Document> GetTrainingRelevantBySenderNumber(
            string senderNumber,
            int clientId = -1,
            bool onlyTrained = true)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
            {
                IDocumentRepository documentRepository = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                List<Document> documents = documentRepository.GetTrainingRelevantBySenderNumber(
                    senderNumber,
                    clientId,
                    onlyTrained);

                unitOfWork.Commit();
                return documents;
            }
        }

        /// <summary>
        /// Persists a new document in one unit of work. Any duplicate handling is left to the
        /// repository.
        /// </summary>
        public void Insert(Document document)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
            {
                IDocumentRepository documentRepository = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                documentRepository.Insert(document);

                unitOfWork.Commit();
            }
        }

        /// <summary>
        /// Copies recognised keys from fieldValues onto the document, then saves the whole document
        /// through Update(Document) and returns the same instance. Keys match exactly and
        /// case-sensitively; other keys are ignored without error. Example:
        /// {"CompanyOrganizationvalreZa3": "A", "Foo": "B"} sets only CompanyOrganizationvalreZa3
        /// to "A". An empty dictionary still saves the document as it is, and a null dictionary
        /// throws NullReferenceException at the foreach.
        /// </summary>
        public Document Update(Document document, Dictionary<string, string> fieldValues)
        {
            foreach (KeyValuePair<string, string> fieldValue in fieldValues)
            {
                // Each case sets exactly one property. A code and its ...Text partner are separate
                // keys, so both change only if the caller sends both.
                switch (fieldValue.Key)
                {
                    case "CompanyOrganizationvalreZa2":
                    {
                        document.CompanyOrganizationvalreZa2 = fieldValue.Value;
                        break;
                    }

                    case "CompanyOrganizationvalreZa2Text":
                    {
                        document.CompanyOrganizationvalreZa2Text = fieldValue.Value;
                        break;
                    }

                    case "CompanyOrganizationvalreZa3":
                    {
                        document.CompanyOrganizationvalreZa3 = fieldValue.Value;
                        break;
                    }

                    case "CompanyOrganizationvalreZa3Text":
                    {
                        document.CompanyOrganizationvalreZa3Text = fieldValue.Value;
                        break;
                    }

                    case "CompanyOrganizationvalreZa4":
                    {
                        document.CompanyOrganizationvalreZa4 = fieldValue.Value;
                        break;
                    }

                    case "CompanyOrganizationvalreZa4Text":
                    {
                        document.CompanyOrganizationvalreZa4Text = fieldValue.Value;
                        break;
                    }

                    case "CompanyOrganizationvalreZa5":
                    {
                        document.CompanyOrganizationvalreZa5 = fieldValue.Value;
                        break;
                    }

                    case "CompanyOrganizationvalreZa5Text":
                    {
                        document.CompanyOrganizationvalreZa5Text = fieldValue.Value;
                        break;
                    }

                    case "CompanyOrganizationvalreZa6":
                    {
                        document.CompanyOrganizationvalreZa6 = fieldValue.Value;
                        break;
                    }

                    case "CompanyOrganizationvalreZa6Text":
                    {
                        document.CompanyOrganizationvalreZa6Text = fieldValue.Value;
                        break;
                    }

                    case "CompanyOrganizationvalreZa7":
                    {
                        document.CompanyOrganizationvalreZa7 = fieldValue.Value;
                        break;
                    }

                    case "CompanyOrganizationvalreZa7Text":
                    {
                        document.CompanyOrganizationvalreZa7Text = fieldValue.Value;
                        break;
                    }

                    // DocumentInputType is the only accepted key outside the CompanyOrganization
                    // code/text pairs.
                    case "DocumentInputType":
                    {
                        document.DocumentInputType = fieldValue.Value;
                        break;
                    }
                }
            }

            // The save happens once, after every key has been applied, in the unit of work that
            // Update(Document) opens itself.
            Update(document);
            return document;
        }

        /// <summary>
        /// Writes the complete document object. The dictionary overload also ends here.
        /// </summary>
        public void Update(Document document)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
            {
                IDocumentRepository documentRepository = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                documentRepository.Update(document);

                unitOfWork.Commit();
            }
        }

        /// <summary>
        /// Changes only the dark-processing flag for the given document id; the document is not
        /// loaded first.
        /// </summary>
        public void UpdateCanProcessDark(string documentId, bool canProcessDark)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
            {
                IDocumentRepository documentRepository = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                documentRepository.UpdateCanProcessDark(documentId, canProcessDark);

                unitOfWork.Commit();
            }
        }

        /// <summary>
        /// Stores the given checksum string against the document id. Nothing is computed or checked
        /// here.
        /// </summary>
        public void UpdateLicCounted(string documentId, string licCountedChecksum)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
            {
                IDocumentRepository documentRepository = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                documentRepository.UpdateLicCounted(documentId, licCountedChecksum);

                unitOfWork.Commit();
            }
        }

        /// <summary>
        /// Sets the sender number and supplier id together for the archive id in a single committed
        /// call.
        /// </summary>
        public void UpdateSenderNumber(string archiveId, string newNumber, int supplierId)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
            {
                IDocumentRepository documentRepository = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                documentRepository.UpdateSenderNumber(archiveId, newNumber, supplierId);

                unitOfWork.Commit();
            }
        }

        /// <summary>
        /// Writes the timestamp the caller supplies; the current time is not taken here.
        /// </summary>
        public void UpdateLastChangeOn(string archiveId, DateTime datetime)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
            {
                IDocumentRepository documentRepository = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                documentRepository.UpdateLastChangeOn(archiveId, datetime);

                unitOfWork.Commit();
            }
        }

        /// <summary>
        /// Passes the column name and value as given. Which column names are accepted is decided by
        /// the repository.
        /// </summary>
        public void UpdateColumnValue(string archiveId, string columnName, string newValue)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
            {
                IDocumentRepository documentRepository = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                documentRepository.UpdateColumnValue(archiveId, columnName, newValue);

                unitOfWork.Commit();
            }
        }

        /// <summary>
        /// Reads only the sender number for the archive id.
        /// </summary>
        public string GetSenderNumber(string archiveId)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
            {
                IDocumentRepository documentRepository = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                string senderNumber = documentRepository.GetSenderNumber(archiveId);

                unitOfWork.Commit();
                return senderNumber;
            }
        }

        /// <summary>
        /// Overwrites the barcode stored for the archive id.
        /// </summary>
        public void UpdateBarcode(string archiveId, string barcode)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
            {
                IDocumentRepository documentRepository = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                documentRepository.UpdateBarcode(archiveId, barcode);

                unitOfWork.Commit();
            }
        }

        /// <summary>
        /// Delegates to the repository's UpdateTrained with the flag as given, so it can set or
        /// clear the trained state.
        /// </summary>
        public void SetTrained(string archiveId, bool trained)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
            {
                IDocumentRepository documentRepository = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                documentRepository.UpdateTrained(archiveId, trained);
                unitOfWork.Commit();
            }
        }

        /// <summary>
        /// Answers from the repository's IsTrained check and commits before returning the flag.
        /// </summary>
        public bool IsTrained(string archiveId)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
            {
                IDocumentRepository documentRepository = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                bool hasTrainedStructure = documentRepository.IsTrained(archiveId);

                unitOfWork.Commit();

                return hasTrainedStructure;
            }
        }

        /// <summary>
        /// Loads the profile by id through IProfileService, obtained without passing this unit of
        /// work. The whole profile object then goes to the repository together with supplier
        /// number, client and input type.
        /// </summary>
        public void SetTrainedStateToFalse(
            string supplierNumber,
            int clientId,
            int profileId,
            DocumentInputType documentInputType)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
            {
                Learning.Domain.Entities.Profiles.Profile profile =
                    ServiceFactory.Get<IProfileService>().GetById(profileId);
                IDocumentRepository documentRepository = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                documentRepository.SetTrainedStateToFalse(supplierNumber, clientId, profile, documentInputType);

                unitOfWork.Commit();
            }
        }

        /// <summary>
        /// Only the profile's Name reaches the repository. If the profile lookup returns null,
        /// reading Name throws NullReferenceException before any count is made.
        /// </summary>
        public int GetCountForAddressNumber(string sender, int clientId, int profileId)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
            {
                Learning.Domain.Entities.Profiles.Profile profile =
                    ServiceFactory.Get<IProfileService>().GetById(profileId);
                IDocumentRepository documentRepository = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                int count = documentRepository.GetCountForAddressNumber(sender, clientId, profile.Name);

                unitOfWork.Commit();

                return count;
            }
        }

        /// <summary>
        /// lastXDocuments defaults to 0 and is forwarded unchanged. How 0 limits the result is up
        /// to the repository.
        /// </summary>
        public List<string> GetAllArchiveIds(int lastXDocuments = 0)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
            {
                IDocumentRepository documentRepository = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                List<string> archiveIds = documentRepository.GetAllArchiveIds(lastXDocuments);

                unitOfWork.Commit();

                return archiveIds;
            }
        }

        /// <summary>
        /// Sets or clears the available-for-training flag for one archive id.
        /// </summary>
        public void UpdateAvailableForTraining(string archiveId, bool availableForTraining)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
            {
                IDocumentRepository documentRepository = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                documentRepository.UpdateAvailableForTraining(archiveId, availableForTraining);

                unitOfWork.Commit();
            }
        }

        /// <summary>
        /// Finds a document by its barcode rather than its archive id.
        /// </summary>
        public Document GetByBarcode(string barcode)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
            {
                IDocumentRepository documentRepository = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                Document document = documentRepository.GetByBarcode(barcode);

                unitOfWork.Commit();

                return document;
            }
        }

        /// <summary>
        /// Resolves the supplier for a document from its sender number. Returns null when the
        /// sender number is null or empty, or when TryGetSupplier finds nothing. If the match
        /// belongs to a sender group, the group's parent supplier is returned instead.
        /// </summary>
        public Supplier GetSupplierByArchiveId(string archiveId, int profileId)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
            {
                // GetById opens its own unit of work, separate from the one created just above.
                Document document = GetById(archiveId);

                string senderNumber = document.SenderNumber;
                Supplier supplier = null;

                if (!string.IsNullOrEmpty(senderNumber))
                {
                    // Unlike the profile lookups, the supplier service is obtained with this
                    // method's unit of work.
                    ISupplierService serviceFactory = ServiceFactory.Get<ISupplierService>(unitOfWork);
                    // The lookup uses the document's own ClientId, not a value from the caller,
                    // and searches by AddressType.SenderNumber.
                    supplier = serviceFactory.TryGetSupplier(
                        senderNumber,
                        profileId,
                        document.ClientId,
                        AddressType.SenderNumber);

                    // Grouped suppliers are swapped for their parent loaded by
                    // ParentSendergroupId. The true argument is passed to GetSupplier unchanged.
                    if (supplier != null && supplier.IsInSenderGroup)
                    {
                        supplier = serviceFactory.GetSupplier(supplier.ParentSendergroupId, true);
                    }
                }

                unitOfWork.Commit();

                return supplier;
            }
        }

        /// <summary>
        /// Loads the full document through GetById and returns only its ClientId.
        /// </summary>
        public int GetClientIdByArchiveId(string archiveId, int profileId)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
            {
                Document document = GetById(archiveId);
                int clientId = document.ClientId;

                unitOfWork.Commit();

                return clientId;
            }
        }

        /// <summary>
        /// Returns the archive ids stored for one client id.
        /// </summary>
        public List<string> GetArchiveIdsByClientId(int clientId)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
            {
                IDocumentRepository documentRepository = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                List<string> documents = documentRepository.GetArchiveIdsByClientId(clientId);

                unitOfWork.Commit();
                return documents;
            }
        }

        /// <summary>
        /// Removes the sender number for the external number and client through the repository.
        /// </summary>
        public void RemoveSenderNumber(
            string externalNumber,
            int clientId,
            AddressType addressType,
            int profileId)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
            {
                IDocumentRepository documentRepository = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                documentRepository.RemoveSenderNumber(externalNumber, clientId);

                unitOfWork.Commit();
            }
        }

        /// <summary>
        /// Writes the given DocumentStatus for the document id in a single committed call.
        /// </summary>
        public void SetStatus(string documentId, DocumentStatus documentStatus)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
            {
                IDocumentRepository documentRepository = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                documentRepository.SetStatus(documentId, documentStatus);

                unitOfWork.Commit();
            }
        }

        /// <summary>
        /// Calls the repository's SetToActive for the document id; no status value is passed from
        /// here.
        /// </summary>
        public void SetToActive(string documentId)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
            {
                IDocumentRepository documentRepository = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                documentRepository.SetToActive(documentId);

                unitOfWork.Commit();
            }
        }

        /// <summary>
        /// Returns the next archive id for completion in the requested order. sortOrder must be
        /// "asc" or "desc" in any letter case; any other value returns Guid.Empty without a query.
        /// A repository result that does not parse as a Guid also gives Guid.Empty. A null
        /// sortOrder throws from ToLower, and the catch passes that exception on.
        /// </summary>
        public Guid GetNextArchiveIdForCompletion(string sortOrder)
        {
            try
            {
                using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
                {
                    // The case-insensitive check guards the value, but sortOrder is forwarded as
                    // given, not lowercased. Example: "DESC" passes and reaches the repository as
                    // "DESC".
                    if (sortOrder.ToLower() == "asc" || sortOrder.ToLower() == "desc")
                    {
                        IDocumentRepository documentRepository = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                        string archiveId = documentRepository.GetNextArchiveIdForCompletion(sortOrder);
                        if (Guid.TryParse(archiveId, out Guid archiveIdGuid))
                        {
                            return archiveIdGuid;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // Reached when sortOrder is rejected or the returned id does not parse as a Guid.
            return Guid.Empty;
        }

        /// <summary>
        /// Returns every document recorded under the given import batch number.
        /// </summary>
        public List<Document> GetDocumentsByImportBatch(string batchNumber)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
            {
                IDocumentRepository documentRepository = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                List<Document> documents = documentRepository.GetDocumentsByImportBatch(batchNumber);

                unitOfWork.Commit();
                return documents;
            }
        }

        /// <summary>
        /// Loads the whole document list in one call, without any filter.
        /// </summary>
        public List<Document> GetDocuments()
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
            {
                IDocumentRepository documentRepository = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                List<Document> documents = documentRepository.GetDocuments();

                unitOfWork.Commit();
                return documents;
            }
        }

        /// <summary>
        /// Builds the issue text for a recognition document and stores it in three places: the
        /// DocumentContainer, the final result of the DocumentIssue field, and the repository row
        /// for the archive id. Documents that can be processed dark get an empty string, which
        /// clears any earlier issue. After the null argument check, any exception is logged and
        /// swallowed, so the caller sees none.
        /// </summary>
        public void CreateOrUpdateDocumentIssue(RecognitionDocument document)
        {
            // Sits outside the try, so a null document reaches the caller as
            // ArgumentNullException.
            _ = document ?? throw new ArgumentNullException(nameof(document));

            // A null container is logged with the barcode, and the method returns before computing
            // or saving anything.
            DocumentContainer? documentContainer = (DocumentContainer)document.DocumentContainer;
            if (documentContainer == null)
            {
                string barcode = document.GetBarcode();
                _log.ErrorFormatOrConsole("DocumentContainer not set on " + barcode + " - can not set DocumentIssue", Array.Empty<object>());
                return;
            }

            try
            {
                string documentIssue;
                // An empty string, not null, is stored for dark-processable documents, so the
                // field and the row are blanked.
                if (document.CanProcessDark)
                {
                    documentIssue = "";
                }
                else
                {
                    // Keeps cache entries whose LogType is exactly "Error" and whose DocumentIssue
                    // is not blank, orders them by TimeStamp and keeps the first occurrence of
                    // each issue. Entries are not filtered by archive id; every matching entry in
                    // the cache counts.
                    List<string> issues = EntityCache.LogEntries
                        .Where(entry => !string.IsNullOrWhiteSpace(entry.DocumentIssue) && entry.LogType == "Error")
                        .OrderBy(entry => entry.TimeStamp)
                        .Select(entry => entry.DocumentIssue)
                        .Distinct()
                        .ToList();

                    // DocumentIssueClassSorter sets the final order, and the parts are joined with
                    // commas and no spaces. If the sorter returns ["A","B"], the text is "A,B"; an
                    // empty list joins to "".
                    List<string> issuesSorted = DocumentIssueClassSorter.Sort(issues);
                    documentIssue = string.Join(",", issuesSorted);
                }

                // The container gets the new text before the field lookup and the database write,
                // so it keeps the text even if a later step throws.
                documentContainer.DocumentIssue = documentIssue;

                IFieldService fieldService = ServiceFactory.Get<IFieldService>();
                // If no field has the internal name "DocumentIssue", an error is logged and only
                // the final-result update is skipped; the database write below still runs.
                Field documentIssueField = fieldService.GetFieldByInternalName("DocumentIssue");
                if (documentIssueField == null)
                {
                    _log.Error("Das Feld mit dem InternalName DocumentIssue existiert nicht.");
                }
                else
                {
                    // The final result for the field is created when missing, and its
                    // InternalValue and Text are both set to the same issue string.
                    RecognitionResult finalResult = document.GetOrCreateFinalResult(documentIssueField);
                    finalResult.InternalValue = documentIssue;
                    finalResult.Text = documentIssue;
                }

                // A separate unit of work is opened only for the repository write, after all
                // in-memory updates are done.
                using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
                {
                    IDocumentRepository documentRepository = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                    documentRepository.SetDocumentIssue(document.ArchiveId, documentIssue);
                    unitOfWork.Commit();
                }
            }
            catch (Exception ex)
            {
                // Any failure from the issue building, field update or write ends up here and is
                // only logged.
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Same issue computation as the RecognitionDocument overload, but the argument is the
        /// container itself, so there is no container null check. The field value goes to a
        /// DocumentField on the container rather than to a recognition result.
        /// </summary>
        public void CreateOrUpdateDocumentIssue(DocumentContainer document)
        {
            _ = document ?? throw new ArgumentNullException(nameof(document));

            try
            {
                string documentIssue;
                if (document.CanProcessDark)
                {
                    documentIssue = "";
                }
                else
                {
                    List<string> issues = EntityCache.LogEntries
                        .Where(entry => !string.IsNullOrWhiteSpace(entry.DocumentIssue) && entry.LogType == "Error")
                        .OrderBy(entry => entry.TimeStamp)
                        .Select(entry => entry.DocumentIssue)
                        .Distinct()
                        .ToList();

                    List<string> issuesSorted = DocumentIssueClassSorter.Sort(issues);
                    documentIssue = string.Join(",", issuesSorted);
                }

                // Set on the container before the field lookup, matching the order used in the
                // other overload.
                document.DocumentIssue = documentIssue;

                IFieldService fieldService = ServiceFactory.Get<IFieldService>();
                Field? documentIssueField = fieldService.GetFieldByInternalName("DocumentIssue");
                if (documentIssueField == null)
                {
                    _log.Error("Das Feld mit dem InternalName DocumentIssue existiert nicht.");
                }
                else
                {
                    // Finds or creates the container field from the cached field's InternalName,
                    // Name and Id, then writes the issue into both its InternalValue and its Text.
                    DocumentField field = document.GetOrCreateDocumentField(documentIssueField.InternalName, documentIssueField.Name, documentIssueField.Id);
                    field.InternalValue = documentIssue;
                    field.Text = documentIssue;
                }

                using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
                {
                    IDocumentRepository documentRepository = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                    // Persists the same string under the container's ArchiveId, including "" for
                    // dark-processable documents.
                    documentRepository.SetDocumentIssue(document.ArchiveId, documentIssue);
                    unitOfWork.Commit();
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Runs the repository's bulk correction of trained flags in one unit of work; no arguments
        /// are passed.
        /// </summary>
        public void CorrectTrainedInDocumentsTable()
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
            {
                IDocumentRepository documentRepository = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                documentRepository.CorrectTrainedInDocumentsTable();

                unitOfWork.Commit();
            }
        }

        /// <summary>
        /// Returns the supplier id stored on the document row, without loading the Supplier entity.
        /// </summary>
        public int GetSupplierIdByArchiveId(string archiveId)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
            {
                IDocumentRepository documentRepository = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                int supplierId = documentRepository.GetSupplierIdByArchiveId(archiveId);

                unitOfWork.Commit();
                return supplierId;
            }
        }

        /// <summary>
        /// Writes a new client id for the archive id in a single committed call.
        /// </summary>
        public void UpdateClientNumber(string archiveId, int clientId)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
            {
                IDocumentRepository documentRepository = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                documentRepository.UpdateClientNumber(archiveId, clientId);

                unitOfWork.Commit();
            }
        }

        /// <summary>
        /// Both arrays are forwarded unchanged to the repository's count query.
        /// </summary>
        public int GetDocumentCount(
            DocumentStatus[] documentStatus,
            int[] nextStep)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
            {
                IDocumentRepository documentRepository = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                int countFromDB = documentRepository.GetDocumentCount(documentStatus, nextStep);

                unitOfWork.Commit();
                return countFromDB;
            }
        }

        /// <summary>
        /// Counts documents for training with the same number and client filters; onlyTrained and
        /// loadProcessedDark are passed through unchanged.
        /// </summary>
        public int GetCountForTraining(
            string number,
            int clientId,
            bool onlyTrained,
            bool loadProcessedDark)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
            {
                IDocumentRepository documentRepository = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                int countFromDB = documentRepository.GetCountForTraining(number, clientId, onlyTrained, loadProcessedDark);

                unitOfWork.Commit();
                return countFromDB;
            }
        }

        /// <summary>
        /// supplierId and dateLimit are forwarded unchanged; how dateLimit bounds the result is
        /// decided by the repository.
        /// </summary>
        public List<string> GetArchiveIdsBySupplierId(int supplierId, DateTime dateLimit)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
            {
                IDocumentRepository documentRepository = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);

                unitOfWork.Commit();
                return documentRepository.GetArchiveIdsBySupplierId(supplierId, dateLimit);
            }
        }

        /// <summary>
        /// Asks the repository to create a new revision for the archive id; nothing is returned.
        /// </summary>
        public void GenerateNewRevision(string archiveId)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
            {
                IDocumentRepository documentRepository = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                documentRepository.GenerateNewRevision(archiveId);

                unitOfWork.Commit();
            }
        }

        /// <summary>
        /// Returns the revision number the repository reports for the archive id.
        /// </summary>
        public int GetRevision(string archiveId)
        {
            int number = 0;
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
            {
                IDocumentRepository documentRepository = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                number = documentRepository.GetRevision(archiveId);

                unitOfWork.Commit();
            }

            return number;
        }

        /// <summary>
        /// Returns the list the repository produces; the empty list created first is replaced by
        /// that result.
        /// </summary>
        public List<Document> GetDocumentsToSenderFix()
        {
            List<Document> documents = new List<Document>();
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
            {
                IDocumentRepository documentRepository = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                documents = documentRepository.GetDocumentsToSenderFix();

                unitOfWork.Commit();
            }

            return documents;
        }

        /// <summary>
        /// Reads the stored file rows for a document id in its own unit of work.
        /// </summary>
        public IList<DocumentFile> GetDocumentFiles(string docid)
        {
            IList<DocumentFile> documentFiles;
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
            {
                IDocumentRepository documentRepository = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                documentFiles = documentRepository.GetDocumentFiles(docid);

                unitOfWork.Commit();
            }

            return documentFiles;
        }

        /// <summary>
        /// Converts the stored DocumentFile rows for a document into DocumentContainerFile objects,
        /// the reverse of MapToEntities. When no rows exist, a warning is logged and an empty list
        /// is returned instead of failing.
        /// </summary>
        public IList<DocumentContainerFile> GetDocumentContainerFiles(string documentId)
        {
            IList<DocumentContainerFile> containerFiles = new List<DocumentContainerFile>();
            IList<DocumentFile> documentFiles = GetDocumentFiles(documentId);
            if (documentFiles.Count == 0)
            {
                _log.Warn("No DocumentFiles for " + documentId + " in DataBase");
            }

            foreach (DocumentFile documentFile in documentFiles)
            {
                // Copies file name, Id, RowId, OriginHint, PageCount and ParentRowId. DocumentId
                // and CreationTime are not carried over.
                DocumentContainerFile containerFile = new DocumentContainerFile(documentFile.DocumentFileName)
                                                          {
                                                              Id = documentFile.Id,
                                                              RowId = documentFile.RowId,
                                                              OriginHint = documentFile.OriginHint,
                                                              PageCount = documentFile.PageCount,
                                                              ParentRowId = documentFile.ParentRowId
                                                          };

                // A null FileType or FileTypeVersion is written as the underlying type's default
                // value, through ?? default.
                containerFile.WriteFileType(documentFile.FileType ?? default);
                containerFile.WriteFileTypeVersion(documentFile.FileTypeVersion ?? default);
                containerFiles.Add(containerFile);
            }

            return containerFiles;
        }

        /// <summary>
        /// Maps every file in the container to entities before opening the unit of work, then
        /// inserts the whole list in one committed repository call.
        /// </summary>
        public void InsertDocumentFiles(DocumentContainer documentContainer)
        {
            IList<DocumentFile> documentFileList = MapToEntities(documentContainer);

            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
            {
                IDocumentRepository documentRepository = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                documentRepository.InsertDocumentFiles(documentFileList);

                unitOfWork.Commit();
            }
        }

        /// <summary>
        /// Deletes all stored file rows for the document id in one committed call.
        /// </summary>
        public void DeleteDocumentFiles(string documentId)
        {
            using (IUnitOfWork unitOfWork = CreateUnitOfWork(UnitOfWorkType.ExternalParam))
            {
                IDocumentRepository documentRepository = RepositoryFactory.Get<IDocumentRepository>(unitOfWork);
                documentRepository.DeleteDocumentFiles(documentId);

                unitOfWork.Commit();
            }
        }
        #endregion


        #region Private Methods

        /// <summary>
        /// Builds one DocumentFile per container file, passing RowId to the constructor. Every
        /// entity takes the container's ArchiveId as DocumentId and its PropCreationTime as
        /// CreationTime, so all files of one container share the same creation time. An empty
        /// DocumentFiles collection gives an empty list.
        /// </summary>
        private IList<DocumentFile> MapToEntities(DocumentContainer documentContainer)
        {
            IList<DocumentFile> documentFiles = new List<DocumentFile>();
            foreach (DocumentContainerFile containerFile in documentContainer.DocumentFiles)
            {
                documentFiles.Add(new DocumentFile(containerFile.RowId)
                                      {
                                          Id = containerFile.Id,
                                          DocumentId = documentContainer.ArchiveId,
                                          DocumentFileName = containerFile.FileName,
                                          PageCount = containerFile.PageCount,
                                          CreationTime = documentContainer.PropCreationTime,
                                          OriginHint = containerFile.OriginHint,
                                          FileType = containerFile.GetFileType(),
                                          FileTypeVersion = containerFile.GetFileTypeVersion(),
                                          ParentRowId = containerFile.ParentRowId
                                      });
            }

            return documentFiles;
        }
        #endregion
    }
}
