/*
 * Exports an import batch as a whole once every document in it has reached the export step and a
 * configured wait has passed. It groups the batch's documents by a configured criterion, merges
 * each group's PDF files into one file and writes the group's data through the standard database,
 * CSV or XML exporters. Process is the entry point, and GroupDocuments and GetCriteriaValue only
 * sort documents into groups. State is shared in two ways: document records are updated through
 * the document service at each stage, and status properties are added to the passed container to
 * tell the caller what became of the triggering document.
 */
#region using ...

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.Imaging.Tools;
using valreza.ImportExport.DocumentContainerExport.StandardExport;
using valreza.ImportExport.DocumentContainerExport.StandardExport.XML;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Supervisor;
using Ninject;
using Document = valreza.Learning.Domain.ValueObjects.Support.Document;

#endregion

namespace valreza.ImportExport.DocumentContainerExport
{
    /// <summary>
    /// Process reports its outcome through DocumentStatus and related properties added to the
    /// container, not through a return value.
    /// </summary>
    [Programmability("Dokument- (pdf) und Datenexport (xml) für Dokumentenstapel", 999999)]
    public class DocumentBatchExport : StandardExport.ExportBase, IPreExportFileProcessing
    {
        /// <summary>
        /// Each call does one of three things: it parks the triggering document, moves batch
        /// documents to manual handling, or exports the whole batch. The checks that follow decide
        /// which.
        /// </summary>
        public void Process(string directoryName, Profile profile, object documentContainer, out bool skipNormalExport)
        {
            // This is set before any check so the early returns tell the caller to skip its normal
            // export. The format exporters further down also write this out parameter, so after a
            // batch export its value is whatever the last of them set.
            skipNormalExport = true;

            // A wrong argument type throws before the try block, so no document records are
            // touched.
            DocumentContainer container = documentContainer as DocumentContainer;
            if (container == null)
            {
                throw new ArgumentException("Parameter documentContainer is no DocumentContainer");
            }

            // A blank id is rejected here, also outside the try, because the id is needed to find
            // the triggering document within the batch.
            string documentId = container.Header.DocumentId.ToString();

            if (string.IsNullOrWhiteSpace(documentId))
            {
                throw new ArgumentException("Parameter ExternalArchiveKey not setted");
            }

            IDocumentService documentService = IoC_Kernel.Kernel.Instance.Get<IDocumentService>();
            // The list starts empty so the catch block can still run its reset when a failure
            // happens before the batch is loaded. In that case only the container is marked Error.
            List<Document> allDocumentsForImportBatch = new List<Document>();

            try
            {
                DocumentField countryField = container.GetFieldByInternalName("CompanyOrganizationvalreZa3");
                // The country key is the Key of the field's value row, or null when the internal
                // value is no IValueRow. It selects the client-specific variant of the custom
                // settings read below.
                string countryKey = (countryField.InternalValue as CaptureThis.Common.Recognition.IValueRow)?.Key;

                // Batch export is off unless the setting parses as true. bool.TryParse ignores
                // case, so "True" counts. A missing, unparsable or false value falls through to
                // WaitForManual at the end of the try block.
                string active = profile.GetCustomSettingValuesForClientOrGlobal(ProfileCustomSettingConstants.EXPORT_BATCH_ACTIVE, countryKey, "false").FirstOrDefault();
                if (active != null && bool.TryParse(active, out bool exportIsActive) && exportIsActive)
                {
                    DocumentField importBatchNumberField = container.GetFieldByInternalName("ImportBatchNumber");
                    string batchNumber = importBatchNumberField.Text;

                    // Every document with this batch number is loaded, and all later status
                    // updates act on these same objects.
                    allDocumentsForImportBatch = documentService.GetDocumentsByImportBatch(batchNumber);

                    // First gate: while any document of the batch still has a next step other than
                    // export, the triggering document is unlocked and set to Wait with a fresh
                    // export check timestamp, and nothing is exported.
                    if (allDocumentsForImportBatch.Any(d => d.NextStep != ProcessingStepConstants.Export))
                    {
                        // A second record with the same id would make SingleOrDefault throw, and
                        // the catch then turns the whole batch to Error.
                        Document tmpDocument = allDocumentsForImportBatch.SingleOrDefault(d => d.Id == documentId);
                        tmpDocument.Lock = (int)DocumentServiceConstants.UnlockState.NotLocked;
                        tmpDocument.Status = (int)DocumentStatus.Wait;
                        tmpDocument.ExportCheckTimestamp = DateTime.Now;
                        documentService.Update(tmpDocument);

                        //Status des bearbeiteten Dokumentes direkt am Container setzen							 
                        container.PropertyCollection.Add(DocumentPropertyConstants.DocumentStatus, new DocumentProperty(DocumentPropertyConstants.DocumentStatus, DocumentStatus.Wait));
                        return;
                    }

                    // The wait is measured from the earliest CreationTime in the batch, not from
                    // the triggering document's own time.
                    DateTime firstCreationTimeOfDocumentInImportBatch = allDocumentsForImportBatch.OrderBy(d => d.CreationTime).FirstOrDefault().CreationTime;

                    // Second gate, worked example: with the default of 10 minutes and a first
                    // document created at 09:00, calls before 09:10 park the document in Wait just
                    // as the first gate does. Calls from 09:10 on go on to export.
                    double minutesToWait = profile.GetCustomSettingValue<double>(ProfileCustomSettingConstants.EXPORT_BATCH_TIMESPANTOWAIT, 10d);
                    DateTime timespanToWait = firstCreationTimeOfDocumentInImportBatch.AddMinutes(minutesToWait);

                    // The flag is true once DateTime.Now has reached the deadline; false means
                    // keep waiting.
                    bool currentZeitpunktLiegtInFuture = DateTime.Now >= timespanToWait;

                    if (!currentZeitpunktLiegtInFuture)
                    {
                        Document tmpDocument = allDocumentsForImportBatch.SingleOrDefault(d => d.Id == documentId);
                        tmpDocument.Lock = (int)DocumentServiceConstants.UnlockState.NotLocked;
                        tmpDocument.Status = (int)DocumentStatus.Wait;
                        tmpDocument.ExportCheckTimestamp = DateTime.Now;
                        documentService.Update(tmpDocument);

                        //Status des bearbeiteten Dokumentes direkt am Container setzen							 
                        container.PropertyCollection.Add(DocumentPropertyConstants.DocumentStatus, new DocumentProperty(DocumentPropertyConstants.DocumentStatus, DocumentStatus.Wait));
                        return;
                    }

                    // Ids are captured before grouping so the final BatchDocuments property lists
                    // the whole batch.
                    List<string> allDocumentIDs = allDocumentsForImportBatch.Select(x => x.Id).ToList();

                    // The criterion defaults to SupplierRefId. GetCriteriaValue also handles
                    // Doctype and SubDoctype, and any other value leaves every document without a
                    // criterion.
                    string groupcriteria = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.EXPORT_BATCH_GROUPCRITERIA, "SupplierRefId");

                    List<Document> documentsWithoutCriteria = new List<Document>();
                    Dictionary<string, List<Document>> groupedDocumentsByGroupCriteria = GroupDocuments(allDocumentsForImportBatch, groupcriteria, out documentsWithoutCriteria);

                    // If even one document lacks a criterion value, nothing is exported in this
                    // call. Those documents go to WaitForManual with NextStep Completion, and the
                    // rest are unlocked and parked in Wait.
                    if (documentsWithoutCriteria.Any())
                    {
                        // Membership is tested by reference, which works because both lists hold
                        // the same Document objects loaded above.
                        var documentsWithCriteria = allDocumentsForImportBatch.Where(allDocument => !documentsWithoutCriteria.Contains(allDocument)).ToList();

                        documentsWithoutCriteria.ForEach(d => d.Lock = (int)DocumentServiceConstants.UnlockState.NotLocked);
                        documentsWithoutCriteria.ForEach(d => d.Status = (int)DocumentStatus.WaitForManual);
                        documentsWithoutCriteria.ForEach(d => d.NextStep = ProcessingStepConstants.Completion);
                        documentsWithoutCriteria.ForEach(d => d.LastChangeOn = DateTime.Now);
                        documentsWithoutCriteria.ForEach(d => documentService.Update(d));

                        documentsWithoutCriteria.ForEach(d => _log.Warn("Dokument '" + d.Id + "' enthält kein Gruppierungskriterium für einen Stapelexport (" + groupcriteria + ") und wird in die Verteilung/Erfassung verschoben"));

                        documentsWithCriteria.ForEach(d => d.Lock = (int)DocumentServiceConstants.UnlockState.NotLocked);
                        documentsWithCriteria.ForEach(d => d.Status = (int)DocumentStatus.Wait);
                        documentsWithCriteria.ForEach(d => d.LastChangeOn = DateTime.Now);
                        documentsWithCriteria.ForEach(d => documentService.Update(d));

                        // The container gets the same status as the database update above: a
                        // document with a criterion waits, and one without goes to completion.
                        if (documentsWithCriteria.Any(d => d.Id == documentId))
                        {
                            container.PropertyCollection.Add(DocumentPropertyConstants.DocumentStatus, new DocumentProperty(DocumentPropertyConstants.DocumentStatus, DocumentStatus.Wait));
                            return;
                        }

                        if (documentsWithoutCriteria.Any(d => d.Id == documentId))
                        {
                            container.PropertyCollection.Add(DocumentPropertyConstants.DocumentStatus, new DocumentProperty(DocumentPropertyConstants.DocumentStatus, DocumentStatus.WaitForManual));
                        }

                        // If the triggering id is in neither list, no status property is added
                        // before returning.
                        return;
                    }

                    // From here the batch is exported. All its documents are locked and set to
                    // InProcessing before any group is processed, so the whole batch shows as in
                    // progress while the files are built.
                    allDocumentsForImportBatch.ForEach(d => d.Lock = (int)DocumentServiceConstants.UnlockState.Locked);
                    allDocumentsForImportBatch.ForEach(d => d.Status = (int)DocumentStatus.InProcessing);
                    allDocumentsForImportBatch.ForEach(d => d.LastChangeOn = DateTime.Now);
                    allDocumentsForImportBatch.ForEach(d => documentService.Update(d));

                    // Each group yields one merged PDF and one data export. Groups run one after
                    // another, and each group's documents get their final status as soon as that
                    // group is done.
                    foreach (KeyValuePair<string, List<Document>> groupedDocument in groupedDocumentsByGroupCriteria)
                    {
                        string groupValue = groupedDocument.Key;
                        // Pages are merged in PageNumber order within the group.
                        List<Document> dokumenteDerGruppe = groupedDocument.Value.OrderBy(d => d.PageNumber).ToList();
                        List<string> files = new List<string>();
                        StoragePathHelper storagePathHelper;
                        string filePath;
                        foreach (Document document in dokumenteDerGruppe)
                        {
                            // The storage root comes from the system station settings and is read
                            // again for each document. Only the first document file of each
                            // document is added to the merge.
                            string rootLocation = profile.WorkflowConfig.StationSettings["system"].Settings["StorageRootLocation"];
                            storagePathHelper = new StoragePathHelper();
                            storagePathHelper.Initialize(rootLocation);
                            filePath = storagePathHelper.GetDocumentFilePath(document.GetFirstDocumentFile().DocumentFileName, document.StorageLocation, document.Id, false);

                            files.Add(filePath);
                        }

                        // A fresh container is built for each group to carry that group's data
                        // into the format exporters. It holds the profile, the batch number, the
                        // country field taken from the triggering container and the fields added
                        // below.
                        DocumentContainer container_ = new DocumentContainer();
                        container_.Header.AssignedProfileId = profile.Id;
                        container_.Header.AssignedProfileName = profile.Name;
                        container_.ImportBatchNumber = batchNumber;
                        //Country
                        container_.FieldCollection.Add(countryField.InternalNameOfField, countryField);
                        DocumentContainerWelvorioFileHelper.AddField(container_, "ImportBatchNumber", batchNumber);

                        // The criterion field gets the group key, which GetCriteriaValue has
                        // already stripped of spaces. This check only skips the field when the
                        // criterion names one already present, such as ImportBatchNumber.
                        if (!container_.FieldCollection.Any(f => f.Value.InternalNameOfField.Equals(groupcriteria)))
                        {
                            DocumentContainerWelvorioFileHelper.AddField(container_, groupcriteria, groupValue);
                        }

                        // For supplier grouping the sender name is looked up by the group key. The
                        // client id comes from the first document in the group with ClientId above
                        // -1.
                        if (groupcriteria.Equals("SupplierRefId") && !container_.FieldCollection.Any(f => f.Value.InternalNameOfField.Equals("SenderName")))
                        {
                            int clientId = dokumenteDerGruppe.FirstOrDefault(d => d.ClientId > -1).ClientId;
                            Supplier supplier = IoC_Kernel.Kernel.Instance.Get<ISupplierService>().GetSupplier(groupValue, clientId, AddressType.Sender);

                            DocumentContainerWelvorioFileHelper.AddField(container_, "SenderName", supplier.Name);
                        }

                        DocumentFileExportHelper helper = new DocumentFileExportHelper(profile, container_);
                        // The output path comes from a country-aware setting with the caller's
                        // directoryName as fallback, and the directory is created when missing.
                        string outputDirectory = profile.GetCustomSettingValueForClientOrGlobal<string>(ProfileCustomSettingConstants.EXPORT_BATCH_DATA_PATH, directoryName, countryKey);
                        if (!Directory.Exists(outputDirectory))
                        {
                            Directory.CreateDirectory(outputDirectory);
                        }
                        string outputFilename = helper.GetDocumentFileName(outputDirectory);

                        // A fallback name is used when the helper's result is blank, lies outside
                        // outputDirectory or is the directory itself. The file is then named from
                        // batch and group: batch B17 and group 4711 give B17_4711.pdf in
                        // outputDirectory.
                        if (string.IsNullOrWhiteSpace(outputFilename) || !outputFilename.Contains(outputDirectory) || outputFilename.Equals(outputDirectory))
                        {
                            string filename = batchNumber + "_" + groupValue + ".pdf";
                            string fullOutputPath = Path.Combine(outputDirectory, filename);
                            outputFilename = fullOutputPath;
                        }

                        // A .pdf extension is appended when the name lacks it, so the merged
                        // file's name ends in .pdf.
                        if (!outputFilename.EndsWith(".pdf"))
                        {
                            outputFilename = outputFilename + ".pdf";
                        }

                        // The merge result only decides the documents' final status below; the
                        // data export runs whether or not the merge succeeded.
                        bool ok = new PdfTools().MergePdfFiles(files.ToArray(), outputFilename);

                        try
                        {
                            // The setting is split on commas: "xml,csv" runs the XML export and
                            // then the CSV export. Any value other than database or csv falls to
                            // the XML exporter. Here continue and break both just move on to the
                            // next format.
                            string exportFormat = profile.GetCustomSettingValueForClientOrGlobal<string>(ProfileCustomSettingConstants.EXPORT_BATCH_DATA_FORMAT, "xml", countryKey);
                            string[] exportFormats = exportFormat.Split(',');
                            foreach (string format in exportFormats)
                            {
                                switch (format.ToLower())
                                {
                                    case "database":
                                        new valreza.ImportExport.DocumentContainerExport.StandardExport.PostDistributionStandardDatabaseExportLatestVersion().Process(outputDirectory, profile, container_, out skipNormalExport);
                                        continue;
                                    case "csv":
                                        new valreza.ImportExport.DocumentContainerExport.StandardExport.PostDistributionStandardCSVExportLatestVersion().Process(outputDirectory, profile, container_, out skipNormalExport);
                                        continue;
                                    default:
                                        new valreza.ImportExport.DocumentContainerExport.StandardExport.XML.PostDistributionXMLExportLatestVersion().Process(outputDirectory, profile, container_, out skipNormalExport);
                                        break;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // The error is logged and rethrown, so the outer catch marks the whole
                            // batch Error. This includes groups already set to Exported earlier in
                            // the loop, because they are the same Document objects.
                            _log.Error(ex.Message);
                            throw;
                        }

                        ILogService logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();

                        // The translated text serves as a format string filled with barcode,
                        // group, batch number and output file. The untranslated key and the same
                        // parameters go to the log service for each document.
                        if (ok)
                        {
                            string translationKey = TranslationKeys.Dokument_Stapel_exportiert;
                            string translatedText = IoC_Kernel.Kernel.Instance.Get<ITranslationService>().Translate(TranslationKeys.Dokument_Stapel_exportiert);
                            //Export done without errors
                            foreach (Document doc in dokumenteDerGruppe)
                            {
                                string[] _params = new string[] { doc.Barcode, groupValue, batchNumber, outputFilename };
                                _log.InfoFormat(translatedText, _params);
                                doc.Lock = (int)DocumentServiceConstants.UnlockState.NotLocked;
                                doc.Status = (int)DocumentStatus.Exported;
                                doc.LastChangeOn = DateTime.Now;
                                documentService.Update(doc);

                                logService.Insert(doc.Id, translationKey, doc.Barcode, "Success", EnvironmentTools.UserName, "Export", _params);
                            }
                        }
                        else
                        {
                            // A failed merge sets each of the group's documents to Error and
                            // unlocked, and records its log entry with
                            // ResolveAction.EX_Stapeldokument.
                            string translationKey = TranslationKeys.Dokument_Stapel_nicht_exportiert;
                            string translatedText = IoC_Kernel.Kernel.Instance.Get<ITranslationService>().Translate(TranslationKeys.Dokument_Stapel_nicht_exportiert);
                            //Error while exporting
                            foreach (Document doc in dokumenteDerGruppe)
                            {
                                string[] _params = new string[] { doc.Barcode, groupValue, batchNumber, outputFilename };
                                _log.ErrorFormat(translatedText, _params);
                                doc.Lock = (int)DocumentServiceConstants.UnlockState.NotLocked;
                                doc.Status = (int)DocumentStatus.Error;
                                doc.LastChangeOn = DateTime.Now;
                                documentService.Update(doc);

                                logService.Insert(doc.Id, translationKey, doc.Barcode, "Error", EnvironmentTools.UserName, "Export", _params, "", "EX", ResolveAction.EX_Stapeldokument);
                            }
                        }
                    }

                    // The triggering container is marked Exported and set for MoveToArchive once
                    // all groups have run, even if some merges failed; per-document results are in
                    // the records above. BatchDocuments hands the caller every id of the batch.
                    container.PropertyCollection.Add(DocumentPropertyConstants.DocumentStatus, new DocumentProperty(DocumentPropertyConstants.DocumentStatus, DocumentStatus.Exported));
                    container.PropertyCollection.Add(DocumentPropertyConstants.AfterExportAction, new DocumentProperty(DocumentPropertyConstants.AfterExportAction, AfterExportAction.MoveToArchive));
                    container.PropertyCollection.Add(DocumentPropertyConstants.BatchDocuments, new DocumentProperty(DocumentPropertyConstants.BatchDocuments, allDocumentIDs));

                    return;
                }

                // This is reached only when batch export is not active for this country or
                // globally.
                container.PropertyCollection.Add(DocumentPropertyConstants.DocumentStatus, new DocumentProperty(DocumentPropertyConstants.DocumentStatus, DocumentStatus.WaitForManual));
            }
            catch (Exception)
            {
                // Any failure inside the try marks the container and every loaded batch document
                // as Error and unlocked, then rethrows to the caller.
                container.PropertyCollection.Add(DocumentPropertyConstants.DocumentStatus, new DocumentProperty(DocumentPropertyConstants.DocumentStatus, DocumentStatus.Error));

                allDocumentsForImportBatch.ForEach(d => d.Lock = (int)DocumentServiceConstants.UnlockState.NotLocked);
                allDocumentsForImportBatch.ForEach(d => d.Status = (int)DocumentStatus.Error);
                allDocumentsForImportBatch.ForEach(d => d.LastChangeOn = DateTime.Now);
                allDocumentsForImportBatch.ForEach(d => documentService.Update(d));

                throw;
            }
        }

        /// <summary>
        /// Documents whose criterion value is blank or null go to documentsWithoutCriteria, and the
        /// rest go into one list per distinct value. Keys compare with the default case-sensitive
        /// string comparer, and each document keeps its input order within its group.
        /// </summary>
        private static Dictionary<string, List<Document>> GroupDocuments(List<Document> allDocumentsForImportBatch, string groupCriteria, out List<Document> documentsWithoutCriteria)
        {
            documentsWithoutCriteria = new List<Document>();
            Dictionary<string, List<Document>> groupedDocumentsByGroupCriteria = new Dictionary<string, List<Document>>();

            foreach (Document documentForImportBatch in allDocumentsForImportBatch)
            {
                string groupCriteriaValue = GetCriteriaValue(documentForImportBatch, groupCriteria);

                if (string.IsNullOrWhiteSpace(groupCriteriaValue))
                {
                    documentsWithoutCriteria.Add(documentForImportBatch);
                    continue;
                }

                if (groupedDocumentsByGroupCriteria.ContainsKey(groupCriteriaValue))
                {
                    groupedDocumentsByGroupCriteria[groupCriteriaValue].Add(documentForImportBatch);
                }
                else
                {
                    groupedDocumentsByGroupCriteria.Add(groupCriteriaValue, new List<Document>() { documentForImportBatch });
                }
            }

            return groupedDocumentsByGroupCriteria;
        }

        /// <summary>
        /// Returns the document's value for the criterion with all spaces removed, so sender
        /// numbers "10 01" and "1001" both give "1001" and fall into one group. A null value stays
        /// null, which GroupDocuments treats as missing.
        /// </summary>
        private static string GetCriteriaValue(Document documentForImportBatch, string groupCriteria)
        {
            string groupCriteriaValue = "";
            switch (groupCriteria)
            {
                case "SupplierRefId":
                    groupCriteriaValue = documentForImportBatch.SenderNumber;
                    break;

                case "Doctype":
                    // Doctype grouping uses the doctype's display name, looked up per document
                    // through the doctype service.
                    Doctype doctype = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>().GetDoctype(documentForImportBatch.Doctype);
                    groupCriteriaValue = doctype.DisplayName;

                    break;

                case "SubDoctype":
                    string subDoctype = documentForImportBatch.DocCustomType;
                    groupCriteriaValue = subDoctype;

                    break;

                // An unknown criterion returns an empty string, so every document counts as
                // lacking a criterion.
                default:
                    break;
            }
            if (_log.IsDebugEnabled && string.IsNullOrWhiteSpace(groupCriteriaValue))
            {
                _log.Debug("Gruppierungskriterium '" + groupCriteria + "' nicht vorhanden");
            }
            return groupCriteriaValue?.Replace(" ", ""); ;
        }

        /// <summary>
        /// The logger is static so the static grouping helpers can log as well as Process.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(DocumentBatchExport));
    }
}
