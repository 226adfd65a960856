/*
 * Removes learned recognition data at two scopes: everything trained for a supplier, or everything
 * trained from one file or archive entry. The supplier path runs through convenience overloads
 * into one overload per input type. That overload gathers the supplier's variant fingerprints and
 * deletes line items, learning fields, page results, fixed values and fingerprints, then the cache
 * fields of each file touched. It can then rerun statistics and finally marks the supplier's
 * documents as untrained. The file path deletes line items, per-field and doctype trained data,
 * file-linked supplier fingerprints and optionally results, then marks the archive entry
 * untrained; services come from the Ninject kernel on each call.
 */
namespace valreza.Learning.Core.Services
{
    using System;
    using System.Linq;

    using valreza.AF.Common;
    using valreza.AF.Common.Logging;
    using valreza.CaptureThis.Common.Doctypes;
    using valreza.CaptureThis.Common.Fingerprints;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.Learning.Core.IServices;
    using valreza.Learning.Core.IServices.Fingerprints;
    using valreza.Learning.Core.IServices.Training;
    using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
    using valreza.Learning.Domain.Entities.Files;
    using valreza.Learning.Domain.Entities.Profiles;
    using valreza.Learning.Domain.Entities.Recognition;
    using valreza.Learning.Domain.Entities.Suppliers;
    using valreza.Learning.Domain.ValueObjects.Files;
    using valreza.Learning.Domain.ValueObjects.Suppliers;

    using Ninject;

    public class RuleDeleteHelper
    {
        /// <summary>
        /// Shared by all instances and by the static method; it is the only state the class keeps.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(RuleDeleteHelper));

        public void DeleteAllRulesForSender(StatisticMonitorResult statisticMonitorResult)
        {
            // Unpacks the monitor result into the overload that also takes the address type.
            if (statisticMonitorResult == null) throw new ArgumentNullException(nameof(statisticMonitorResult));

            this.DeleteAllRulesForSender(
                statisticMonitorResult.Supplier,
                statisticMonitorResult.ClientId,
                statisticMonitorResult.ProfileId,
                statisticMonitorResult.DocumentInputType,
                statisticMonitorResult.AddressType);
        }

        public void DeleteAllRulesForSender(Supplier supplier, int clientId, int profileId, DocumentInputType documentInputType, AddressType addressType)
        {
            if (supplier == null) throw new ArgumentNullException(nameof(supplier));

            // An unknown input type is treated as XmlFile, so only XmlFile documents get their
            // trained state reset.
            if (documentInputType == DocumentInputType.Unknown) documentInputType = DocumentInputType.XmlFile; // default 

            // A supplier with an Id below 1 is first passed to InsertWithExistenceCheck with the
            // profile, client and address type, because the deletion below keys several calls on
            // supplier.Id.
            if (supplier.Id < 1)
            {
                var supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();
                supplierService.InsertWithExistenceCheck(supplier, profileId, clientId, addressType);
            }

            // Always reruns the statistics; deleteFieldRules keeps its default of true.
            this.DeleteAllRulesForSender(supplier, clientId, profileId, documentInputType, true);
        }

        public void DeleteAllRulesForSender(Supplier supplier, int clientId, int profileId, bool rerunStatistic = true, bool deleteFieldRules = true)
        {
            // A null supplier is ignored without error; otherwise both XmlFile and Ocr data are
            // deleted with the same flags.
            if (supplier != null)
            {
                DeleteAllRulesForSender(supplier, clientId, profileId, DocumentInputType.XmlFile, rerunStatistic, deleteFieldRules);
                DeleteAllRulesForSender(supplier, clientId, profileId, DocumentInputType.Ocr, rerunStatistic, deleteFieldRules);
            }
        }

