/*
 * Copies document field values from mapped source fields to target fields in a document workflow
 * and its recognition data. Initialize opens the workflow session and fills
 * _documentsToMigrateById with the selected documents, and both migration methods refuse to run
 * until it has succeeded. MigrateDocuments opens each selected document, copies the mapped fields,
 * removes source fields where configured, saves the document and then rewrites its recognition
 * documents. MigrateRecognitionResults rewrites the stored recognition rows for each mapping,
 * limited to the selected documents or to rows with no document. MigrateClientInDocumentsTable
 * runs two SQL updates on the Documents table and needs no initialization.
 */
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.SQL;
using valreza.FieldMigrator.Configuration;
using valreza.FieldMigrator.UI;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.Support;
using valreza.Recognition;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace valreza.FieldMigrator.Migrations
{
    /// <summary>
    /// Each mapping used here is one whose migrate-documents flag is set, taken from
    /// MigrationConfiguration.GetMappingsWithMigrateDocumentsFlag.
    /// </summary>
    public class DocumentsFieldMigrator : IDocumentsFieldMigrator
    {
        /// <summary>
        /// Lists the documents in Initialize, looks up one document when saving, and writes back
        /// that document's status after the save.
        /// </summary>
        private readonly IDocumentService _documentService;

        /// <summary>
        /// The value list service and the profile service are only passed through to
        /// FieldMigrator.GetValueRowForTargetField to convert value-list keys for the target field.
        /// </summary>
        private readonly IValueListService _valueListService;
        private readonly IRecognitionDocumentService _recognitionDocumentService;
        /// <summary>
        /// Reads the stored final results and field results for a source field, and updates or
        /// inserts them in UpdateRecognitionResults.
        /// </summary>
        private readonly IResultService _resultService;
        private readonly IProfileService _profileService;
        private static readonly ILog _log = LogManager.GetLogger(typeof(DocumentsFieldMigrator));

        /// <summary>
        /// The work list filled by Initialize, keyed by document id. MigrateDocuments walks it, and
        /// UpdateRecognitionResults uses it to decide whether a result's ArchiveId belongs to a
        /// selected document.
        /// </summary>
        private Dictionary<string, Document> _documentsToMigrateById = new Dictionary<string, Document>();
        /// <summary>
        /// Set only at the end of a successful Initialize, so that a failed selection leaves both
        /// migration methods refusing to run.
        /// </summary>
        private bool _isInitialized = false;

        public DocumentsFieldMigrator(IDocumentService documentService,
            IValueListService valueListService,
            IResultService resultService,
            IProfileService profileService,
            IRecognitionDocumentService recognitionDocumentService)
        {
            _documentService = documentService;
            _valueListService = valueListService;
            _resultService = resultService;
            _profileService = profileService;
            _recognitionDocumentService = recognitionDocumentService;
        }

        public void Initialize(MigrationConfiguration migrationConfiguration, string workflowHost, string workflowPort, bool useHttps)
        {
            // LoadDocumentContainer and SaveDocumentContainer both go through
            // WorkflowSession.Instance, so the session must be opened before any document is
            // migrated.
            WorkflowSession.Instance.InitializeWorkflow(workflowHost, workflowPort, useHttps);

            Stopwatch sw = new Stopwatch();
            sw.Start();

            // The full list is kept so that the final log line can compare the number of selected
            // documents against all documents.
            var allDocuments = _documentService.GetDocuments();
            var filteredDocuments = allDocuments.ToList();
            _log.InfoFormatOrConsole($"All Documents: {filteredDocuments.Count} (Loaded in {AF.Common.Tools.HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(sw.Elapsed)})");

            // Status is stored as an int, so the workflow enum is cast before it is compared.
            filteredDocuments = filteredDocuments.Where(d => d.Status != (int)Workflow.Core.DocumentStatus.Deleted).ToList();
            _log.InfoFormatOrConsole($"Not deleted Documents: {filteredDocuments.Count}");

            // With MigrateExportedDocuments false, exported documents are dropped as well. With it
            // true, every document that is not deleted is kept.
            if (!migrationConfiguration.MigrateExportedDocuments)
            {
                filteredDocuments = filteredDocuments.Where(d => d.Status != (int)Workflow.Core.DocumentStatus.Exported && d.Status != (int)Workflow.Core.DocumentStatus.Deleted).ToList();
                _log.InfoFormatOrConsole($"Only not exported: {filteredDocuments.Count}");
            }
            else
            {
                _log.InfoFormatOrConsole($"Use all Documents for migration");
            }

            // Documents are sorted newest change first before being keyed by Id. ToDictionary
            // throws ArgumentException on a duplicate Id, which ends Initialize before
            // _isInitialized is set.
            _documentsToMigrateById = filteredDocuments.OrderByDescending(x => x.LastChangeOn).ToDictionary(d => d.Id);

            sw.Stop();
            _log.InfoFormatOrConsole($"Selected {_documentsToMigrateById.Count} Documents out of {allDocuments.Count} (MigrateExportedDocuments={migrationConfiguration.MigrateExportedDocuments})");
            _log.InfoFormatOrConsole("Initialized in " + AF.Common.Tools.HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(sw.Elapsed));

            _isInitialized = true;
        }

        public void MigrateDocuments(MigrationConfiguration migrationConfiguration, IProgress<MigrationProgressLog> progress)
        {
            if (!_isInitialized)
                throw new InvalidOperationException($"The {nameof(DocumentsFieldMigrator)} is not initialized. Call {nameof(Initialize)} befor use.");

            // Materialized once, because the list is enumerated for every document. With no
            // flagged mappings the method returns at once and reports no progress at all.
            var mappingsWithMigrateDocumentsFlag = migrationConfiguration.GetMappingsWithMigrateDocumentsFlag().ToList();
            if (!mappingsWithMigrateDocumentsFlag.Any())
            {                
                return;
            }

            // One step per selected document, and the scope text is shown to the user as progress.
            MigrationProgressLog log = new MigrationProgressLog
            {
                TotalSteps = _documentsToMigrateById.Count,
                Scope = "Dokumente migrieren"
            };
            progress.Report(log);
            int counter = 0;

            Stopwatch sw = Stopwatch.StartNew();
            // Each document is handled inside its own try, so a failure is reported through
            // progress and the loop goes on with the next document.
            foreach (KeyValuePair<string, Document> kvp in _documentsToMigrateById)
            {
                var documentId = kvp.Key;
                // counter counts only documents that were migrated, because it is advanced solely
                // on the success path below.
                _log.InfoFormatOrConsole($"Migrate Document: {counter}/{_documentsToMigrateById.Count}");
                try
                {
                    Workflow.Core.DocumentContainer documentContainer;
                    try
                    {
                        // A DocumentException from loading is reported and the document is
                        // skipped. The CommunicationException raised for connection or timeout
                        // errors is not caught here and reaches the outer catch.
                        documentContainer = LoadDocumentContainer(documentId);
                    }
                    catch (Workflow.Core.Exceptions.DocumentException de)
                    {
                        log.SetProgress(counter + 1, $"Das Dokument \"{documentId}\" konnte nicht migriert werden. Meldungstext: {de.Message}");
                        progress.Report(log);
                        continue;
                    }

                    foreach (var mapping in mappingsWithMigrateDocumentsFlag)
                    {
                        // FieldCollection is keyed by field Name. When the source field sits at
                        // top level, it is migrated there, the container's company properties are
                        // updated, and the nested search for this mapping is skipped.
                        if (documentContainer.FieldCollection.ContainsKey(mapping.SourceField.Name))
                        {
                            var targetDocumentField = MigrateDocumentFields(documentContainer, documentContainer.FieldCollection.Values, mapping);
                            SetCompanyOrganizationvalreZaPropertiesForDocumentContainer(targetDocumentField, documentContainer);
                            continue;
                        }

                        // The loop runs over a copy because MigrateDocumentFields adds target
                        // fields to the container through AddOrReplaceDocumentField while the
                        // parent fields are being visited.
                        var fields = new Dictionary<string, Workflow.Core.DocumentField>(documentContainer.FieldCollection);
                        foreach (Workflow.Core.DocumentField parentDocumentField in fields.Values)
                        {
                            // The source field is searched among each parent's alternatives and
                            // multiple values. Any target found is added at container level, and
                            // the company properties are not updated for these nested matches.
                            MigrateDocumentFields(documentContainer, parentDocumentField.Alternatives, mapping);
                            MigrateDocumentFields(documentContainer, parentDocumentField.MultipleValues, mapping);
                        }
                    }

                    // Source fields are removed only after every mapping has run, so a source
                    // field used by several mappings is still present when each of those mappings
                    // reads it.
                    RemoveOldSourceFields(migrationConfiguration, documentContainer);

                    // The document is saved before its recognition documents are touched. If the
                    // save throws, the recognition data for this document stays unchanged and the
                    // document is reported as failed.
                    SaveDocumentContainer(documentContainer);
                    MigrateRecognitionDocument(mappingsWithMigrateDocumentsFlag, documentId);
                    PrintEstimatedRestSeconds(counter, sw);
                    // The only place where counter advances, so TotalSteps is reached only when
                    // every document succeeds.
                    log.SetProgress(++counter, $"Das Dokument \"{documentId}\" wurde migriert");
                    progress.Report(log);
                }
                catch (Exception ex)
                {
                    // Any other failure, including one from saving or from the recognition
                    // documents, is reported with the exception message, and the loop continues.
                    log.SetProgress(counter + 1, $"Das Dokument \"{documentId}\" konnte nicht migriert werden. Meldungstext: {ex.Message}");
                    progress.Report(log);
                }
            }

            sw.Stop();
        }

        /// <summary>
        /// Prints a remaining-time estimate to the console every tenth migrated document, and only
        /// in an interactive session.
        /// </summary>
        private void PrintEstimatedRestSeconds(int counter, Stopwatch sw)
        {
            try
            {
                // For example, at counter 20 of 100 documents after 40 seconds: 20 percent done, 2
                // seconds per document, 80 documents left, about 160 seconds remaining.
                if (counter > 0 && counter % 10 == 0)
                {
                    if (Environment.UserInteractive)
                    {
                        var progressInPercent = (double)counter / _documentsToMigrateById.Count * 100;
                        var restNumber = _documentsToMigrateById.Count - counter;
                        var secondsPerHandOverAction = sw.Elapsed.TotalSeconds / counter;
                        var restSeconds = secondsPerHandOverAction * restNumber;
                        var message = $"Migration: {progressInPercent:N}% {counter+1}/{_documentsToMigrateById.Count} Rest: {AF.Common.Tools.HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(restSeconds)}";
                        Console.WriteLine(message);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Rewrites the stored recognition documents of one archive document for the Standard,
        /// Recognized and Verified sources. A source with no stored document is skipped.
        /// </summary>
        private void MigrateRecognitionDocument(IEnumerable<Mapping> mappingsWithMigrateDocumentsFlag, string documentId)
        {
            IList<RecognitionSource> recognitionSources = new List<RecognitionSource>()
            {
                RecognitionSource.Standard,
                RecognitionSource.Recognized,
                RecognitionSource.Verified,
            };
            foreach (RecognitionSource recognitionSource in recognitionSources)
            {
                var recognitionDocument = _recognitionDocumentService.GetByArchiveId(documentId, recognitionSource);
                if (recognitionDocument != null)
                {
                    foreach (Mapping mapping in mappingsWithMigrateDocumentsFlag)
                    {
                        // ToArray takes a snapshot of the matching results before AddFinalResult
                        // can add to the same document's results.
                        var recognitionResults = recognitionDocument.Results.Values
                            .Where(recognitionResult => recognitionResult.FieldId == mapping.SourceField.Id).ToArray();
                        foreach (var recognitionResult in recognitionResults)
                        {
                            // When the mapping deletes the source field, the result is retargeted
                            // in place and newRecognitionResult stays null. Otherwise a retargeted
                            // clone comes back and is added next to the original.
                            CreateOrUpdateRecognitionResult(mapping, recognitionResult, out var newRecognitionResult);
                            if (newRecognitionResult != null)
                            {
                                recognitionDocument.AddFinalResult(newRecognitionResult);
                            }
                        }
                    }

                    // Written back once per source, after every mapping has been applied to that
                    // recognition document.
                    _recognitionDocumentService.Update(recognitionDocument, recognitionSource);
                }
            }
        }

        /// <summary>
        /// Progress here counts mappings. UpdateRecognitionResults reports its own per-row progress
        /// for each mapping.
        /// </summary>
        public void MigrateRecognitionResults(MigrationConfiguration migrationConfiguration, IProgress<MigrationProgressLog> progress)
        {
            if (!_isInitialized)
                throw new InvalidOperationException($"The {nameof(DocumentsFieldMigrator)} is not initialized. Call {nameof(Initialize)} befor use.");

            var mappingsWithMigrateDocumentsFlag = migrationConfiguration.GetMappingsWithMigrateDocumentsFlag().ToList();
            if (!mappingsWithMigrateDocumentsFlag.Any())
            {
                return;
            }

            MigrationProgressLog log = new MigrationProgressLog
            {
                TotalSteps = mappingsWithMigrateDocumentsFlag.Count,
                Scope = "Erkennungsergebnisse migrieren"
            };
            progress.Report(log);
            int counter = 0;
            foreach (var mapping in mappingsWithMigrateDocumentsFlag)
            {
                UpdateRecognitionResults(mapping, progress);
                log.SetProgress(++counter, $"Die Erkennungsergebnisse für das Quellfeld \"{mapping.SourceFieldName}\" wurden migriert");
                progress.Report(log);
            }
        }

        /// <summary>
        /// Both updates change every matching row of the Documents table, not only the selected
        /// documents. Any error is logged and not rethrown.
        /// </summary>
        public void MigrateClientInDocumentsTable(MigrationConfiguration migrationConfiguration, IProgress<MigrationProgressLog> progress)
        {

            try
            {
                MigrationProgressLog log = new MigrationProgressLog
                {
                    TotalSteps = 1,
                    Scope = $"Documents Tabelle: Firmen/Mandanten ([ClientId]/[CompanyOrganizationvalreZa3Text]/[CompanyOrganizationvalreZa3]) migrieren"
                };
                progress.Report(log);

                // Fills an empty or null CompanyOrganizationvalreZa3 with the ExternalNumber of
                // the row's client. In SQL, a subquery that finds no client yields NULL.
                SqlCommandExecuter.Execute(@"
 Update [dbo].[Documents] Set [CompanyOrganizationvalreZa3] = (Select ExternalNumber From Clients Where Id = ClientId) 
  where  [CompanyOrganizationvalreZa3] = '' or [CompanyOrganizationvalreZa3] is null
");

                // Runs after the first update so that the Text column receives the value just
                // filled in. It too changes only rows where the column is empty or null.
                SqlCommandExecuter.Execute(@"
 Update [dbo].[Documents] Set [CompanyOrganizationvalreZa3Text] = [CompanyOrganizationvalreZa3]
   where [CompanyOrganizationvalreZa3Text] = '' or [CompanyOrganizationvalreZa3Text] is null
");
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Migrates one mapping in two passes, first over the final results and then over the field
        /// results of the source field. Each pass reports its own progress log.
        /// </summary>
        private void UpdateRecognitionResults(Mapping mapping, IProgress<MigrationProgressLog> progress)
        {
            var field = mapping.SourceField;
            var recognitionResults = _resultService.GetRecognitionResults(field.Id);
            MigrationProgressLog tableLog = new MigrationProgressLog
            {
                TotalSteps = recognitionResults.Count,
                Scope = $"{recognitionResults.Count} {field.InternalName} Erkennungsergebnisse (RecognitionResults) migrieren"
            };
            progress.Report(tableLog);
            int counter = 0;
            foreach (var recognitionResult in recognitionResults)
            {
                // A row is migrated when it has no ArchiveId or belongs to a selected document,
                // and when its FieldId still equals the source field id.
                if ((string.IsNullOrEmpty(recognitionResult.ArchiveId) || _documentsToMigrateById.ContainsKey(recognitionResult.ArchiveId)) && field.Id == recognitionResult.FieldId)
                {
                    CreateOrUpdateRecognitionResult(mapping, recognitionResult, out var newRecognitionResult);

                    // A null clone means the row was retargeted in place and is updated by its id.
                    // Otherwise the clone, whose Id was reset to 0, is inserted as a new row and
                    // the source row is left as it is.
                    if (newRecognitionResult == null)
                    {
                        _resultService.UpdateFinalResultById(recognitionResult);
                    }
                    else
                    {
                        _resultService.InsertFinalResult(newRecognitionResult);
                    }
                }

                // Progress is reported every ten rows and on the last row. With 25 rows it is
                // reported at 10, 20 and 25, and an empty list reports nothing past the initial
                // log.
                if (++counter % 10 == 0 || counter == recognitionResults.Count)
                {
                    tableLog.SetProgress(counter, string.Empty);
                    progress.Report(tableLog);
                }
            }

            var recognitionFieldResults = _resultService.GetRecognitionFieldResults(field.Id);
            tableLog = new MigrationProgressLog
            {
                TotalSteps = recognitionFieldResults.Count,
                Scope = $"{recognitionFieldResults.Count} {field.InternalName} Erkennungsergebnisse (RecognitionFieldResults) migrieren"
            };
            progress.Report(tableLog);
            counter = 0;
            foreach (var recognitionFieldResult in recognitionFieldResults)
            {
                // Same selection rule as the first pass, applied to the field results.
                if ((string.IsNullOrEmpty(recognitionFieldResult.ArchiveId) || _documentsToMigrateById.ContainsKey(recognitionFieldResult.ArchiveId)) && field.Id == recognitionFieldResult.FieldId)
                {
                    CreateOrUpdateRecognitionResult(mapping, recognitionFieldResult, out var newRecognitionResult);

                    if (newRecognitionResult == null)
                    {
                        _resultService.UpdateFieldResultById(recognitionFieldResult);
                    }
                    else
                    {
                        _resultService.InsertRecognitionFieldResult(newRecognitionResult);
                    }
                }

                if (++counter % 10 == 0 || counter == recognitionFieldResults.Count)
                {
                    tableLog.SetProgress(counter, string.Empty);
                    progress.Report(tableLog);
                }
            }
        }

        /// <summary>
        /// Points a recognition result at the target field. When DeleteSourceField is set, the
        /// given object itself is changed and the out value is null. Otherwise a clone is changed
        /// and returned, and the original stays on the source field.
        /// </summary>
        private void CreateOrUpdateRecognitionResult(Mapping mapping, RecognitionResult recognitionResult, out RecognitionResult newRecognitionResult)
        {
            newRecognitionResult = null;
            RecognitionResult recognitionResultForTargetField = recognitionResult; //For update recognition result is the same

            if (!mapping.DeleteSourceField)
            {
                newRecognitionResult = (RecognitionResult)recognitionResult.Clone();
                recognitionResultForTargetField = newRecognitionResult;

                // Id 0 marks the clone as a new row, which the caller inserts instead of updating.
                recognitionResultForTargetField.Id = 0;
            }

            recognitionResultForTargetField.FieldId = mapping.TargetField.Id;
            recognitionResultForTargetField.FieldName = mapping.TargetField.Name;
            recognitionResultForTargetField.InternalFieldName = mapping.TargetField.InternalName;

            // Only value-list targets have their values converted. For other targets the text and
            // internal values are carried over unchanged.
            if (mapping.TargetField.IsValueList)
            {
                recognitionResultForTargetField.ValueType = typeof(IValueRow);

                // The lookup key is the plain Text and ClientId, unless InternalValue already
                // holds a value row, in which case that row's Key and ClientId are used.
                var internalValue = recognitionResult.Text;
                var internalValueClientId = recognitionResult.ClientId;
                if (recognitionResult.InternalValue is IValueRow ivr)
                {
                    internalValue = ivr.Key;
                    internalValueClientId = ivr.ClientId;
                }
                // An empty key leaves the value as it is. A key with no matching row in the target
                // list clears the value to an empty string.
                if (!string.IsNullOrEmpty(internalValue))
                {
                    IValueRow newValueRow = FieldMigrator.GetValueRowForTargetField(mapping, internalValue, internalValueClientId, _valueListService, _profileService);
                    if (newValueRow != null)
                    {
                        recognitionResultForTargetField.Set(newValueRow);
                    }
                    else
                    {
                        recognitionResultForTargetField.Set(string.Empty);
                    }
                }

                // The completion value is converted the same way, independently of the main value,
                // using CompletionText or the completion value row.
                internalValue = recognitionResult.CompletionText;
                internalValueClientId = recognitionResult.ClientId;
                if (recognitionResult.CompletionInternalValue is IValueRow ivr2)
                {
                    internalValue = ivr2.Key;
                    internalValueClientId = ivr2.ClientId;
                }
                if (!string.IsNullOrEmpty(internalValue))
                {
                    IValueRow newValueRow = FieldMigrator.GetValueRowForTargetField(mapping, internalValue, internalValueClientId, _valueListService, _profileService);
                    if (newValueRow != null)
                    {
                        recognitionResultForTargetField.CompletionText = newValueRow.DisplayValue;
                        recognitionResultForTargetField.CompletionInternalValue = newValueRow;
                    }
                    else
                    {
                        recognitionResultForTargetField.CompletionText = string.Empty;
                        recognitionResultForTargetField.CompletionInternalValue = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Copies a migrated value-list field into the matching CompanyOrganizationvalreZa2 to
        /// CompanyOrganizationvalreZa7 properties of the container, key and display text alike.
        /// Fields with other names change nothing.
        /// </summary>
        private static void SetCompanyOrganizationvalreZaPropertiesForDocumentContainer(Workflow.Core.DocumentField targetDocumentField, Workflow.Core.DocumentContainerBase documentContainer)
        {
            if (targetDocumentField != null)
            {
                if (targetDocumentField.InternalNameOfField == "CompanyOrganizationvalreZa2")
                {
                    // If InternalValue is not a value row, both the key and the text property are
                    // set to null.
                    documentContainer.CompanyOrganizationvalreZa2 = (targetDocumentField.InternalValue as IValueRow)?.Key;
                    documentContainer.CompanyOrganizationvalreZa2Text = (targetDocumentField.InternalValue as IValueRow)?.DisplayValue;
                }
                if (targetDocumentField.InternalNameOfField == "CompanyOrganizationvalreZa3")
                {
                    documentContainer.CompanyOrganizationvalreZa3 = (targetDocumentField.InternalValue as IValueRow)?.Key;
                    documentContainer.CompanyOrganizationvalreZa3Text = (targetDocumentField.InternalValue as IValueRow)?.DisplayValue;
                }
                if (targetDocumentField.InternalNameOfField == "CompanyOrganizationvalreZa4")
                {
                    documentContainer.CompanyOrganizationvalreZa4 = (targetDocumentField.InternalValue as IValueRow)?.Key;
                    documentContainer.CompanyOrganizationvalreZa4Text = (targetDocumentField.InternalValue as IValueRow)?.DisplayValue;
                }
                if (targetDocumentField.InternalNameOfField == "CompanyOrganizationvalreZa5")
                {
                    documentContainer.CompanyOrganizationvalreZa5 = (targetDocumentField.InternalValue as IValueRow)?.Key;
                    documentContainer.CompanyOrganizationvalreZa5Text = (targetDocumentField.InternalValue as IValueRow)?.DisplayValue;
                }
                if (targetDocumentField.InternalNameOfField == "CompanyOrganizationvalreZa6")
                {
                    documentContainer.CompanyOrganizationvalreZa6 = (targetDocumentField.InternalValue as IValueRow)?.Key;
                    documentContainer.CompanyOrganizationvalreZa6Text = (targetDocumentField.InternalValue as IValueRow)?.DisplayValue;
                }
                if (targetDocumentField.InternalNameOfField == "CompanyOrganizationvalreZa7")
                {
                    documentContainer.CompanyOrganizationvalreZa7 = (targetDocumentField.InternalValue as IValueRow)?.Key;
                    documentContainer.CompanyOrganizationvalreZa7Text = (targetDocumentField.InternalValue as IValueRow)?.DisplayValue;
                }
            }
        }

        /// <summary>
        /// Finds the first field in the given set whose InternalNameOfField equals
        /// mapping.SourceFieldName, and adds a copy retargeted to the mapping's target field to the
        /// container. Returns null when no such field exists.
        /// </summary>
        private Workflow.Core.DocumentField MigrateDocumentFields(Workflow.Core.DocumentContainer documentContainer, IEnumerable<Workflow.Core.DocumentField> fields, Mapping mapping)
        {
            var sourceDocumentField = fields.FirstOrDefault(df => df.InternalNameOfField == mapping.SourceFieldName);
            if (sourceDocumentField == null)
            {
                return null;
            }

            var targetDocumentField = CreateTargetDocumentField(sourceDocumentField, mapping.TargetField);
            documentContainer.AddOrReplaceDocumentField(targetDocumentField);

            // The value-list conversion is applied to the target after it has been added to the
            // container.
            if (mapping.TargetField.IsValueList)
            {
                SetValueRowForTargetField(mapping, sourceDocumentField, targetDocumentField);
            }

            return targetDocumentField;
        }

        /// <summary>
        /// Opens one document through the workflow manager, asking for its fields and line items.
        /// new Guid throws FormatException when documentId is not a GUID.
        /// </summary>
        private static Workflow.Core.DocumentContainer LoadDocumentContainer(string documentId)
        {
            var sessionHeader = new Workflow.Core.DocumentContainer
            {
                Header = new Workflow.Core.DocumentHeader
                {
                    DocumentId = new Guid(documentId),
                    ItemizedMemberList = Workflow.Core.RelevantDocumentData.Fields | Workflow.Core.RelevantDocumentData.LineItems,
                    CurrentAction = Workflow.Core.DocumentControlAction.OpenDocument
                }
            };

            var result = WorkflowSession.Instance.WorkflowDocumentManager.OpenDocument(sessionHeader, null);
            if (result.Success == false)
            {
                Console.WriteLine(result.Message);
                // A communication or timeout failure becomes a CommunicationException carrying the
                // workflow message. Every other failure becomes a DocumentException, which
                // MigrateDocuments treats as a skipped document.
                if ((result.Details.Equals("Communication error", StringComparison.OrdinalIgnoreCase))
                    || (result.Details.Equals("Timeout error", StringComparison.OrdinalIgnoreCase)))
                {
                    throw new System.ServiceModel.CommunicationException(
                        $@"Es konnte keine Verbindung zum CaptureThis! Supervisor hergestellt werden. Bitte stelle sicher, dass der CaptureThis!  Supervisor läuft und korrekt konfiguriert ist.
Die genaue Fehlermeldung lautet:
{result.Message}");
                }

                throw new Workflow.Core.Exceptions.DocumentException(result.Message);
            }

            var documentContainer = result.LinkedDocument;
            return documentContainer;
        }

        /// <summary>
        /// Saves the container under a workstation configuration named Migration, which uses the
        /// document's NextStep as the processing step.
        /// </summary>
        private void SaveDocumentContainer(Workflow.Core.DocumentContainer documentContainer)
        {
            var documentId = documentContainer.Header.DocumentId.ToString();
            // The document row is read before the save so that its status and next step can be
            // carried over.
            var document = _documentService.GetById(documentId);
            var workstationConfigData = new Workflow.Core.Domain.WorkstationConfigData
            {
                StationType = "I",
                Type = Workflow.Core.StationType2.Undefined,
                Name = "Migration",
                WorkflowId = "1",
                Id = "-1",
                ProcessingStep = document.NextStep
            };

            var result = WorkflowSession.Instance.WorkflowDocumentManager.SaveDocument(documentContainer, workstationConfigData);
            // The status read before the save is written back right after it, whether the save
            // succeeded or not, and only then is the save result checked.
            _documentService.SetStatus(documentId, (Workflow.Core.DocumentStatus)document.Status);

            if (!result.Success)
            {
                Console.WriteLine(result.Message);
                throw new Workflow.Core.Exceptions.DocumentException(result.Message);
            }
        }

        /// <summary>
        /// Converts the source field's value-list key into a row of the target field's value list,
        /// with the same key rules as recognition results. An empty key leaves the copied value
        /// unchanged, and an unknown key clears it to an empty string.
        /// </summary>
        private void SetValueRowForTargetField(Mapping mapping, Workflow.Core.DocumentField sourceDocumentField, Workflow.Core.DocumentField targetDocumentField)
        {
            var key = sourceDocumentField.Text;
            var clientId = sourceDocumentField.ClientId;
            if (sourceDocumentField.InternalValue is IValueRow ivr)
            {
                key = ivr.Key;
                clientId = ivr.ClientId;
            }
            if (!string.IsNullOrEmpty(key))
            {
                var newValueRow = FieldMigrator.GetValueRowForTargetField(mapping, key, clientId, _valueListService, _profileService);

                if (newValueRow != null)
                {
                    targetDocumentField.Set(newValueRow);
                }
                else
                {
                    targetDocumentField.Set(string.Empty);
                }
            }
        }

        /// <summary>
        /// Copies the source field and only replaces its field id, name and internal name, so
        /// values, alternatives and the other copied data carry over.
        /// </summary>
        private static Workflow.Core.DocumentField CreateTargetDocumentField(Workflow.Core.DocumentField sourceDocumentField, Field targetField)
        {
            var targetDocumentField = sourceDocumentField.Copy();
            targetDocumentField.FieldId = targetField.Id;
            targetDocumentField.FieldName = targetField.Name;
            targetDocumentField.InternalNameOfField = targetField.InternalName;
            return targetDocumentField;
        }

        /// <summary>
        /// Removes top-level source fields, keyed by SourceField.Name, for mappings with
        /// DeleteSourceField set. Fields found only among alternatives or multiple values are not
        /// removed here.
        /// </summary>
        private static void RemoveOldSourceFields(MigrationConfiguration migrationConfiguration, Workflow.Core.DocumentContainer documentContainer)
        {
            var mappingsWithMigrateDocumentsFlag = migrationConfiguration.GetMappingsWithMigrateDocumentsFlag().ToList();
            foreach (var mapping in mappingsWithMigrateDocumentsFlag)
            {
                if (mapping.DeleteSourceField)
                {
                    if (documentContainer.FieldCollection.ContainsKey(mapping.SourceField.Name))
                    {
                        documentContainer.FieldCollection.Remove(mapping.SourceField.Name);
                    }
                }
            }
        }
    }
}
