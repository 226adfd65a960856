/*
 * Moves a sender's learned recognition training between systems. The export side gathers
 * fingerprints, learned fields, line item rules, fixed values, documents, files and cache fields
 * into one SenderTrainingData graph and writes it as a binary file, plus an indented JSON copy on
 * a developer machine. The import side finds the matching sender by customer supplier number and
 * client and clears its old rules while keeping field rules. For a sender group it first rebuilds
 * the group from the children it can find, and stops before any change if one is missing. Inside
 * one unit of work it then inserts documents and files, fingerprints, learning fields and
 * recognition results in that order, and each step turns exported ids into new database ids
 * through dictionaries that the earlier steps fill.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Serialization;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Core.Services.Suppliers;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.IRepositories.CaptureIntelligence;
using valreza.Learning.Data.IRepositories.Fingerprints;
using valreza.Learning.Data.IRepositories.HealthMonitor;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Files;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.CI;
using valreza.Learning.Domain.ValueObjects.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Support;
using valreza.Workflow.Core;
using Newtonsoft.Json;

namespace valreza.Learning.Core.Services.Support
{
    public class TrainingDataService : ServiceBase.ServiceBase, ITrainingDataService
    {
        /// <summary>
        /// Handed to every document open request as the itemized member list, so it decides which
        /// parts of each exported document container are loaded; changing it changes what the
        /// export carries.
        /// </summary>
        private const RelevantDocumentData SupportDataMemberList = (RelevantDocumentData)31727;

        private static readonly ILog _log = LogManager.GetLogger(typeof(TrainingDataService));

        private readonly IProfileService _profileService;
        private readonly ISupplierService _supplierService;
        private readonly IFileService _fileService;
        private readonly ICacheFieldService _cacheFieldService;
        private readonly IResultService _resultService;
        private readonly IClientService _clientService;
        private readonly IAddressService _addressService;
        /// <summary>
        /// Its Id scopes supplier lookups, rule deletion, group creation and the statistics rerun
        /// during import, and its custom settings are changed by ActivateSenderGroups; after
        /// construction it holds the default profile returned by the profile service.
        /// </summary>
        private readonly Domain.Entities.Profiles.Profile _profile;

        public TrainingDataService(
            Domain.Entities.Profiles.Profile profile,
            IProfileService profileService,
            ISupplierService supplierService,
            IFileService fileService,
            ICacheFieldService cacheFieldService,
            IResultService resultService,
            IClientService clientService,
            IAddressService addressService
        )
        {
            _profile = profile;
            _profileService = profileService;
            _supplierService = supplierService;
            _fileService = fileService;
            _cacheFieldService = cacheFieldService;
            _resultService = resultService;
            _clientService = clientService;
            _addressService = addressService;
            _profile = _profileService.GetDefaultProfile();
        }

        /// <summary>
        /// Builds the export graph for one sender and writes it to disk. The order matters:
        /// training data must exist before GetFilesAndSetToDocuments collects file ids from it. The
        /// document list must be filled before that step so files already attached to documents are
        /// not added twice. The binary file must be written before the JSON export, because the
        /// JSON export clears parts of the same graph.
        /// </summary>
        public void ExportSenderTraining(string outputDirectory, Domain.Entities.Suppliers.Supplier sender,
            IEnumerable<Document> documentsForSender, IDocumentManager documentManager, List<Domain.Entities.Suppliers.Supplier> groupChildren)
        {
            //Ensure Addressmappings are loaded for deletion or counting on logic on running supplier.
            if (sender.AddressMappings == null || sender.AddressMappings.Count == 0)
            {
                // A null result becomes an empty list, so the serialized Sender never carries null
                // mappings; a sender with none is simply queried again on the next export.
                sender.AddressMappings = _addressService.GetAddressMappingsBySupplierId(sender.Id) ?? new List<Domain.Entities.Addresses.AddressMapping>();
            }

            var senderTrainingData = new SenderTrainingData
            {
                Sender = sender
            };

            // For a sender group this throws before any database or archive access when no
            // children are given, so no partial export file is written.
            SetGroupChildren(sender, groupChildren, senderTrainingData);
            // CollectFileIds later reads this TrainingData, so it has to be set before
            // GetFilesAndSetToDocuments runs.
            senderTrainingData.TrainingData = GetTrainingData(sender);

            LoadDocumentContainer(documentsForSender, documentManager, senderTrainingData);

            // Appends file-only entries to the Documents list created by LoadDocumentContainer, so
            // it must run after that call.
            GetFilesAndSetToDocuments(senderTrainingData);

            var exportPath = GetOrCreateExportPath(outputDirectory, sender);

            // The file name is the sanitized customer supplier number, for example "A/B" gives
            // "A_B.ct-training" inside the client or SenderGroups folder.
            BinarySerializer.Serialize(senderTrainingData,
                Path.Combine(exportPath.FullName, ReplaceInvalidPathChars(sender.CustomerSupplierNumber) + ".ct-training"));

            // Runs last because on a developer machine it nulls document containers, recognition
            // results and OCR items in the same graph that was just serialized.
            ExportAsJsonForDeveloper(sender, senderTrainingData, exportPath);
        }

        /// <summary>
        /// Collects, per variant fingerprint of the sender, its supplier fingerprints, learned
        /// field rules with their formats, trained line items and fixed values, all read through
        /// services bound to one unit of work.
        /// </summary>
        public TrainingData GetTrainingData(Domain.Entities.Suppliers.Supplier sender)
        {
            // A null sender yields an empty TrainingData rather than an exception, so callers can
            // export a sender that is not there without special handling.
            if (sender == null)
            {
                return new TrainingData();
            }

            using (var uow = base.CreateUnitOfWork())
            {
                var fingerprintService = base.ServiceFactory.Get<IFingerprintService>(uow);
                var learningFieldService = base.ServiceFactory.Get<ILearningFieldService>(uow);
                var lineItemService = base.ServiceFactory.Get<ILineItemService>(uow);
                var fieldRepository = base.RepositoryFactory.Get<IFieldRepository>(uow);

                // All supplier fingerprints are loaded once and filtered in memory per variant
                // below, instead of one query per variant.
                var sendersFingerprints = fingerprintService.GetSupplierFingerprints();

                var trainingData = new TrainingData();
                // Supplier fingerprints of the sender itself, kept apart from the per-variant
                // lists; ImportSenderTraining adds their count to SenderFingerprintCount.
                trainingData.SupplierFingerprints = fingerprintService.GetSupplierFingerprintsForSupplier(sender.Id);
                trainingData.FingerprintTrainingContainers = new List<FingerprintTrainingContainer>();
                var variantFingerprints = fingerprintService.GetVariantFingerprintsForSupplier(sender.Id);

                foreach (var fingerprint in variantFingerprints)
                {
                    var fingerprintTrainingContainer = new FingerprintTrainingContainer();
                    fingerprintTrainingContainer.VariantFingerprint = fingerprint;
                    // Picks the supplier fingerprints that point at this variant; for example, a
                    // variant with Id 17 gets every supplier fingerprint whose FingerprintId is
                    // 17, from any supplier.
                    fingerprintTrainingContainer.SupplierFingerprintsByVariant =
                        sendersFingerprints.Where(x => x.FingerprintId == fingerprint.Id).ToList();

                    // add all trained field data for the actual fingerprint
                    var trainedFieldDataContainers =
                        GetTrainedFieldDataContainers(learningFieldService, fingerprint, fingerprintService, uow,
                            fingerprintTrainingContainer);
                    fingerprintTrainingContainer.TrainedFieldDatas.AddRange(trainedFieldDataContainers);
                    var trainedLineItemDataContainers = GetTrainedLineItemDataContainers(lineItemService, fingerprint.Id);
                    fingerprintTrainingContainer.TrainedLineItemDataContainers.AddRange(trainedLineItemDataContainers);
                    // Fixed values are stored by fingerprint Id; on import they are remapped to
                    // the new fingerprint Id by InsertFixedValues.
                    fingerprintTrainingContainer.FixedValues = fieldRepository.GetFixedValuesByFingerprintId(fingerprint.Id);

                    trainingData.FingerprintTrainingContainers.Add(fingerprintTrainingContainer);
                }

                // The unit of work is committed even though this method only reads.
                uow.Commit();

                return trainingData;
            }
        }

        /// <summary>
        /// Wraps every trained line item of a fingerprint in a container and copies each column's
        /// attached formats with their related format. A null result from the service gives an
        /// empty list.
        /// </summary>
        private IList<TrainedLineItemDataContainer> GetTrainedLineItemDataContainers(ILineItemService trainedLineItemService, int fingerprintId)
        {
            IList<TrainedLineItemDataContainer> items = new List<TrainedLineItemDataContainer>();

            var trainedLineItems = trainedLineItemService.GetAllTrainedLineItemsForFingerprint(fingerprintId);

            if (trainedLineItems != null)
            {
                foreach (TrainedLineItem trainedLineItem in trainedLineItems)
                {
                    var container = new TrainedLineItemDataContainer();
                    container.TrainedLineItem = trainedLineItem;

                    foreach (KeyValuePair<int, TrainedLineItemCellData> trainedCellsSet in trainedLineItem.Data.TrainedCells)
                    {
                        // Dictionary.Add would throw on a repeated column key; the keys come from
                        // TrainedCells, and each line item gets a fresh container, so every column
                        // Id appears only once here.
                        container.FormatContainersByColumnId.Add(trainedCellsSet.Key, new List<FormatContainer>());

                        foreach (FormatAttached attachedFormat in trainedCellsSet.Value.AttachedFormats)
                        {
                            var formatContainer = new FormatContainer();
                            formatContainer.AttachedFormat = attachedFormat;
                            // The related format is kept next to the attachment so the exported
                            // graph carries the format definition and not just a reference.
                            formatContainer.Format = attachedFormat.RelatedFormat;

                            container.FormatContainersByColumnId[trainedCellsSet.Key].Add(formatContainer);
                        }
                    }

                    items.Add(container);
                }
            }

            return items;
        }

        /// <summary>
        /// Adds one container per learned field straight into trainingContainer.TrainedFieldDatas,
        /// together with the field's doctype fingerprint when there is one and its attached
        /// formats.
        /// </summary>
        private IList<TrainedFieldDataContainer> GetTrainedFieldDataContainers(
            ILearningFieldService learningFieldService,
            CaptureThis.Common.Fingerprints.IFingerprint fingerprint,
            IFingerprintService fingerprintService,
            AF.Data.UnitOfWork.IUnitOfWork uow,
            FingerprintTrainingContainer trainingContainer
        )
        {
            IList<TrainedFieldDataContainer> items = new List<TrainedFieldDataContainer>();

            // The result is grouped; each group's list of learning fields is flattened below, so
            // one container is made per learning field, whatever the grouping key.
            var trainedFields = learningFieldService.GetLearningFieldsForRecognition(fingerprint.Id, FieldtableType.FieldRecognition, true);
            if (trainedFields != null)
            {
                foreach (var field in trainedFields)
                {
                    foreach (LearningField learningField in field.Value)
                    {
                        TrainedFieldDataContainer container = new TrainedFieldDataContainer();
                        container.LearningField = learningField;

                        //Get possible doctype fingerprint 
                        if (learningField.DoctypeFingerprintId > 0)
                        {
                            // Ids of 0 or below mean no doctype fingerprint; DoctypeFingerprint
                            // then stays null, and the import's null check skips inserting one.
                            var doctypefingerprint = fingerprintService.GetFingerprint(learningField.DoctypeFingerprintId);
                            container.DoctypeFingerprint = doctypefingerprint;
                        }

                        // Attached formats are looked up through the learning field's Id and table
                        // type; only FieldRecognition fields are supported there.
                        container.FormatAttacheds = GetAttachedFormats(learningField, uow);
                        trainingContainer.TrainedFieldDatas.Add(container);
                    }
                }
            }

            return items;
        }

        /// <summary>
        /// Sets the already processed group childs to the <paramref name="senderTrainingData"/> object which will be imported
        /// on the import at the new system. The import service needs these information to deletw all trainings rules on the
        /// grouped senders.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="groupChildren"></param>
        /// <param name="senderTrainingData"></param>
        private static void SetGroupChildren(Domain.Entities.Suppliers.Supplier sender, List<Domain.Entities.Suppliers.Supplier> groupChildren, SenderTrainingData senderTrainingData)
        {
            // Senders that are not groups ignore groupChildren entirely, even a null list, and
            // GroupChildren stays unset in the export.
            if (sender.IsSenderGroup)
            {
                if (groupChildren == null)
                {
                    throw new ArgumentNullException(nameof(groupChildren));
                }

                senderTrainingData.GroupChildren = groupChildren;
            }
        }

        /// <summary>
        /// Creates the Documents list and adds one entry per document, with its archive container,
        /// its first file, recognition results and, when a file exists, the file's cache fields.
        /// </summary>
        private void LoadDocumentContainer(IEnumerable<Document> documentsForSender, IDocumentManager documentManager, SenderTrainingData senderTrainingData)
        {
            senderTrainingData.Documents = new List<DocumentData>();
            foreach (Document document in documentsForSender)
            {
                var documentData = new DocumentData();
                documentData.Document = document;

                // document.Id must be a GUID string; Guid.Parse throws FormatException otherwise,
                // and a failed archive open throws ArgumentException, both ending the export of
                // this sender.
                documentData.DocumentContainer = GetDocumentContainer(Guid.Parse(document.Id), documentManager);

                // Only the first file linked to the archive Id is exported; further files with the
                // same archive Id are left out.
                documentData.File = _fileService.GetFilesByArchiveId(document.Id).FirstOrDefault();
                documentData.RecognitionFieldResults = _resultService.GetRecognitionFieldResults(document.Id);

                // Without a file the cache fields stay unset, since they are keyed by file Id.
                if (documentData.File != null)
                {
                    documentData.CacheFields = _cacheFieldService.GetAllCacheFields(documentData.File.Id);
                }

                senderTrainingData.Documents.Add(documentData);
            }
        }

        /// <summary>
        /// Opens the document in the archive by its GUID and returns the linked container; any
        /// unsuccessful open ends in an exception carrying the GUID, never a null return.
        /// </summary>
        private DocumentContainer GetDocumentContainer(Guid documentGuid, IDocumentManager documentManager)
        {
            var documentContainerToOpen = new DocumentContainer();
            documentContainerToOpen.Header.DocumentId = documentGuid;
            documentContainerToOpen.Header.ItemizedMemberList = SupportDataMemberList; //Load only the support data to save time an memory.
            documentContainerToOpen.Header.CurrentAction = DocumentControlAction.dcaUnlock;
            var openResult = documentManager.OpenDocument(documentContainerToOpen, null);

            if (openResult.Success)
            {
                var documentContainer = openResult.LinkedDocument;
                return documentContainer;
            }

            // The message is in German and carries the document GUID; it reports that the document
            // could not be loaded properly.
            throw new ArgumentException(
                $"Dokument {documentGuid} konnte nicht richtig geladen werden. Möglicherweise ist das Archiv beschädigt oder z.Z. nicht erreichbar!");
        }

        /// <summary>
        /// Adds entries for files that training rules use but that no exported document already
        /// carries, so the import can remap every referenced file Id.
        /// </summary>
        private void GetFilesAndSetToDocuments(SenderTrainingData senderTrainingData)
        {
            var filesById = CollectFileIds(senderTrainingData);

            foreach (var fileId in filesById)
            {
                // Ids of 0 or below stand for no file and are never loaded.
                if (fileId <= 0) continue;
                //The file is in one or more documents, skip if it has file data.
                if (senderTrainingData.Documents.Any(x => x.File?.Id == fileId)) continue;

                // These entries have a null Document; on a group import UpdateDocumentData assigns
                // them to the group itself, and for a single sender they go to that sender.
                var documentData = new DocumentData();
                documentData.File = _fileService.GetFile(fileId);

                // GetFile may find nothing; the entry is still added, with a null File, and
                // contributes nothing to the file mapping on import.
                if (documentData.File != null)
                {
                    documentData.CacheFields = _cacheFieldService.GetAllCacheFields(documentData.File.Id);
                }

                senderTrainingData.Documents.Add(documentData);
            }
        }

        /// <summary>
        /// Gathers every file Id referenced by variant fingerprints, their supplier fingerprints,
        /// learning fields and trained line items. The HashSet removes duplicates, so a variant
        /// fingerprint and a learning field both using file 5 give one entry for 5.
        /// </summary>
        private static HashSet<int> CollectFileIds(SenderTrainingData senderTrainingData)
        {
            var fileIds = new HashSet<int>();

            //Collect used file ids. The files with file ids which are not in the Documents should be loaded manually.
            foreach (var fileId in senderTrainingData.TrainingData.FingerprintTrainingContainers.Select(x => x.VariantFingerprint.FileId))
            {
                fileIds.Add(fileId);
            }

            foreach (var fileId in senderTrainingData.TrainingData.FingerprintTrainingContainers.SelectMany(x => x.SupplierFingerprintsByVariant.Select(y => y.FileId)))
            {
                fileIds.Add(fileId);
            }

            foreach (var fileId in senderTrainingData.TrainingData.FingerprintTrainingContainers.SelectMany(
                         x => x.TrainedFieldDatas.Select(y => y.LearningField.FileId)))
            {
                fileIds.Add(fileId);
            }

            foreach (var fileId in senderTrainingData.TrainingData.FingerprintTrainingContainers.SelectMany(
                         x => x.TrainedLineItemDataContainers.Select(y => y.TrainedLineItem.FileId)))
            {
                fileIds.Add(fileId);
            }

            return fileIds;
        }

        /// <summary>
        /// Client senders go to a folder named after the client's sanitized external number, while
        /// senders without a client (ClientId 0 or below) go to SenderGroups.
        /// Directory.CreateDirectory returns the existing folder if it is already there.
        /// </summary>
        private DirectoryInfo GetOrCreateExportPath(string outputDirectory, Domain.Entities.Suppliers.Supplier sender)
        {
            DirectoryInfo exportPath;
            if (sender.ClientId > 0)
            {
                // The client must exist; the result of Get is dereferenced without a null check.
                var clientExternalNumber = _clientService.Get(sender.ClientId).ExternalNumber;

                exportPath = Directory.CreateDirectory(Path.Combine(outputDirectory, ReplaceInvalidPathChars(clientExternalNumber)));
            }
            else
            {
                exportPath = Directory.CreateDirectory(Path.Combine(outputDirectory, "SenderGroups"));
            }

            return exportPath;
        }

        /// <summary>
        /// Writes a readable JSON copy next to the binary file, only when DebugTools reports a
        /// developer machine, and shrinks the graph first by dropping containers, recognition
        /// results and OCR items.
        /// </summary>
        private static void ExportAsJsonForDeveloper(Domain.Entities.Suppliers.Supplier sender,
            SenderTrainingData senderTrainingData, DirectoryInfo exportPath)
        {
            if (!DebugTools.IsDeveloperPC())
            {
                return;
            }

            // These changes alter the in-memory graph after the binary file is written, so the
            // binary file still holds the full data.
            foreach (var documentData in senderTrainingData.Documents)
            {
                documentData.DocumentContainer = null;
                documentData.RecognitionFieldResults = null;
            }

            //OCR Object cleanup for now because of their memory consumption
            foreach (var item in senderTrainingData.TrainingData.SupplierFingerprints.SelectMany(x => x.Data.Combinations))
            {
                // Index 0 of each related item's inner items is cleared; the loops below repeat
                // this for variant fingerprints, supplier fingerprints per variant and doctype
                // fingerprints.
                item.RelatedItem.InnerItems[0] = null;
            }

            // OfType<Fingerprint> keeps only variant fingerprints of that concrete type and drops
            // nulls, so other IFingerprint implementations keep their items.
            foreach (var item in senderTrainingData.TrainingData.FingerprintTrainingContainers.Select(x => x.VariantFingerprint).OfType<Fingerprint>().SelectMany(y => y.Combinations))
            {
                item.RelatedItem.InnerItems[0] = null;
            }

            foreach (var item in senderTrainingData.TrainingData.FingerprintTrainingContainers.SelectMany(x => x.SupplierFingerprintsByVariant).SelectMany(y => y.Data.Combinations))
            {
                item.RelatedItem.InnerItems[0] = null;
            }

            // Learning fields without a doctype fingerprint have null here; OfType filters those
            // nulls out before Combinations is read.
            foreach (var item in senderTrainingData.TrainingData.FingerprintTrainingContainers.SelectMany(x => x.TrainedFieldDatas).Select(y => y.DoctypeFingerprint).OfType<Fingerprint>().SelectMany(x => x.Combinations))
            {
                item.RelatedItem.InnerItems[0] = null;
            }

            // Newtonsoft serializes the whole graph with indentation; the name matches the binary
            // export with a "-json" suffix.
            var json = JsonConvert.SerializeObject(senderTrainingData, Formatting.Indented);
            System.IO.File.WriteAllText(Path.Combine(exportPath.FullName, ReplaceInvalidPathChars(sender.CustomerSupplierNumber) + ".ct-training-json"), json);
        }

        /// <summary>
        /// Loads the formats attached to a learning field and pairs each with its related format.
        /// The content container identifies the field by its Id, the same Id that
        /// InsertTrainingRules later writes into FieldTableSupplierId for the new field.
        /// </summary>
        private List<FormatContainer> GetAttachedFormats(LearningField field, AF.Data.UnitOfWork.IUnitOfWork uow)
        {
            var contentContainer = new CiDbContentContainer();
            switch (field.TableType)
            {
                case FieldtableType.FieldRecognition:
                    contentContainer.FieldTableSupplierId = field.Id;
                    break;
                default:
                    // Any other table type ends the export with the table type's name as the
                    // message.
                    throw new NotSupportedException(field.TableType.ToString());
            }

            var formatService = ServiceFactory.Get<IFormatService>(uow);
            List<FormatAttached> attachedFormats = formatService.GetAttachedFormats(contentContainer, false, true);

            List<FormatContainer> items = new List<FormatContainer>();
            foreach (FormatAttached attachedFormat in attachedFormats)
            {
                var container = new FormatContainer();
                container.AttachedFormat = attachedFormat;
                container.Format = attachedFormat.RelatedFormat;

                items.Add(container);
            }

            return items;
        }

        /// <summary>
        /// Entry point for importing one sender's exported graph. A null graph returns empty
        /// statistics, and groups and single senders take separate paths. Fingerprint counts are
        /// added afterwards in every case, even when the sender or a child was not found and
        /// nothing was written.
        /// </summary>
        public ITrainingDataImportStatistics ImportSenderTraining(SenderTrainingData senderTrainingData)
        {
            if (senderTrainingData == null)
            {
                return new TrainingDataImportStatistics();
            }

            var trainingDataImportStatistics = senderTrainingData.Sender.IsSenderGroup
                ? ImportSenderTrainingForSenderGroup(senderTrainingData)
                : ImportSenderTrainingForNotGroupedSender(senderTrainingData);

            // For example, 2 exported supplier fingerprints and 3 fingerprint containers add 2 to
            // SenderFingerprintCount and 3 to FingerprintCount.
            trainingDataImportStatistics.SenderFingerprintCount += senderTrainingData.TrainingData.SupplierFingerprints.Count;
            trainingDataImportStatistics.FingerprintCount += senderTrainingData.TrainingData.FingerprintTrainingContainers.Count;

            return trainingDataImportStatistics;
        }

        /// <summary>
        /// Imports into the existing sender with the same customer supplier number, profile and
        /// client. When no such sender exists, only its name is recorded.
        /// </summary>
        private ITrainingDataImportStatistics ImportSenderTrainingForNotGroupedSender(SenderTrainingData senderTrainingData)
        {
            var trainingDataImportStatistics = new TrainingDataImportStatistics();

            var clientId = senderTrainingData.Sender.ClientId;

            //Get the new system supplier id of the sender to aim all imported data the the right sender.
            Domain.Entities.Suppliers.Supplier newSystemSender = _supplierService.TryGetSupplier(senderTrainingData.Sender.CustomerSupplierNumber,
                _profile.Id,
                clientId,
                AddressType.Receiver
            );

            // A missing sender ends the import with its full name in the statistics and leaves the
            // database untouched.
            if (newSystemSender == null)
            {
                trainingDataImportStatistics.NotFoundSenderInformation.Add(senderTrainingData.Sender.FullName);
                return trainingDataImportStatistics;
            }

            var ruleDeleteHelper = new RuleDeleteHelper();
            // Old rules of the target sender are removed before the new ones are inserted; field
            // rules are kept.
            ruleDeleteHelper.DeleteAllRulesForSender(newSystemSender, clientId, _profile.Id, deleteFieldRules: false);

            // Stays empty for a single sender; UpdateDocumentData reads it only on the group path.
            IDictionary<string, Domain.Entities.Suppliers.Supplier> childSenders = new Dictionary<string, Domain.Entities.Suppliers.Supplier>();
            ImportTrainingDataForSender(senderTrainingData, newSystemSender, childSenders);

            return trainingDataImportStatistics;
        }

        /// <summary>
        /// Try to import sender group information for the given <paramref name="senderTrainingData"/>. The process
        /// tries to import sender group information. On error the <see cref="ITrainingDataImportStatistics"/> should
        /// be filled with the childs which weren't found on system to prevent the client the mentioned child senders 
        /// and the prevent the exception of import the sender group with child senders.
        /// </summary>
        /// <param name="senderTrainingData"></param>
        /// <exception cref="ArgumentException">On error the <see cref="ITrainingDataImportStatistics"/> should
        /// be filled with the childs which weren't found on system to prevent the client the mentioned child senders 
        /// and the prevent the exception of import the sender group with child senders.</exception>
        private ITrainingDataImportStatistics ImportSenderTrainingForSenderGroup(SenderTrainingData senderTrainingData)
        {
            // The steps run in a fixed order. Children are resolved first and the import stops
            // unchanged if any is missing; then sender groups are enabled, rules moved, old groups
            // deleted, child rules cleared, the new group created, and finally the training
            // inserted for that group.
            var trainingDataImportStatistics = new TrainingDataImportStatistics();

            var childSendersFromDb = GetChildSendersFromDb(senderTrainingData, trainingDataImportStatistics);
            // Any missing child stops the import before any change, so a group is never rebuilt
            // with only some of its children.
            if (trainingDataImportStatistics.NotFoundSenderInformation.Count > 0)
            {
                return trainingDataImportStatistics;
            }

            // Turns on the profile setting for sender groups before a new group is created.
            ActivateSenderGroups();

            // Runs before DeleteSenderGroupsForChildren, while the children's old group
            // memberships still exist.
            MoveALlRulesFromSenderGroupToChild(childSendersFromDb);

            //Deactivate and delete old sender groups for these children as preparation for the creation the new
            //sender group with the actual imported trainings data.
            DeleteSenderGroupsForChildren(childSendersFromDb);
            // Clears each child's old training, keeping field rules, so the group starts only with
            // the imported rules.
            DeleteTrainingRulesForSender(senderTrainingData, childSendersFromDb);

            // The children are attached to the new group here, so the training below is inserted
            // under the group's Id.
            var senderGroup = CreateSenderGroupWithChildren(senderTrainingData, childSendersFromDb);

            // Passes the child dictionary so documents can be assigned to the matching child
            // sender and not to the group.
            ImportTrainingDataForSender(senderTrainingData, senderGroup, childSendersFromDb);

            return trainingDataImportStatistics;
        }

        /// <summary>
        /// Only children that already belong to a group are handled. For each, every current member
        /// of that group is passed to RuleMoveHelper with the member as both source and target and
        /// the current profile.
        /// </summary>
        private void MoveALlRulesFromSenderGroupToChild(IDictionary<string, Domain.Entities.Suppliers.Supplier> childSendersFromDb)
        {
            foreach (var newChild in childSendersFromDb.Values)
            {
                if (!newChild.IsInSenderGroup)
                {
                    continue;
                }

                var otherChildren = _supplierService.GetSuppliersBySenderGroup(newChild.ParentSendergroupId);

                foreach (var otherChild in otherChildren)
                {
                    var ruleMoveHelper = new RuleMoveHelper();
                    ruleMoveHelper.MoveAllRulesForSender(otherChild, otherChild, _profile);
                }
            }
        }

        /// <summary>
        /// Deletes each child's current sender group through DeleteSupplierHelper so the children
        /// can join the new group. Children outside any group are skipped.
        /// </summary>
        private void DeleteSenderGroupsForChildren(IDictionary<string, Domain.Entities.Suppliers.Supplier> childSendersFromDb)
        {
            foreach (var newChild in childSendersFromDb.Values)
            {
                if (!newChild.IsInSenderGroup)
                {
                    continue;
                }

                //The previous sender group to be deleted
                var senderGroup = _supplierService.GetSupplier(newChild.ParentSendergroupId, true);
                // A group that can no longer be found is skipped without an error.
                if (senderGroup == null)
                {
                    continue;
                }
                
                var deleteSupplierHelper = new DeleteSupplierHelper();
                // The group's own client Id, customer supplier number and Id are passed, with the
                // receiver address type used for lookups across this class.
                deleteSupplierHelper.Run(senderGroup,
                    senderGroup.ClientId,
                    _profile.Id,
                    senderGroup.CustomerSupplierNumber,
                    senderGroup.Id,
                    AddressType.Receiver
                );
            }
        }

        /// <summary>
        /// Removes the old training rules of every resolved child, keeping field rules.
        /// </summary>
        private void DeleteTrainingRulesForSender(SenderTrainingData senderTrainingData,
            IDictionary<string, Domain.Entities.Suppliers.Supplier> childSendersFromDb)
        {
            foreach (var newChild in childSendersFromDb.Values)
            {
                //Delete the old trainings of the child, the field rules are preserved
                var ruleDeleteHelper = new RuleDeleteHelper();

                // The client Id comes from the exported group sender, not from each child.
                ruleDeleteHelper.DeleteAllRulesForSender(newChild,
                    senderTrainingData.Sender.ClientId,
                    _profile.Id,
                    deleteFieldRules: false);
            }
        }

        /// <summary>
        /// Import training data
        /// </summary>
        /// <param name="senderTrainingData"></param>
        /// <param name="childSendersFromDb">The childs will only used on import of the sender groups to assign documents.
        /// This dictionary should not be used when the <see cref="SenderTrainingData.Sender"/> is not a sender group.</param>
        private void ImportTrainingDataForSender(SenderTrainingData senderTrainingData,
            Domain.Entities.Suppliers.Supplier sender,
            IDictionary<string, Domain.Entities.Suppliers.Supplier> childSendersFromDb)
        {
            // Everything below shares one unit of work and is committed once at the end. Documents
            // and files go first because they fill the file Id mapping; fingerprints need that
            // mapping; learning fields need both file and fingerprint mappings; recognition
            // results need the learning field mapping.
            using (var uow = base.CreateUnitOfWork())
            {
                var fileRepository = base.RepositoryFactory.Get<IFileRepository>(uow);
                var documentRepository = base.RepositoryFactory.Get<IDocumentRepository>(uow);
                var healthRepository = base.RepositoryFactory.Get<IHealthMonitorRepository>(uow);
                var attachedFormatRepository = base.RepositoryFactory.Get<IAttachedFormatRepository>(uow);
                var fingerprintRepository = base.RepositoryFactory.Get<IFingerprintRepository>(uow);
                var fieldRepository = base.RepositoryFactory.Get<IFieldRepository>(uow);
                var learningFieldService = base.ServiceFactory.Get<ILearningFieldService>(uow);
                var trainedLineItemService = base.ServiceFactory.Get<ILineItemService>(uow);
                var cacheFieldService = base.ServiceFactory.Get<ICacheFieldService>(uow);
                var resultService = base.ServiceFactory.Get<IResultService>(uow);

                //Add id of 0 on key and value for the fingerprint which are not to be deleted on import during the update document methods.
                var importToDatabaseFileIdMapping = new Dictionary<int, int>();
                // With this entry an exported FileId of 0 maps to 0, so rules and cache fields
                // without a file pass the lookups and are inserted with FileId 0 instead of being
                // skipped.
                importToDatabaseFileIdMapping[0] = 0;

                // Fills importToDatabaseFileIdMapping with exported file Id to database file Id
                // for every imported file.
                UpdateDocumentData(senderTrainingData, sender, childSendersFromDb, importToDatabaseFileIdMapping, documentRepository, healthRepository, fileRepository, cacheFieldService);

                // Returns exported fingerprint Id to new database fingerprint Id, for example 17
                // to 902.
                var importToDatabaseFingerprintIdMapping = InsertFingerprints(senderTrainingData, sender, importToDatabaseFileIdMapping, fingerprintRepository);

                // Returns exported learning field Id to new database Id, used only for the
                // recognition results below.
                var importToDatabaseLearningFieldIdMapping =
                    InsertLearningFields(senderTrainingData, importToDatabaseFileIdMapping, importToDatabaseFingerprintIdMapping, fingerprintRepository, learningFieldService, attachedFormatRepository, trainedLineItemService, fieldRepository);

                // Recognition results are linked to the target sender, or to the group on a group
                // import.
                InsertRecognitionResults(senderTrainingData, sender, importToDatabaseLearningFieldIdMapping, resultService);

                var statisticService = base.ServiceFactory.Get<IStatisticService>(uow);
                // Reruns statistics and training recognition for the target sender inside the same
                // unit of work, so it sees the rows inserted above.
                statisticService.RerunStatisticAndTrainingRecognitionForSupplier(sender, senderTrainingData.Sender.ClientId, _profile.Id);

                // Nothing is stored unless all steps above finish without an exception.
                uow.Commit();
            }
        }

        /// <summary>
        /// On a group import, each exported child's documents are saved under the matching child
        /// sender, and file-only entries go to the group. For a single sender every entry goes to
        /// that sender.
        /// </summary>
        private static void UpdateDocumentData(SenderTrainingData senderTrainingData, Domain.Entities.Suppliers.Supplier sender,
            IDictionary<string, Domain.Entities.Suppliers.Supplier> childSendersFromDb, Dictionary<int, int> importToDatabaseFileIdMapping,
            IDocumentRepository documentRepository, IHealthMonitorRepository healthRepository, IFileRepository fileRepository, ICacheFieldService cacheFieldService)
        {
            if (sender.IsSenderGroup)
            {
                foreach (var groupChild in senderTrainingData.GroupChildren)
                {
                    // The key format must match GetChildSendersFromDb, for example customer
                    // supplier number 4711 with client 3 gives "4711_3". All keys exist because
                    // both loops read the same GroupChildren list.
                    var dbChild = childSendersFromDb[$"{groupChild.CustomerSupplierNumber}_{groupChild.ClientId}"];
                    // Documents are matched by the child's exported Id, since exported documents
                    // still hold the source system's supplier Id; only documents matching a listed
                    // child are processed here.
                    var documents = senderTrainingData.Documents.Where(d => d.Document != null && d.Document.SupplierId == groupChild.Id);

                    UpdateDocumentData(documents, dbChild, importToDatabaseFileIdMapping, documentRepository, healthRepository, fileRepository, cacheFieldService);
                }

                // Entries with a null Document are the file-only entries added by
                // GetFilesAndSetToDocuments; only their files and cache fields are imported.
                UpdateDocumentData(senderTrainingData.Documents.Where(d => d.Document == null), sender, importToDatabaseFileIdMapping, documentRepository, healthRepository, fileRepository, cacheFieldService);
            }
            else
            {
                UpdateDocumentData(senderTrainingData.Documents, sender, importToDatabaseFileIdMapping, documentRepository, healthRepository, fileRepository, cacheFieldService);
            }
        }

        /// <summary>
        /// For each fingerprint container, inserts learned field rules, trained line items and
        /// fixed values, all remapped through the file and fingerprint mappings. Returns the
        /// learning field mapping that InsertTrainingRules fills.
        /// </summary>
        private static Dictionary<int, int> InsertLearningFields(SenderTrainingData senderTrainingData, Dictionary<int, int> importToDatabaseFileIdMapping,
            Dictionary<int, int> importToDatabaseFingerprintIdMapping,
            IFingerprintRepository fingerprintRepository,
            ILearningFieldService learningFieldService,
            IAttachedFormatRepository attachedFormatRepository,
            ILineItemService trainedLineItemService,
            IFieldRepository fieldRepository)
        {
            var importToDatabaseFieldIdMapping = new Dictionary<int, int>();

            foreach (FingerprintTrainingContainer fingerprintTrainingContainer in senderTrainingData.TrainingData.FingerprintTrainingContainers)
            {
                InsertTrainingRules(fingerprintTrainingContainer, importToDatabaseFileIdMapping,
                    importToDatabaseFingerprintIdMapping, fingerprintRepository, learningFieldService, importToDatabaseFieldIdMapping,
                    attachedFormatRepository);

                InsertLineItemTrainingRules(fingerprintTrainingContainer, importToDatabaseFileIdMapping, importToDatabaseFingerprintIdMapping, trainedLineItemService);

                InsertFixedValues(fingerprintTrainingContainer, importToDatabaseFingerprintIdMapping, fieldRepository);
            }

            return importToDatabaseFieldIdMapping;
        }

        /// <summary>
        /// Inserts each container's variant fingerprint, then its supplier fingerprints, and
        /// returns the fingerprint Id mapping built along the way.
        /// </summary>
        private static Dictionary<int, int> InsertFingerprints(SenderTrainingData senderTrainingData,
             Domain.Entities.Suppliers.Supplier sender,
            Dictionary<int, int> importToDatabaseFileIdMapping,
            IFingerprintRepository fingerprintRepository)
        {
            var importToDatabaseFingerprintIdMapping = new Dictionary<int, int>();

            foreach (FingerprintTrainingContainer fingerprintTrainingContainer in senderTrainingData.TrainingData.FingerprintTrainingContainers)
            {
                // A true result means the variant's file was not imported; the container's
                // supplier fingerprints are then skipped as well.
                if (InsertFingerprintAndVariantFingerprint(sender, fingerprintTrainingContainer, importToDatabaseFileIdMapping, fingerprintRepository,
                    importToDatabaseFingerprintIdMapping))
                {
                    continue;
                }

                // Also runs when the container has no variant fingerprint; its supplier
                // fingerprints then need a fingerprint Id already mapped by another container.
                InsertSupplierFingerprint(fingerprintTrainingContainer, importToDatabaseFileIdMapping,
                    importToDatabaseFingerprintIdMapping, fingerprintRepository);
            }

            return importToDatabaseFingerprintIdMapping;
        }

        /// <summary>
        /// Inserts each learned field with new Ids, along with its doctype fingerprint and attached
        /// formats. Fields whose file or fingerprint was not imported are skipped, and each new
        /// field Id is recorded against its exported Id.
        /// </summary>
        private static void InsertTrainingRules(FingerprintTrainingContainer fingerprintTrainingContainer,
            Dictionary<int, int> importToDatabaseFileIdMapping, Dictionary<int, int> importToDatabaseFingerprintIdMapping,
            IFingerprintRepository fingerprintRepository,
            ILearningFieldService learningFieldService, Dictionary<int, int> importToDatabaseLearningFieldIdMapping,
            IAttachedFormatRepository attachedFormatRepository)
        {
            foreach (TrainedFieldDataContainer trainedFieldDataContainer in fingerprintTrainingContainer.TrainedFieldDatas)
            {
                //Doesn't exist file, continue.
                if (!importToDatabaseFileIdMapping.TryGetValue(trainedFieldDataContainer.LearningField.FileId, out int databaseFileId))
                {
                    continue;
                }

                // The file Id is rewritten before the fingerprint check; a field skipped on the
                // fingerprint check keeps this rewritten value in memory but is not inserted.
                trainedFieldDataContainer.LearningField.FileId = databaseFileId;

                //The fingerprint which contains the learning field doesn't exist, continue
                if (!importToDatabaseFingerprintIdMapping.TryGetValue(trainedFieldDataContainer.LearningField.FingerprintId, out int databaseFingerprintId))
                {
                    continue;
                }

                trainedFieldDataContainer.LearningField.FingerprintId = databaseFingerprintId;
                // The exported Id is saved before being reset to 0, so the mapping can link it to
                // the Id the insert produces.
                var importLearningFieldId = trainedFieldDataContainer.LearningField.Id;
                trainedFieldDataContainer.LearningField.Id = 0;

                if (trainedFieldDataContainer.DoctypeFingerprint != null)
                {
                    //Handling for the doctype fingerprint, insert with new id and assign new id to learning field
                    trainedFieldDataContainer.DoctypeFingerprint.Id = 0;
                    // The doctype fingerprint is inserted as a new row and its new Id is read back
                    // for the learning field.
                    fingerprintRepository.InsertFingerprint(trainedFieldDataContainer.DoctypeFingerprint);
                    trainedFieldDataContainer.LearningField.DoctypeFingerprintId =
                        trainedFieldDataContainer.DoctypeFingerprint.Id;
                }

                // The code reads LearningField.Id back after Insert, relying on the insert to set
                // the new Id.
                learningFieldService.Insert(trainedFieldDataContainer.LearningField);
                // For example, exported field 120 inserted as 845 records 120 to 845, and
                // recognition results pointing at 120 are later rewritten to 845.
                importToDatabaseLearningFieldIdMapping[importLearningFieldId] = trainedFieldDataContainer.LearningField.Id;

                foreach (FormatContainer formatContainer in trainedFieldDataContainer.FormatAttacheds)
                {
                    formatContainer.AttachedFormat.Id = 0;
                    // Attached formats are tied to the field through FieldTableSupplierId,
                    // matching how GetAttachedFormats looks them up by field Id on export.
                    formatContainer.AttachedFormat.CiContentContainer.FieldTableSupplierId =
                        trainedFieldDataContainer.LearningField.Id;
                    attachedFormatRepository.InsertFormat(formatContainer.AttachedFormat);
                }
            }
        }

        /// <summary>
        /// Inserts trained line items with new Ids after remapping file and fingerprint Ids. Items
        /// whose file or fingerprint was not imported are skipped.
        /// </summary>
        private static void InsertLineItemTrainingRules(FingerprintTrainingContainer fingerprintTrainingContainer,
            Dictionary<int, int> importToDatabaseFileIdMapping, Dictionary<int, int> importToDatabaseFingerprintIdMapping, ILineItemService trainedLineItemService)
        {
            foreach (TrainedLineItemDataContainer trainedLineItemDataContainer in fingerprintTrainingContainer.TrainedLineItemDataContainers)
            {
                //Doesn't exist file, continue.
                if (!importToDatabaseFileIdMapping.TryGetValue(trainedLineItemDataContainer.TrainedLineItem.FileId, out int databaseFileId))
                {
                    continue;
                }

                trainedLineItemDataContainer.TrainedLineItem.FileId = databaseFileId;

                //The fingerprint which contains the learning field doesn't exist, continue
                if (!importToDatabaseFingerprintIdMapping.TryGetValue(trainedLineItemDataContainer.TrainedLineItem.FingerprintId, out int databaseFingerprintId))
                {
                    continue;
                }

                trainedLineItemDataContainer.TrainedLineItem.FingerprintId = databaseFingerprintId;

                // Attached formats live inside the line item's cell data, so their Ids are reset
                // there to be stored as new rows.
                ResetFormatAttachedIds(trainedLineItemDataContainer);

                // The Id is reset last, just before Insert, so the database assigns a new one.
                trainedLineItemDataContainer.TrainedLineItem.Id = 0;

                trainedLineItemService.Insert(trainedLineItemDataContainer.TrainedLineItem);
            }
        }

        /// <summary>
        /// Sets the Id of every attached format in every trained cell to 0; cells with a null
        /// format list are skipped.
        /// </summary>
        private static void ResetFormatAttachedIds(
            TrainedLineItemDataContainer trainedLineItemDataContainer)
        {
            foreach (KeyValuePair<int, TrainedLineItemCellData> trainedCellsSet in trainedLineItemDataContainer.TrainedLineItem.Data.TrainedCells)
            {
                if (trainedCellsSet.Value.AttachedFormats != null)
                {
                    foreach (FormatAttached attachedFormat in trainedCellsSet.Value.AttachedFormats)
                    {
                        attachedFormat.Id = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Inserts fixed values under the new fingerprint Id; values whose fingerprint was not
        /// imported are skipped. No file check applies here.
        /// </summary>
        private static void InsertFixedValues(FingerprintTrainingContainer fingerprintTrainingContainer,
            Dictionary<int, int> importToDatabaseFingerprintIdMapping, IFieldRepository fieldRepository)
        {
            foreach (FixedValue fixedValue in fingerprintTrainingContainer.FixedValues)
            {
                //The fingerprint which contains the learning field doesn't exist, continue
                if (!importToDatabaseFingerprintIdMapping.TryGetValue(fixedValue.FingerprintId, out int databaseFingerprintId))
                {
                    continue;
                }

                fixedValue.FingerprintId = databaseFingerprintId;
                fieldRepository.InsertFixedValue(fixedValue);
            }
        }

        /// <summary>
        /// Inserts every recognition result of every document entry, linked to the target sender,
        /// with remapped learning field Ids.
        /// </summary>
        private static void InsertRecognitionResults(SenderTrainingData senderTrainingData,
            Domain.Entities.Suppliers.Supplier sender,
            Dictionary<int, int> importToDatabaseLearningFieldIdMapping, IResultService resultService)
        {
            foreach (DocumentData documentData in senderTrainingData.Documents)
            {
                foreach (RecognitionResult recognitionResult in documentData.RecognitionFieldResults)
                {
                    // Results with LearningFieldId 0 or below are not remapped and are inserted as
                    // they are; only positive Ids must be in the mapping.
                    if (recognitionResult.LearningFieldId > 0)
                    {
                        //The learning field doesn't exist, continue
                        if (!importToDatabaseLearningFieldIdMapping.TryGetValue(recognitionResult.LearningFieldId,
                                out int databaseLearningFieldId))
                        {
                            continue;
                        }

                        recognitionResult.LearningFieldId = databaseLearningFieldId;
                    }

                    // Reset so each result is stored as a new row.
                    recognitionResult.Id = 0;
                    recognitionResult.LinkedSupplier = sender;

                    resultService.InsertRecognitionFieldResult(recognitionResult);
                }
            }
        }

        /// <summary>
        /// Inserts the supplier fingerprints of one container with remapped file and fingerprint
        /// Ids. Entries whose file or fingerprint was not imported are skipped.
        /// </summary>
        private static void InsertSupplierFingerprint(FingerprintTrainingContainer fingerprintTrainingContainer,
            Dictionary<int, int> importToDatabaseFileIdMapping, Dictionary<int, int> importToDatabaseFingerprintIdMapping, IFingerprintRepository fingerprintRepository)
        {
            foreach (SupplierFingerprint _supplierFingerprint in fingerprintTrainingContainer.SupplierFingerprintsByVariant)
            {
                //The supplier fingerprint has no variant fingerprint, continue
                if (!importToDatabaseFileIdMapping.TryGetValue(_supplierFingerprint.FileId,
                        out int databaseFileId))
                {
                    continue;
                }

                _supplierFingerprint.FileId = databaseFileId;

                //The fingerprint doesn't exist, continue
                if (!importToDatabaseFingerprintIdMapping.TryGetValue(
                        _supplierFingerprint.FingerprintId, out int databaseFingerprintId))
                {
                    continue;
                }

                _supplierFingerprint.FingerprintId = databaseFingerprintId;
                // The file Id is also stored inside the fingerprint data and must match the outer
                // FileId.
                _supplierFingerprint.Data.FileId = databaseFileId;

                // Reset so the insert creates a new row.
                _supplierFingerprint.Id = 0;

                fingerprintRepository.InsertFingerprint(_supplierFingerprint);
            }
        }

        /// <summary>
        /// might assuming that the fingerprint will be handled in the caller because no variant fingerprint is available
        /// where the mapping could be added.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="fingerprintTrainingContainer"></param>
        /// <param name="importToDatabaseFileIdMapping"></param>
        /// <param name="fingerprintRepository"></param>
        /// <param name="importToDatabaseFingerprintIdMapping"></param>
        /// <returns>True if the file of the variant fingerprint has not been imported</returns>
        private static bool InsertFingerprintAndVariantFingerprint(
            Domain.Entities.Suppliers.Supplier sender,
            FingerprintTrainingContainer fingerprintTrainingContainer,
            Dictionary<int, int> importToDatabaseFileIdMapping,
            IFingerprintRepository fingerprintRepository,
            Dictionary<int, int> importToDatabaseFingerprintIdMapping)
        {
            //Save fingerprint
            if (fingerprintTrainingContainer.VariantFingerprint != null)
            {
                //The fingerprint uses a file which doesn't exist, continue
                if (!importToDatabaseFileIdMapping.TryGetValue(fingerprintTrainingContainer.VariantFingerprint.FileId, out int databaseFileId)
                   )
                {
                    // The variant's file was not imported; nothing is inserted, and the caller
                    // skips this container's supplier fingerprints.
                    return true;
                }

                // The variant is inserted as a new fingerprint that points at the database copy of
                // its file.
                fingerprintTrainingContainer.VariantFingerprint.FileId = databaseFileId;
                var fingerprintIdInImportData = fingerprintTrainingContainer.VariantFingerprint.Id;
                fingerprintTrainingContainer.VariantFingerprint.Id = 0;

                fingerprintRepository.InsertFingerprint(fingerprintTrainingContainer.VariantFingerprint);

                // For example, exported fingerprint 17 stored as 902 records 17 to 902, which
                // supplier fingerprints, learning fields, line items and fixed values then use.
                importToDatabaseFingerprintIdMapping[fingerprintIdInImportData] = fingerprintTrainingContainer.VariantFingerprint.Id;

                //Save new, import variant fingerprint
                var variantFingerprint = new VariantFingerprint
                {
                    SupplierId = sender.Id,
                    FingerprintId = fingerprintTrainingContainer.VariantFingerprint.Id
                };

                // Links the new fingerprint to the target sender, or to the group on a group
                // import, as a variant.
                fingerprintRepository.InsertVariantFingerprint(variantFingerprint);
            }

            // Also returned when the container has no variant fingerprint, so the caller still
            // tries its supplier fingerprints.
            return false;
        }

        /// <summary>
        /// For each document entry, saves the document under the given sender, then its file, then
        /// its cache fields. Cache fields come last because they need the file mapping that
        /// UpdateFiles fills for the same entry.
        /// </summary>
        private static void UpdateDocumentData(IEnumerable<DocumentData> documents, Domain.Entities.Suppliers.Supplier sender,
            Dictionary<int, int> importToDatabaseFileIdMapping, IDocumentRepository documentRepository, IHealthMonitorRepository healthRepository, IFileRepository fileRepository, ICacheFieldService cacheFieldService
        )
        {
            foreach (DocumentData documentData in documents)
            {
                //Save document
                UpdateDocument(documentData, sender, documentRepository, healthRepository);

                //Save file
                UpdateFiles(documentData, fileRepository, importToDatabaseFileIdMapping);

                UpdateCacheFields(documentData, importToDatabaseFileIdMapping, cacheFieldService);
            }
        }

        /// <summary>
        /// Creates a new group named after the exported sender under the current profile and points
        /// every resolved child at it, saving each child.
        /// </summary>
        private Domain.Entities.Suppliers.Supplier CreateSenderGroupWithChildren(SenderTrainingData senderTrainingData,
            IDictionary<string, Domain.Entities.Suppliers.Supplier> childSendersFromDb)
        {
            //Create sender group with childs
            var senderGroup = new SenderGroupFactory().CreateSenderGroup(senderTrainingData.Sender.Name, _profile.Id);

            foreach (Domain.Entities.Suppliers.Supplier child in childSendersFromDb.Values)
            {
                // Runs after the new group exists, so its Id is already set when each child is
                // updated.
                child.ParentSendergroupId = senderGroup.Id;
                _supplierService.UpdateSupplier(child);
            }

            return senderGroup;
        }

        /// <summary>
        /// Looks up each exported child on this system by customer supplier number, profile and
        /// client. Children not found are still added, with a null value, and their full names are
        /// recorded in the statistics.
        /// </summary>
        private IDictionary<string, Domain.Entities.Suppliers.Supplier> GetChildSendersFromDb(SenderTrainingData senderTrainingData,
            ITrainingDataImportStatistics trainingDataImportStatistics)
        {
            IDictionary<string, Domain.Entities.Suppliers.Supplier> childs = new Dictionary<string, Domain.Entities.Suppliers.Supplier>();

            foreach (Domain.Entities.Suppliers.Supplier groupChild in senderTrainingData.GroupChildren)
            {
                //Get the new sender on this system by their 
                Domain.Entities.Suppliers.Supplier newChild = _supplierService.TryGetSupplier(groupChild.CustomerSupplierNumber,
                    _profile.Id,
                    groupChild.ClientId,
                    AddressType.Receiver
                );

                // Dictionary.Add throws ArgumentException if two exported children share both
                // customer supplier number and client Id.
                childs.Add($"{groupChild.CustomerSupplierNumber}_{groupChild.ClientId}", newChild);

                // The caller checks NotFoundSenderInformation and stops before any dictionary
                // value is used.
                if (newChild == null)
                {
                    trainingDataImportStatistics.NotFoundSenderInformation.Add(groupChild.FullName);
                }
            }

            return childs;
        }

        /// <summary>
        /// Sets the sender group setting on the profile and saves the profile, only when the
        /// setting is off or absent, since absent reads as false.
        /// </summary>
        private void ActivateSenderGroups()
        {
            if (!_profile.GetCustomSettingValue(CaptureThis.Common.Profiles.ProfileCustomSettingConstants.Training_CanUseSenderGroups, false))
            {
                _profile.SetCustomSettingValue(CaptureThis.Common.Profiles.ProfileCustomSettingConstants.Training_CanUseSenderGroups, true);
                _profileService.Update(_profile);
            }
        }

        /// <summary>
        /// Inserts the cache fields of an entry as new rows under the database file Id; fields
        /// whose file is not in the mapping are skipped.
        /// </summary>
        private static void UpdateCacheFields(DocumentData documentData, Dictionary<int, int> importToDatabaseFileIdMapping, ICacheFieldService cacheFieldService)
        {
            foreach (CacheField cacheField in documentData.CacheFields)
            {
                //The Cache field refers to an non-existing file and will be ignored
                if (!importToDatabaseFileIdMapping.TryGetValue(cacheField.FileId, out int databaseFileId))
                {
                    continue;
                }

                // For example, a cache field for exported file 33 that was matched to database
                // file 210 is stored with FileId 210.
                cacheField.FileId = databaseFileId;
                cacheField.Id = 0;

                cacheFieldService.InsertCacheField(cacheField);
            }
        }

        /// <summary>
        /// Maps the entry's exported file Id to a database file: an existing file with the same
        /// archive Id is reused, otherwise the file is inserted as new. Entries without a file add
        /// nothing to the mapping.
        /// </summary>
        private static void UpdateFiles(DocumentData documentData, IFileRepository fileRepository, Dictionary<int, int> importToDatabaseFileIdMapping)
        {
            if (documentData.File != null)
            {
                var importFileId = documentData.File.Id;
                // Only the first database file with the same archive Id is considered.
                var databaseFile = fileRepository.GetFilesByArchiveId(
                    documentData.File.ArchiveId).FirstOrDefault();

                if (databaseFile == null)
                {
                    documentData.File.Id = 0;
                    fileRepository.InsertFile(documentData.File);

                    // The new Id is read back from the file object after InsertFile.
                    importToDatabaseFileIdMapping[importFileId] = documentData.File.Id;
                }
                else
                {
                    // For example, exported file 33 whose archive Id is already stored as file 210
                    // records 33 to 210 without inserting anything.
                    importToDatabaseFileIdMapping[importFileId] = databaseFile.Id;
                }
            }
        }

        /// <summary>
        /// Saves an exported document under the target sender, inserting it when its Id is unknown
        /// and updating it otherwise, then restores its archive support data. Entries without a
        /// Document are left alone.
        /// </summary>
        private static void UpdateDocument(DocumentData documentData,
             Domain.Entities.Suppliers.Supplier sender, IDocumentRepository documentRepository, IHealthMonitorRepository healthRepository)
        {
            if (documentData.Document != null)
            {
                // The sender is set before both insert and update, so the document moves to the
                // target sender either way.
                documentData.Document.SupplierId = sender.Id;

                // Documents keep their exported Id, so the same Id is looked up here and used for
                // the insert.
                var databaseDocument = documentRepository.GetById(documentData.Document.Id);

                if (databaseDocument == null)
                {
                    //It is likely that for a document with a DocumentNotValidException the next step and status are empty which
                    //leads to an exception during insert, because of the database constraint. That's why we will add Export
                    //step and Export status
                    documentData.Document.NextStep = ProcessingStepConstants.Export;
                    documentData.Document.Status = (int)DocumentStatus.Wait;

                    //New document
                    documentRepository.Insert(documentData.Document);
                }
                else
                {
                    //Reset the next step and status
                    documentData.Document.NextStep = databaseDocument.NextStep;
                    // For an existing document the database's processing state and storage fields
                    // win over the exported values, so the import does not change where the
                    // document stands in processing.
                    documentData.Document.Status = databaseDocument.Status;
                    documentData.Document.ProcessedDark = databaseDocument.ProcessedDark;
                    documentData.Document.DocumentExportSource = databaseDocument.DocumentExportSource;
                    documentData.Document.StorageLocation = databaseDocument.StorageLocation;

                    //Existing document must be handled with update
                    documentRepository.Update(documentData.Document);
                    // The document issue is written by a separate call after the update.
                    documentRepository.SetDocumentIssue(documentData.Document.Id, documentData.Document.DocumentIssue);
                }

                // Containers are missing on file-only entries and after the developer JSON export
                // cleared them.
                if (documentData.DocumentContainer != null)
                {
                    ImportDocumentContainerData(documentData.Document.Workflow, documentData.DocumentContainer, healthRepository);
                }
            }
        }

        /// <summary>
        /// Unpacks the archive's SupportData entry into the document's folder from the health
        /// monitor repository. Containers without that entry leave the folder untouched.
        /// </summary>
        private static void ImportDocumentContainerData(string workflow, DocumentContainer documentContainer, IHealthMonitorRepository healthRepository)
        {
            if (documentContainer.ExtendedData.ContainsKey("SupportData"))
            {
                // The folder path is derived from the workflow and the document GUID in the
                // container header.
                var documentPath = healthRepository.GetDocumentPath(workflow, documentContainer.Header.DocumentId.ToString());

                //Delete cache folder of document to prevent crash on un-zip with last modified files.
                try
                {
                    if (Directory.Exists(documentPath))
                    {
                        // Failures while deleting are logged and swallowed, so unpacking still
                        // goes ahead into whatever is left of the folder.
                        string info = FileSystem.DeleteDirectory(documentPath, true, true);
                        _log.InfoFormat(info);
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }

                // Also recreates the folder after a successful delete, so the unzip target always
                // exists.
                if (!Directory.Exists(documentPath))
                {
                    Directory.CreateDirectory(documentPath);
                }

                var supportDataArchive = documentContainer.ExtendedData["SupportData"];

                // An empty archive leaves the freshly created folder empty.
                if (supportDataArchive.Length > 0)
                {
                    supportDataArchive.UnzipToFolder(documentPath);
                }
            }
        }

        /// <summary>
        /// Replaces each character that is invalid in a file name on the current platform with an
        /// underscore; on Windows "A/B:1" becomes "A_B_1". A null input throws, because Replace is
        /// called on it.
        /// </summary>
        private static string ReplaceInvalidPathChars(string input)
        {
            foreach (char invalidPathChar in Path.GetInvalidFileNameChars())
            {
                input = input.Replace(invalidPathChar, '_');
            }

            return input;
        }
    }
}