        /// <summary>
        /// Deletes everything learned for one supplier and input type: line items, learning fields,
        /// fingerprints, page results, fixed values and cache fields. Then it can rerun the
        /// statistics and marks the documents as untrained. Without deleteFieldRules the learning
        /// fields (field rules) stay.
        /// </summary>
        public void DeleteAllRulesForSender(Supplier supplier, int clientId, int profileId, DocumentInputType documentInputType, bool rerunStatistic = true, bool deleteFieldRules = true)
        {
            var fingerprintService = IoC_Kernel.Kernel.Instance.Get<IFingerprintService>();
            // The list is read once and reused after DeleteVariantFingerprints below, so the
            // per-fingerprint cleanup still visits every variant that existed at the start.
            var fingerprints = fingerprintService.GetVariantFingerprintsForSupplier(supplier);

            var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            var profile = profileService.GetById(profileId);
            var relevantFields = profileService.GetRelevantFieldsForProfile(profile);

            // Holds the ids of files whose line items or learning fields are touched, so their
            // cache fields can be cleared at the end; the set keeps a file seen in several rows
            // from being processed twice.
            var fileIds = new System.Collections.Generic.HashSet<int>();

            // Clean up the line items
            var lineItemService = IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
            var eventManager = IoC_Kernel.Kernel.Instance.Get<IEventManager>();
            foreach (IFingerprint fingerprint in fingerprints)
            {
                var trainedLineItems = lineItemService.GetAllTrainedLineItemsForFingerprint(fingerprint.Id);
                if (trainedLineItems != null && trainedLineItems.Count > 0)
                {
                    foreach (var li in trainedLineItems)
                    {
                        // The file id is recorded before Delete, and the event is raised
                        // afterwards with the same line item object.
                        fileIds.Add(li.FileId);
                        lineItemService.Delete(li);
                        eventManager.OnTrainedLineItemDeleted(li);
                    }
                }
            }

            // Clean up the fields
            var learningFieldService = IoC_Kernel.Kernel.Instance.Get<ILearningFieldService>();

            // The filter ignores the field and tests only deleteFieldRules, so when it is false no
            // field is visited and fileIds holds only files from line items.
            foreach (var field in relevantFields.Where(x => deleteFieldRules))
            {
                foreach (IFingerprint fp in fingerprints)
                {
                    // Learning fields are read before this fingerprint's deletions, so their file
                    // ids still reach the cache cleanup.
                    var allLearningFields = learningFieldService.GetLearningFieldsForRecognition(fp.Id);

                    foreach (var lf in allLearningFields.SelectMany(x => x.Value))
                    {
                        fileIds.Add(lf.FileId);
                    }

                    // SupplierRefId removes all supplier fingerprints of the supplier, not just
                    // data tied to fp, and this repeats once per fingerprint in the list.
                    if (field.InternalName == "SupplierRefId")
                    {
                        fingerprintService.DeleteSupplierFingerprints(supplier.Id);
                    }
                    else if (field.IsDoctypeField)
                    {
                        // Doctype fields and ordinary fields both remove the learning fields of
                        // this fingerprint and field.
                        learningFieldService.DeleteLearningFieldsForFingerprint(fp.Id, field.Id);
                    }
                    else
                    {
                        learningFieldService.DeleteLearningFieldsForFingerprint(fp.Id, field.Id);
                    }
                }
            }

            // Clean up fingerprints
            fingerprintService.DeleteVariantFingerprints(supplier.Id);

            var resultService = IoC_Kernel.Kernel.Instance.Get<IResultService>();
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            foreach (var fp in fingerprints)
            {
                var learnedFiles = learningFieldService.GetAllLearningFields(fp.Id);
                // Remaining learning fields are deleted only when deleteFieldRules is set; page
                // results, fixed values and the fingerprint itself are removed in every case.
                if (deleteFieldRules && learnedFiles != null && learnedFiles.Count > 0)
                {
                    foreach (var learnedFile in learnedFiles)
                    {
                        learningFieldService.Delete(learnedFile);
                    }
                }

                resultService.DeletePageResultsForVariant(fp.Id);

                // clean up the fixed values as well
                fieldService.DeleteFixedValues(fp.Id);

                fingerprintService.DeleteFingerprint(fp);
            }

            var cacheFieldService = IoC_Kernel.Kernel.Instance.Get<ICacheFieldService>();
            // Runs after all learning data is gone, using the ids collected above; with no
            // collected ids nothing is cleared.
            foreach (var fileId in fileIds)
            {
                var existingCacheFields = cacheFieldService.GetCacheFields(fileId);
                foreach (var cf in existingCacheFields)
                {
                    cacheFieldService.Delete(cf);
                }
            }

            // The rerun happens after every deletion, so it works on the supplier's data without
            // the removed rules.
            if (rerunStatistic)
            {
                var statisticService = IoC_Kernel.Kernel.Instance.Get<IStatisticService>();
                statisticService.RerunStatisticAndTrainingRecognitionForSupplier(supplier, clientId, profileId);
            }

            var documentService = IoC_Kernel.Kernel.Instance.Get<IDocumentService>();

            // Documents are matched by CustomerSupplierNumber and this input type, so an XmlFile
            // call leaves Ocr documents marked trained.
            documentService.SetTrainedStateToFalse(supplier.CustomerSupplierNumber, clientId, profileId, documentInputType);
        }

        public void DeleteAllRulesForFile(Profile profile, LearningFile learningFile, bool deleteResults = true)
        {
            // All files share the recognition document's archive id, so with deleteResults the
            // archive's results are deleted once per file.
            var archiveId = learningFile.RecognitionDocument.ArchiveId;
            foreach (var file in learningFile.Files)
            {
                this.DeleteAllRulesForFile(profile, file.Id, archiveId, deleteResults);
            }
        }

