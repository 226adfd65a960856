/*
 * Runs the final stage of recognizing one document. It takes a RecognitionDocument that already
 * holds raw results and drives it through a fixed sequence of cleanup, normalization, validation,
 * row merging, lookups, factual checks, post-processing and statistics, then returns that same
 * document object. Methode4c is the orchestrator. The two private helpers prune line-item tables
 * and training-sourced results that the recognized doctype does not allow. Many steps act on
 * instance state of the partial class (CurrentProfile, OcrResults, _stopwatchTotalDocument, _mode,
 * the value-list and field services) as well as on the parameters, so the order of the calls
 * matters.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ninject;
using valreza.AF.Common;
using valreza.AF.Common.Enums;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;
using valreza.CaptureIntelligence.Services.Validations;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Enums;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.FormatProvider;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Anonymization;
using valreza.Learning.Core.IServices.Booking;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Recognition;
using valreza.Learning.Core.IServices.Reports;
using valreza.Learning.Core.IServices.ValueLists;
using valreza.Learning.Core.Services.Booking;
using valreza.Learning.Core.Services.LineItems.Recognition;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition.Results;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Recognition.Recognition.FreeFormService.FindAmounts;
using valreza.Recognition.Recognition.LineItems;
using valreza.Validation.Core.Input;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Document;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Core.ServiceBase;


namespace valreza.Recognition.LearningSolution
{
    public partial class RecognitionManager : ServiceBase, IRecognitionManager
    {
        /// <summary>
        /// Runs every final-stage step in order and returns recognitionDocument. The ref supplier
        /// is replaced by recognitionContainer.Supplier only when the sender/receiver equality
        /// check succeeds. A StatisticServiceQueueAbortedException is rethrown to the caller. Any
        /// other exception is logged, mailed and swallowed, so the document comes back in whatever
        /// state it had reached. On every exit path the console title entry "Barcode" is reset.
        /// </summary>
        public RecognitionDocument Methode4c(
            RecognitionDocument recognitionDocument,
            RecognitionContainer recognitionContainer,
            DocumentContainer documentContainer,
            ref Supplier supplier,
            IUnitOfWork uow,
            bool writeTimeLog,
            IPerformanceLogger performanceLogger,
            RecognitionSettings recognitionSettings,
            Profile profile,
            Client client,
            IList<DocumentContainerFile> documentContainerFiles
        )
        {
            try
            {
                // Doctype results are merged first. The table pruning that follows reads the
                // document's doctype id through GetDoctypeId.
                MergeDoctypeResults(recognitionContainer);
                RemoveNonMatchingTablesByDoctype(recognitionDocument);
                SetDocumentFormat(recognitionDocument, documentContainerFiles);
                var profileService = ServiceFactory.Get<IProfileService>(uow);
                // Despite its name this is a list. It is read again by FormatResults and, near the
                // end, by WriteResultsToStatisticTables.
                var fieldIdsInternalFieldNameDict = profileService.GetRelevantFieldIdsForProfile(profile).ToList();
                // Both format checks are guarded by FreeFormResults alone. This includes the
                // second one, which reads the XmlDefaultMappingData line-item tables, so without
                // free-form results neither set of tables is checked.
                if (recognitionDocument.FreeFormResults != null)
                {
                    CheckFFTableForValidFormats(recognitionDocument.FreeFormResults.DataTables , recognitionContainer.ClientId);
                    CheckFFTableForValidFormats(recognitionDocument.XmlDefaultMappingData.GetAllLineItemDataTables().ToList() , recognitionContainer.ClientId);
                }
                CheckValueListValues(recognitionDocument);
                // The input values built here from the supplier are consumed later by
                // ProcessCiNormalization.
                var inputValues = FormularRecognition(supplier);

                RunPostRecognition(recognitionContainer, performanceLogger);

                // This timer covers everything from free-form table collection through tax key
                // validation. It is stopped and logged as "Normalize and validate".
                var recognizeAndNormalizeTimer = new Stopwatch();
                recognizeAndNormalizeTimer.Start();
                // Free-form tables are collected only when free-form recognition is enabled in the
                // settings.
                if (recognitionSettings.EnableFreeFormRecognition)
                {
                    CollectFFTables(recognitionDocument.FreeFormResults, recognitionDocument.ClientId);
                }

                ProcessCiNormalization(supplier, inputValues);

                FormatResults(fieldIdsInternalFieldNameDict);

                var validationStateByOcrTypeLogic = new ValidationStateByOcrTypeLogic();
                validationStateByOcrTypeLogic.SetValidationStateByOcrType(recognitionDocument);

                var lineItemDataRowFilter = new LineItemDataRowFilter();
                // First header/footer filtering pass, with false. The same filter instance runs
                // again with true after the final validation, and later removes non-data rows.
                lineItemDataRowFilter.RemoveDataRowsAboveHeaderAndBelowFooter(recognitionContainer, false);

                // This one instance is reused throughout the method. Rows are merged here with
                // false, merged with true around the second validation pass and again before
                // post-processing, and validated by line-item type after the second header/footer
                // pass.
                var mergeAndValidateTable = new MergeAndValidateTable();
                mergeAndValidateTable.MergeRowsByLineItemTypes(recognitionContainer, profile, false);

                // The developer check is repeated after each major stage, so an inconsistency can
                // be tied to the stage that introduced it.
                RecognitionDocumentDevCheck.CheckRecognitionDocumentForDeveloperIssues(recognitionDocument);
                ClearResultsThatAreNotForThisDoctype(recognitionContainer);
                SetCreditDebitColumn(recognitionContainer);
                // Lookups run at five execution areas in this order: PreMerge here, then
                // PreValidation, PostValidation, PrePostProcessing and PostAccounting. Each sits
                // at a fixed point between the other steps.
                RunLookups(ExecutionArea.RecognitionPreMerge, performanceLogger, recognitionContainer);

                var lineCategoryRecognizer = new LineCategoryRecognizer();
                // Line categories are recognized here and again after the factual-check ERP fills,
                // so rows added by those fills are categorized too.
                lineCategoryRecognizer.RecognizeLineCategories(profile, recognitionDocument);

                // In training mode the document is searched for tax rates twice: here with true
                // before validation, and with false after merging.
                if (recognitionContainer.Mode == ManagerMode.Training)
                {
                    WriteLog("Search for taxrates on document", LogType.Debug.ToString());
                    var taxRateFinder = new TaxRateOcrItemFinder();
                    taxRateFinder.FindTaxRateValues(recognitionDocument, profile, true);
                }

                // First validation pass, with false. The second pass, with true, runs after the
                // linked fields are processed.
                ValidateResults(recognitionDocument, profile, false);
                RecognitionDocumentDevCheck.CheckRecognitionDocumentForDeveloperIssues(recognitionDocument);

                // merge results by field type
                MergeResults(recognitionDocument, profile);

                //search for sender or/and receiver
                SearchAndSetSenderAndReceiverDetails(recognitionContainer, profile);

                //delete never called dates, each document new
                _valueListTargetFieldService.ResetCheckDate();

                // In training mode the gross-equals-net adjustment runs only when free-form
                // recognition is also enabled. The second tax-rate search runs regardless of that
                // setting.
                if (recognitionContainer.Mode == ManagerMode.Training)
                {
                    if (recognitionSettings.EnableFreeFormRecognition)
                    {
                        var grossEqualsNetRecognition = new GrossEqualsNetRecognition();
                        grossEqualsNetRecognition.RecognizeAndAdjustAmounts(recognitionContainer, true);
                    }

                    var taxRateFinder = new TaxRateOcrItemFinder();
                    taxRateFinder.FindTaxRateValues(recognitionDocument, profile, false);
                }

                // Training-sourced date and number fields that the doctype does not allow are
                // pruned only after merging and the sender/receiver search.
                RemoveNonMatchingFieldsByDoctype(recognitionContainer.RecognitionDocument);
                RunLookups(ExecutionArea.RecognitionPreValidation, performanceLogger, recognitionContainer);

                RecognitionDocumentDevCheck.CheckRecognitionDocumentForDeveloperIssues(recognitionDocument);
                // Each timelog line reports the cumulative elapsed time of the per-document
                // stopwatch, not the duration of the single stage.
                if (writeTimeLog)
                {
                    WriteLog(string.Format("------------ Timelog: {0} at {1}ms", "Merge", _stopwatchTotalDocument.ElapsedMilliseconds), LogType.Debug.ToString());
                }

                // Cells and field values are synced again after later steps that change them:
                // after the service-period parsing, after the workflow users are set, and after
                // the pre-post-processing row merge.
                SyncCellsAndFieldValuesIfUnique(recognitionContainer);
                SetSenderNo2(recognitionDocument);
                // The setting is read from CurrentProfile with a default of true, so job numbers
                // are filled by job reference unless the setting is explicitly false.
                if (CurrentProfile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Task_FactualCheck, true))
                {
                    var jobReferenceService = ServiceFactory.Get<IJobDataService>();
                    jobReferenceService.FillJobNoByJobReference(recognitionDocument);
                }

                var servicePeriodParser = new ServicePeriodParser();
                servicePeriodParser.ParseServicePeriod(recognitionDocument, profile);

                SyncCellsAndFieldValuesIfUnique(recognitionContainer);
                ProcessLinkedField(recognitionDocument, profile);
                // Rows are merged once before and once after the second validation pass.
                mergeAndValidateTable.MergeRowsByLineItemTypes(recognitionContainer, profile, true);
                ValidateResults(recognitionDocument, profile, true);
                mergeAndValidateTable.MergeRowsByLineItemTypes(recognitionContainer, profile, true);

                // Removing rows with a zero amount is opt-in, with a default of false. The try
                // wraps the whole loop, so an exception on one table is logged and the remaining
                // tables are skipped.
                if(profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.LINEITEMS_REMOVE_ROWS_WITH_ZERO_AMOUNT, false)) {
                    try {
                        var remover = new RemoveRowsWithZeroAmount();
                        foreach (var dataTable in recognitionDocument.DataTables)                
                            remover.Execute(dataTable);

                    }catch(Exception experValidation) {
                        _log.Error( experValidation);
                    }
                }

                RecognitionDocumentDevCheck.CheckRecognitionDocumentForDeveloperIssues(recognitionDocument);

                if (writeTimeLog)
                {
                    WriteLog(string.Format("------------ Timelog: {0} at {1}ms", "Validate #2 (FINAL)", _stopwatchTotalDocument.ElapsedMilliseconds), LogType.Debug.ToString());
                }

                // Second header/footer filtering pass, with true, followed by row validation by
                // line-item type.
                lineItemDataRowFilter.RemoveDataRowsAboveHeaderAndBelowFooter(recognitionContainer, true);
                mergeAndValidateTable.ValidateRowsByLineItemTypes(recognitionContainer, profile, true);
                if (writeTimeLog)
                {
                    WriteLog(string.Format("------------ Timelog: {0} at {1}ms", "Start Lookups RecognitionPostValidation", _stopwatchTotalDocument.ElapsedMilliseconds), LogType.Debug.ToString());
                }

                RunLookups(ExecutionArea.RecognitionPostValidation, performanceLogger, recognitionContainer);

                // Factual-check block, enabled by default. Each of the three ERP fills runs when
                // either of its two settings is true. Both default to true, so a fill is skipped
                // only when both settings are explicitly false. Reference system tables are
                // created whenever the block runs.
                if (CurrentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.Task_FactualCheck, true))
                {
                    if (writeTimeLog)
                    {
                        WriteLog(string.Format("------------ Timelog: {0} at {1}ms", "Start FactualCheckTextToFieldWriter", _stopwatchTotalDocument.ElapsedMilliseconds), LogType.Debug.ToString());
                    }

                    new FactualCheckTextToFieldWriter().FillFields(recognitionContainer);

                    if (CurrentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.FactualCheckDeliveriesEnabled, true) || CurrentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.FactualCheckDeliverypositionsEnabled, true))
                    {
                        if (writeTimeLog)
                        {
                            WriteLog(string.Format("------------ Timelog: {0} at {1}ms", "Start FillPositionsByDeliveredDataFromERP", _stopwatchTotalDocument.ElapsedMilliseconds), LogType.Debug.ToString());
                        }

                        var deliveryDataService = ServiceFactory.Get<IDeliveryDataService>();
                        deliveryDataService.FillPositionsByDeliveredDataFromERP(recognitionDocument);
                    }
                    if (CurrentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.FactualCheckOrdersEnabled, true) || CurrentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.FactualCheckOrderpositionsEnabled, true))
                    {
                        if (writeTimeLog)
                        {
                            WriteLog(string.Format("------------ Timelog: {0} at {1}ms", "Start FillPositionsByOrderNoFromERP", _stopwatchTotalDocument.ElapsedMilliseconds), LogType.Debug.ToString());
                        }

                        var orderDataService = ServiceFactory.Get<IOrderDataService>();
                        orderDataService.FillPositionsByOrderNoFromERP(recognitionDocument);
                    }
                    if (CurrentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.FactualCheckJobsEnabled, true) || CurrentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.FactualCheckJobpositionsEnabled, true))
                    {
                        if (writeTimeLog)
                        {
                            WriteLog(string.Format("------------ Timelog: {0} at {1}ms", "Start FillPositionsByJobNoFromERP", _stopwatchTotalDocument.ElapsedMilliseconds), LogType.Debug.ToString());
                        }

                        var jobDataService = ServiceFactory.Get<IJobDataService>();
                        jobDataService.FillPositionsByJobNoFromERP(recognitionDocument);
                    }

                    ProcessReferenceSystemTableCreation();
                }

                if (writeTimeLog)
                {
                    WriteLog(string.Format("------------ Timelog: {0} at {1}ms", "Start RecognizeLineCategories", _stopwatchTotalDocument.ElapsedMilliseconds), LogType.Debug.ToString());
                }

                lineCategoryRecognizer.RecognizeLineCategories(profile, recognitionDocument);
                // The validation state by OCR type is reapplied after the ERP fills and the
                // line-category pass, then linked fields are processed a second time.
                validationStateByOcrTypeLogic.SetValidationStateByOcrType(recognitionDocument);
                if (writeTimeLog)
                {
                    WriteLog(string.Format("------------ Timelog: {0} at {1}ms", "Start ProcessLinkedField", _stopwatchTotalDocument.ElapsedMilliseconds), LogType.Debug.ToString());
                }

                ProcessLinkedField(recognitionDocument, profile);
                if (writeTimeLog)
                {
                    WriteLog(string.Format("------------ Timelog: {0} at {1}ms", "Validate & Linked Fields", _stopwatchTotalDocument.ElapsedMilliseconds), LogType.Debug.ToString());
                }

                // The total document stopwatch is passed in so currency recognition can write its
                // own cumulative timelog entries.
                RecognizeCurrency(recognitionContainer, uow, writeTimeLog, _stopwatchTotalDocument);

                var valueListRecognitionService = ServiceFactory.Get<IValueListRecognitionService>(uow);
                valueListRecognitionService.RunSynonymCheck(recognitionDocument, profile);

                // When no client is given, -1 is passed as the client id.
                valueListRecognitionService.SetFieldValuesIfOnlyOneValueListEntryExists(recognitionDocument, profile, client != null ? client.Id : -1);

                // Adjust, Anonymization and Reporting
                ValidateAddressesWithDocumentDirection(recognitionDocument);

                var taxKeyValidationService = new TaxKeyValidationService();
                taxKeyValidationService.Validate(recognitionContainer);

                // Stops the normalize-and-validate timer and records its duration both in the
                // performance log and, as a readable duration, in the debug log.
                recognizeAndNormalizeTimer.Stop();
                performanceLogger.CreateEntry("Recognize", "recognize", "Normalize and validate", recognizeAndNormalizeTimer.ElapsedMilliseconds);
                WriteLog(string.Format("Finished normalize and validate in {0}", HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(recognizeAndNormalizeTimer.Elapsed)), LogType.Debug.ToString());

                // Anonymization runs only when enabled in the settings, and always as a non-test
                // recognition.
                if (recognitionSettings.UseAnonymization)
                {
                    var anonymizationService = IoC_Kernel.Kernel.Instance.Get<IAnonymizationService>();
                    var isTestRecognition = false;
                    anonymizationService.RecognizeImages(recognitionContainer, isTestRecognition);
                }

                // Fields are filled from value lists after anonymization and before the OCR source
                // is updated and the table fields are created.
                _valueListTargetFieldService.SetFieldsByValueLists(recognitionContainer);

                UpdateOcrSource(recognitionDocument, OcrResults.OcrType);

                CreateTableFields();

                if (writeTimeLog)
                {
                    WriteLog(string.Format("------------ Timelog: {0} at {1}ms", "Tax Key Validation, Synonym Check, Anonymization", _stopwatchTotalDocument.ElapsedMilliseconds), LogType.Debug.ToString());
                }

                SetWorkflowUsers();

                SyncCellsAndFieldValuesIfUnique(recognitionContainer);

                // Text placeholders are resolved twice: here before the pre-post-processing
                // lookups, and again after the default currency check, which may set values that
                // placeholders refer to.
                SolveTextPlaceholders(recognitionContainer);

                RunLookups(ExecutionArea.RecognitionPrePostProcessing, performanceLogger, recognitionContainer);

                mergeAndValidateTable.MergeRowsByLineItemTypes(recognitionContainer, profile, true);

                SyncCellsAndFieldValuesIfUnique(recognitionContainer);
                // Non-data rows are removed in every mode except Manual.
                if (recognitionContainer.Mode != ManagerMode.Manual)
                {
                    lineItemDataRowFilter.RemoveNonDataRows(recognitionContainer);
                }

                RecognitionDocumentDevCheck.CheckRecognitionDocumentForDeveloperIssues(recognitionDocument);

                WriteLog(string.Format("------------ Timelog: {0} at {1}ms", "Lookup Recognition", _stopwatchTotalDocument.ElapsedMilliseconds), LogType.Debug.ToString());

                var currencyRecognition = IoC_Kernel.Kernel.Instance.Get<ICurrencyRecognitionService>();
                currencyRecognition.CheckForDefaultCurrency(recognitionContainer);

                SolveTextPlaceholders(recognitionContainer);

                // The mapped-fields writer runs once here and once more after PostProcessing, so
                // values changed there reach the mapped fields.
                var writer = new valreza.Recognition.LearningSolution.MappedFieldsWriter();
                writer.WriteMappedFields(recognitionDocument, _fieldService, profile);

                // The equality check runs only for incoming documents and only while
                // DenyEqualSenderAndReceiver is on, which is the default. When it returns true,
                // the caller's supplier is replaced with the container's supplier.
                var senderType = recognitionDocument.GetFinalResultByInternalName("DocumentInputType");
                if (senderType.Text.IsIncoming() && recognitionContainer.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.DenyEqualSenderAndReceiver, true))
                {
                    if (CheckReceiverSenderAreEqualAndSetError(recognitionContainer))
                    {
                        supplier = recognitionContainer.Supplier;
                    }
                }

                // The factual status hint is set after the mapped fields are written and before
                // booking table selection and recognition.
                SetHintForFactualStatus(recognitionDocument, profileService, profile);

                ProcessPreBookingTableSelection();

                var bookingTableRecognitionService = IoC_Kernel.Kernel.Instance.Get<IBookingTableRecognitionService>();
                bookingTableRecognitionService.Recognize(recognitionDocument, profile);

                RunLookups(ExecutionArea.RecognitionPostAccounting, performanceLogger, recognitionContainer);

                // This stopwatch times only PostProcessing. The result is recorded as the
                // "Postprocessing" entry.
                var sw = new Stopwatch();
                sw.Start();

                PostProcessing();

                sw.Stop();
                performanceLogger.CreateEntry("Recognize", "recognize", "Postprocessing", sw.ElapsedMilliseconds);
                writer.WriteMappedFields(recognitionDocument, _fieldService, profile);

                RecognitionDocumentDevCheck.CheckRecognitionDocumentForDeveloperIssues(recognitionDocument);
                WriteLog(string.Format("------------ Timelog: {0} at {1}ms", "Post Processing", _stopwatchTotalDocument.ElapsedMilliseconds), LogType.Debug.ToString());

                // Field value time series are written only when analysis data is enabled. The
                // series is tagged with the current mode plus "/BusinessRules".
                if (_writeAnalyseData)
                {
                    var fieldValueTimeSeriesDataService = IoC_Kernel.Kernel.Instance.Get<IFieldValueTimeSeriesDataService>();
                    fieldValueTimeSeriesDataService.WriteFieldValueTimeSeriesData(recognitionContainer, Mode + "/BusinessRules", true);
                }

                // Statistics are skipped when the instance flag or the profile setting disables
                // them. Any exception inside the statistic writes except a queue abort is logged,
                // and the line-item proposals after the try block still run.
                if (!_ignoreStatisticWriting && !profile.GetCustomSettingValue(ProfileCustomSettingConstants.DISABLE_DB_STATISTIC, false))
                {
                    try
                    {
                        PrepareResultsForStatistic(recognitionDocument, profile);

                        _log.InfoFormat("Write Statistic Data");
                        WriteResultsToStatisticTables(recognitionDocument, fieldIdsInternalFieldNameDict);

                        // Documents are saved only when SaveRecognitionDocuments is set to true
                        // and the document is in training mode.
                        if (profile.CustomSettings.GetBooleanForKey("SaveRecognitionDocuments") == true && recognitionDocument.Mode == ManagerMode.Training)
                        {
                            IRecognitionDocumentService recognitionDocumentService = ServiceFactory.Get<IRecognitionDocumentService>(uow);
                            recognitionDocumentService.InsertOrUpdate(recognitionDocument, RecognitionSource.RecognitionDocumentJson);
                        }

                        var statisticService = ServiceFactory.Get<IStatisticService>(uow);
                        statisticService.InsertStatisticQueueEntryFromRecognition(recognitionDocument);

                        var tableStatisticsService = ServiceFactory.Get<ITableStatisticService>(uow);
                        tableStatisticsService.CreateStatistic4Tables(supplier, recognitionDocument);
                    }
                    catch (Exception experize) when (!(experize is StatisticServiceQueueAbortedException))
                    {
                        _log.Error( experize);
                        WriteLog(experize.ToString(), LogType.Error.ToString());
                    }

                    // These steps sit inside the statistics guard, so they are skipped entirely
                    // when statistics are disabled. Training mode adds the sender free-form
                    // proposal, Manual mode runs only the line-item proposition, and other modes
                    // run neither. SafeRecognizedLineItems runs in every mode that reaches this
                    // point.
                    if (_mode == ManagerMode.Training)
                    {
                        InsertSenderFreeFormProposal(uow, recognitionContainer);
                        RunTrainedLineItemPropositionFromStatistic(recognitionDocument);
                    }
                    else if (_mode == ManagerMode.Manual)
                    {
                        RunTrainedLineItemPropositionFromStatistic(recognitionDocument);
                    }
                    SafeRecognizedLineItems(recognitionDocument);
                }
                WriteLog(string.Format("------------ Timelog: {0} at {1}ms", "Statistic Write", _stopwatchTotalDocument.ElapsedMilliseconds), LogType.Debug.ToString());

                // The supplier id is set after statistics and before the test-set logic,
                // regardless of whether statistics ran.
                SetSupplierId(recognitionContainer);

                // Test-set logic runs only when EnableTestSetLogic is set to true; a missing or
                // false value skips it.
                var enableTestsetRecognitionLogic = profile.CustomSettings.GetBooleanForKey("EnableTestSetLogic") == true;
                if (enableTestsetRecognitionLogic)
                {
                    _log.InfoFormat("Run TestSetLogic");
                    _testSetLogic.OnFinishedDocument(profile, recognitionDocument);
                }

                // The total stopwatch stops here. Its final value feeds the performance entry, the
                // per-document performance log and the completion event.
                _stopwatchTotalDocument.Stop();
                performanceLogger.CreateEntry("Recognize", "recognize", "OnDocumentRecognitionCompleted", _stopwatchTotalDocument.ElapsedMilliseconds);
                WritePerformanceLogForDocument(_stopwatchTotalDocument);

                // Raises the completion notification with the OCR file name, page count, total
                // milliseconds and the finished document.
                OnDocumentRecognitionCompleted(OcrResultsFilename, OcrResults.PageCount, _stopwatchTotalDocument.ElapsedMilliseconds, recognitionDocument);

                //save regions that were requested during recognition for advanced debugging as a binary file
                var sr = Path.Combine(DebugTools.DebuggingPath, "RecordedRegions_" + recognitionDocument.GetBarcode() + ".bin");
                // After saving, Clear empties the shared recorder so the next document's file
                // holds only its own regions.
                RegionRecorder.Instance.Save(sr);
                RegionRecorder.Instance.Clear();

                CleanupHelperFields(recognitionDocument, profile);

                var logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
                // Waits for the log service to become idle, bounded at 15000 ms.
                logService.WaitForIdle(false, 15000);
            }
            catch (StatisticServiceQueueAbortedException)
            {
                // The statistic queue abort is passed on unchanged. Because it also bypasses the
                // general handler below, it is neither mailed nor swallowed.
                throw;
            }
            catch (Exception exception)
            {
                // Any other failure is written to the log, mailed together with the document, and
                // logged again. The method then returns the partly processed document.
                WriteLog(exception.ToString(), LogType.Error.ToString());
                SendMail(recognitionDocument, exception);
                _log?.Error( exception.Message, exception);       
            }
            finally
            {
                // The title entry is cleared on success, on a swallowed exception and on a rethrow
                // alike.
                ConsoleTools.UpdateOrAppendTitle("Barcode", "");
            }

            return recognitionDocument;
        }

        /// <summary>
        /// Removes results coming from training for six date and number fields when the recognized
        /// doctype does not list their field id as active. With no doctype id above zero nothing is
        /// removed. Exceptions are logged and not rethrown, so the results may be left partly
        /// pruned.
        /// </summary>
        private void RemoveNonMatchingFieldsByDoctype(RecognitionDocument recognitionDocument)
        {
            try
            {
                int doctypeId = recognitionDocument.GetDoctypeId();
                if (doctypeId > 0)
                {
                    var doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
                    Doctype doctype = doctypeService.GetDoctype(doctypeId);
                    WriteLog($"Check Fields for Doctype: {doctype}", LogType.Debug.ToString());
                    var possibleFieldIds = doctype.ActiveFieldIds;

                    // Only results with these internal field names are ever pruned. Other fields
                    // stay even when the doctype does not list them as active.
                    string[] fields = new string[] {
                        "InvoiceNumber",
                        "InvoiceDate",
                        "DocumentNumber",
                        "DocumentDate",
                        "DeliveryNoteNumber",
                        "ServiceDate",
                    };

                    // ToArray takes a snapshot, so entries can be removed from Results inside the
                    // loop without changing the collection being enumerated. Example: a training
                    // InvoiceDate result whose FieldId is not among ActiveFieldIds is removed,
                    // while an InvoiceDate result from another source stays.
                    var listOfFFResults = recognitionDocument.Results.Where(x => x.Value.RecognitionSource.IsTraining()).ToArray();
                    foreach (var kvp in listOfFFResults)
                    {
                        if (fields.Contains(kvp.Value.InternalFieldName))
                        {
                            if (!possibleFieldIds.Contains(kvp.Value.FieldId))
                            {
                                WriteLog($"Remove Result: {kvp.Value} by Doctype: {doctype}", LogType.Debug.ToString());
                                recognitionDocument.Results.Remove(kvp.Key);
                            }
                        }
                    }

                    // For each page, field ids that the doctype does not allow are checked. Their
                    // training results with a listed internal name are removed from the
                    // document-level Results by the result's Key. The page's own result lists are
                    // left as they are.
                    foreach (var recognitionPage in recognitionDocument.Pages.Values)
                    {
                        foreach (var recognitionResultDic in recognitionPage.Results)
                        {
                            var fieldId = recognitionResultDic.Key;
                            if (!possibleFieldIds.Contains(fieldId))
                            {
                                var results = recognitionResultDic.Value.Where(x => x.RecognitionSource.IsTraining()).ToArray();

                                foreach (var result in results)
                                {
                                    if (fields.Contains(result.InternalFieldName))
                                    {
                                        recognitionDocument.Results.Remove(result.Key);
                                        WriteLog($"Remove PageResult: {result} by Doctype: {doctype}", LogType.Debug.ToString());
                                    }
                                }

                            }
                        }
                    };
                }
                else
                {
                    WriteLog("Doctype not recognied! use all Tables", LogType.Debug.ToString());
                }

            }
            catch (Exception ex)
            {
                WriteLog(ex.ToString(), LogType.Error.ToString());
            }
        }

        /// <summary>
        /// Drops line-item tables whose TableId is above zero and not among the doctype's active
        /// table ids. Tables with an id of zero or below are always kept. Example: active ids {3,
        /// 5} and final tables with ids 0, 3 and 7 leave tables 0 and 3. With no doctype id above
        /// zero nothing is removed. Exceptions are logged and not rethrown.
        /// </summary>
        private void RemoveNonMatchingTablesByDoctype(RecognitionDocument recognitionDocument)
        {
            try
            {
                int doctypeId = recognitionDocument.GetDoctypeId();
                if (doctypeId > 0)
                {
                    var doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
                    Doctype doctype = doctypeService.GetDoctype(doctypeId);
                    WriteLog($"Check PossibleTables for Doctype: {doctype}", LogType.Debug.ToString());

                    // A snapshot array lets tables be removed from DataTables while iterating.
                    LineItemDataTable[] finalDataTables = recognitionDocument.DataTables.ToArray();
                    foreach (var finalDataTable in finalDataTables)
                    {
                        if (finalDataTable.TableId > 0)
                        {
                            if (!doctype.ActiveTableIds.Contains(finalDataTable.TableId))
                            {
                                WriteLog($"Removed Table: {finalDataTable} by Doctype: {doctype}", LogType.Debug.ToString());
                                recognitionDocument.DataTables.Remove(finalDataTable);
                            }
                        }
                    }

                    // The possible tables are iterated directly because only their values are
                    // cleared. The dictionary keys stay, so a disallowed table id remains with an
                    // empty collection.
                    foreach (var possibleTableIdDataTable in recognitionDocument.PossibleDataTables)
                    {
                        var tableId = possibleTableIdDataTable.Key;
                        if (tableId > 0)
                        {
                            if (!doctype.ActiveTableIds.Contains(tableId))
                            {
                                WriteLog($"Removed PossibleTables: {tableId} by Doctype: {doctype}", LogType.Debug.ToString());
                                possibleTableIdDataTable.Value.Clear();
                            }
                        }
                    }
                }
                else
                {
                    WriteLog("Doctype not recognied! use all Tables", LogType.Debug.ToString());
                }

            }
            catch (Exception ex)
            {
                WriteLog(ex.ToString(), LogType.Error.ToString());
            }
        }
    }
}