        public bool DeleteAllRulesForFile(Profile profile, string archiveId, bool deleteResults = true)
        {
            try
            {
                var fileService = IoC_Kernel.Kernel.Instance.Get<IFileService>();
                var files = fileService.GetFilesByArchiveId(archiveId);
                // Returns true both when files were processed and when none exist (with a
                // warning); only an exception, which is logged, yields false.
                if (files != null && files.Any())
                {
                    foreach (var file in files)
                    {
                        this.DeleteAllRulesForFile(profile, file.Id, archiveId, deleteResults);
                    }
                    return true;
                }

                _log.Warn("No entry in table files for archiveId " + archiveId);
                return true;
            }
            catch (Exception exc)
            {
                _log.Error(exc);
            }

            return false;
        }

        public void DeleteAllRulesForFile(Profile profile, int fileId, string archiveId, bool deleteResults = true)
        {
            _log.InfoFormat("Start delete trained Data from {0}", archiveId);
            var fingerprintService = IoC_Kernel.Kernel.Instance.Get<IFingerprintService>();
            var lineItemService = IoC_Kernel.Kernel.Instance.Get<ILineItemService>();
            var learningFieldService = IoC_Kernel.Kernel.Instance.Get<ILearningFieldService>();
            var documentService = IoC_Kernel.Kernel.Instance.Get<IDocumentService>();
            var profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();

            var resultService = IoC_Kernel.Kernel.Instance.Get<IResultService>();

            // delete all trained line items for the file
            var trainedLineItems = lineItemService.GetTrainedLineItemsForFile(fileId);
            // Line items are deleted before field data; no event is raised here, unlike the
            // supplier path.
            foreach (var trainedLineItem in trainedLineItems)
            {
                lineItemService.Delete(trainedLineItem);
            }

            var relevantFields = profileService.GetRelevantFieldsForProfile(profile);
            // Each relevant field has its trained data removed from both the Header and
            // BookingRecord tables, whatever IsDoctypeField says.
            foreach (var field in relevantFields)
            {
                if (field.IsDoctypeField)
                {
                    learningFieldService.DeleteTrainedDataForFieldId(field.Id, fileId, FieldtableType.Header, profile);
                    learningFieldService.DeleteTrainedDataForFieldId(field.Id, fileId, FieldtableType.BookingRecord, profile);
                }
                else
                {
                    learningFieldService.DeleteTrainedDataForFieldId(field.Id, fileId, FieldtableType.Header, profile);
	        		learningFieldService.DeleteTrainedDataForFieldId(field.Id, fileId, FieldtableType.BookingRecord, profile);
                }
            }

            // we bundle all doctype relevant fields for cachetable Header and Booking here 
            try
            {
                // A failure in the doctype cleanup is logged and swallowed, so fingerprints,
                // results and the trained flag are still handled.
                learningFieldService.DeleteTrainedDataForDoctype(fileId, FieldtableType.Header, profile);
                learningFieldService.DeleteTrainedDataForDoctype(fileId, FieldtableType.BookingRecord, profile);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }

            // Removes only supplier fingerprints tied to this file id, unlike the supplier path,
            // which removes them by supplier.
            fingerprintService.DeleteSupplierFingerprintsForFileId(fileId);
            if (deleteResults)
            {
                // Results are keyed by archive id, so every file of that archive loses them, not
                // only fileId.
                resultService.DeleteFinalResults(archiveId);
                resultService.DeleteFieldResults(archiveId);
            }

            // Runs last, after all data of the file is gone.
            documentService.SetTrained(archiveId, false);
            _log.InfoFormat("Deleted trained Data from {0}", archiveId);
        }

        public void DeleteFingerprintForSupplier(Supplier supplier)
        {
            var fingerprintService = IoC_Kernel.Kernel.Instance.Get<IFingerprintService>();

            // Removes only variant fingerprints; learning fields, line items and results remain.
            fingerprintService.DeleteVariantFingerprintsForSupplierId(supplier.Id);
        }

        public static void DeleteAllRulesForFieldOfCurrentFingerprint(Field field, ITrainingSession trainingSession)
        {
            // SupplierRefId rules live as supplier fingerprints of the supplier currently in
            // training; every other field's rules are learning fields of the session's current
            // fingerprint.
            if (field.InternalName == "SupplierRefId")
            {
                var fingerprintService = IoC_Kernel.Kernel.Instance.Get<IFingerprintService>();
                fingerprintService.DeleteSupplierFingerprints(trainingSession.CurrentSupplierInTraining.Id);
            }
            else
            {
                var learningFieldService = IoC_Kernel.Kernel.Instance.Get<ILearningFieldService>();
                var fingerprintId = trainingSession.GetFingerprintId();
                learningFieldService.DeleteLearningFieldsForFingerprint(fingerprintId, field.Id);
            }
        }

        public void DeleteLearningFields(System.Collections.Generic.List<LearningField> learningFields)
        {
            var learningFieldService = IoC_Kernel.Kernel.Instance.Get<ILearningFieldService>();

            // Deletes one row per call in list order; an exception stops the loop and leaves later
            // entries in place.
            foreach (var learningField in learningFields)
            {
                learningFieldService.Delete(learningField);
            }
        }
    }
}
