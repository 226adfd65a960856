/*
 * Runs one full recognition pass over the current document and returns it. Guard checks on client
 * recognition and, in direct mode, licensing come first. It then resets earlier results and
 * classifies the document. Fingerprint, training-rule, free-form and address recognition follow,
 * then normalization, merging, two validation rounds, staged lookups, factual-check ERP fills,
 * currency and value-list checks, booking and post-processing. Every step reads and writes the
 * shared _currentDocument and a RecognitionContainer wrapping it, so later steps build on earlier
 * results and the call order matters. Database work runs in one unit of work that is committed
 * only after statistics are written; failures other than StatisticServiceQueueAbortedException are
 * logged and mailed, and the document is still returned.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using valreza.AF.Common;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Data.UnitOfWork;
using valreza.BankAccount.Verification;
using valreza.CaptureIntelligence.Services;
using valreza.CaptureIntelligence.Services.OcrNormalizations;
using valreza.CaptureIntelligence.Services.OcrNormalizations.NormalizationProvider;
using valreza.CaptureIntelligence.Services.Validations;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Classification;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Anonymization;
using valreza.Learning.Core.IServices.Booking;
using valreza.Learning.Core.IServices.Classification;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Recognition;
using valreza.Learning.Core.IServices.Reports;
using valreza.Learning.Core.IServices.ValueLists;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Core.Services;
using valreza.Learning.Core.Services.Addresses;
using valreza.Learning.Core.Services.Booking;
using valreza.Learning.Core.Services.LineItems.Recognition;
using valreza.Learning.Core.Services.Licensing;
using valreza.Learning.Core.Services.ValueLists;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Fingerprints;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Recognition.Recognition;
using valreza.Recognition.Recognition.FreeFormService;
using valreza.Recognition.Recognition.FreeFormService.FindAmounts;
using valreza.Recognition.Recognition.LineItems;
using valreza.Translation.Service;
using valreza.Validation.Core.Input;
using valreza.Workflow.Core;
using Ninject;

namespace valreza.Recognition.LearningSolution
{
    public partial class RecognitionManager : ServiceBase, IRecognitionManager
    {
        /// <summary>
        /// The caller's supplier can be replaced along the way: it is set to null when non-import
        /// values are cleared, reassigned from address recognition, and possibly taken from the
        /// container after the sender/receiver equality check. archiveId is replaced by the
        /// test-set message id when that logic is on. customerSupplierNumberForRecognition is only
        /// handed to the containers as the statistic number.
        /// </summary>
        [Obsolete("Methode wird in der 5.0 nicht mehr verwendet")]
        public RecognitionDocument recognizeOld(string ocrFileName, Supplier supplier, string archiveId,
            string customerSupplierNumberForRecognition)
        {
            // On a machine that DebugTools reports as a developer PC, the call stops here before
            // any state is touched.
            if (DebugTools.IsDeveloperPC()) throw new NotSupportedException("Methode 'RecognitionManagerrecognize()' wird in der 5.0 nicht mehr verwendet");

            // The container is attached before anything reads it; the direct-recognition branch
            // casts it back to DocumentContainer.
            this._currentDocument.DocumentContainer = Document;
            // Throws when the client-recognition setting is off (default false) and the document
            // has no client id of at least 1; for example, ClientId 0 with the setting missing
            // throws. This and InitStatistic run before the try, so their exceptions reach the
            // caller without logging, mailing or the title reset.
            if (_currentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.EnableClientRecognition, false) == false
                && this._currentDocument.ClientId < 1) throw new OperationCanceledException("Client Recognition is not enabled!");


            InitStatistic();

            // Only direct recognition checks the license and may clear non-import values; other
            // modes skip straight to copying the input data.
            if (_mode == ManagerMode.DirectRecognition)
            {
                // The "as" cast yields null when the container is not a DocumentContainer. That
                // null is still passed to the license check, and the clearing block tests for it.
                var documentContainer = this._currentDocument.DocumentContainer as DocumentContainer;
                LicensingCounterHelper.CheckBeforeAction(documentContainer, false);

                WriteLog("Check License OK", "Debug");

                // When clearing is enabled, the incoming supplier and sender number are discarded,
                // so later steps must recognize them afresh. The header client is reset to
                // NonClientId only when client recognition is also enabled; otherwise the client
                // is kept.
                if (_currentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.Recognition_ClearNonImportValuesOnStart, false))
                {
                    supplier = null;
                    if (documentContainer != null)
                    {
                        documentContainer.SenderNumber = null;
                        if (_currentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.EnableClientRecognition, false))
                            documentContainer.Header.ClientId = Client.NonClientId;
                    }

                    ClearNonImportValues();
                }
            }

            // Input fields and line items are copied onto the document on every call, so
            // recognition steps can read them from the document.
            this._currentDocument.FieldsFromInput = FieldsFromInput;
            this._currentDocument.LineItemsFromInput = LineItemsFromInput;

            // The lookup of value rows by field internal name is emptied so that rows from an
            // earlier pass on the same document object do not carry over.
            _currentDocument.ValueRowsByInternalNameOfField.Clear();



            this.InitializeTranslation();



            // When the profile has no value, time logs default to on for developer or test PCs and
            // off elsewhere. This flag gates most "Timelog" debug lines; a few further down are
            // written unconditionally.
            bool writeTimelogs =
                    this._currentProfile.GetCustomSettingValue(ProfileCustomSettingConstants
                                .RECOGNITION_WRITE_TIME_LOGS,
                            DebugTools.IsDeveloperPC() || DebugTools.IsTestPC());

            try
            {

                // Built once from the profile and passed into many of the following steps as rcs;
                // it supplies the free-form, anonymization and related switches.
                var rcs = new RecognitionSettings(this._currentProfile);

                // Both date-normalization switches are static on SimpleDateNormalizationProvider.
                // Setting them here therefore affects every user of that provider in the process
                // until the next pass sets them again.
                SimpleDateNormalizationProvider.AllowSeparatorReplacement =
                    this._currentProfile.GetCustomSettingValue(
                        CaptureThis.Common.Profiles.ProfileCustomSettingConstants
                            .DateTimeFormat_AllowSeparatorReplacement, false);
                SimpleDateNormalizationProvider.UseLastDayOfMonth = this._currentProfile.GetCustomSettingValue(
                    CaptureThis.Common.Profiles.ProfileCustomSettingConstants
                        .DateTimeFormat_UseLastDayOfMonth, false);

                // Comparing with true means only an explicit true enables the test-set logic.
                bool enableTestSetLogic = this._currentProfile.CustomSettings.GetBooleanForKey("EnableTestSetLogic") == true;
                if (enableTestSetLogic)
                {
                    _testSetLogic.OnStartDocument(this._currentProfile, this._currentDocument);
                    // The archive id is taken from the "MessageId" result after OnStartDocument
                    // has run. That value then flows into the document's ArchiveId, the log lines,
                    // training rules and the statistic write.
                    archiveId = this._currentDocument.Results["MessageId"].Text;
                }

                // Resolved unconditionally, although it is only used when analysis data is
                // written.
                var fieldValueTimeSeriesDataService = IoC_Kernel.Kernel.Get<IFieldValueTimeSeriesDataService>();
                // Analysis data needs both the WRITEANALYSEDATA setting and direct mode. Each
                // snapshot is tagged with the mode name plus a phase, for example
                // "DirectRecognition/Freeform" or "DirectRecognition/BusinessRules".
                this._writeAnalyseData =
                    this._currentProfile.GetCustomSettingValue(
                            ProfileCustomSettingConstants.WRITEANALYSEDATA,
                            false)
                        && this.Mode == ManagerMode.DirectRecognition;

                this._currentDocument.Mode = _mode;
                this._currentDocument.ArchiveId = archiveId;

                // Old results and free-form results are cleared before any recognition so that
                // values from an earlier run cannot survive into this one.
                this.ClearOldResults(this._currentDocument, this._currentProfile);

                this.ClearFreeFormResults(this._currentDocument, rcs);

                // The barcode is shown in the console title for the duration of the pass; the
                // finally block resets it to an empty string.
                string barcode = this._currentDocument.GetBarcode();
                ConsoleTools.UpdateOrAppendTitle("Barcode", barcode);
                if (Environment.UserInteractive && DebugTools.IsDeveloperPC())
                {
                    Console.WriteLine("########## Starte Erkenunng ##########");
                }

                _log.InfoFormat("Erkennung wird gestartet: {0} ", archiveId);

                // A missing archive id is only warned about; recognition continues.
                if (string.IsNullOrWhiteSpace(archiveId)) _log.WarnFormat("ArchiveId ist gleich null!");
                else _log.DebugFormat("ArchiveId: {0}", archiveId);

                if (supplier != null) _log.DebugFormat("Supplier ist {0}", supplier.Id);

                // A supplied supplier is bound to the document's client before recognition uses
                // it.
                if (supplier != null)
                {
                    supplier.ClientId = this._currentDocument.ClientId;
                }

                // Missing OCR results, or zero pages, are logged as an error with the OCR_Empty
                // resolve action, but the pass is not stopped here.
                if (OcrResults == null || OcrResults.PageCount <= 0)
                {
                    WriteLog("No OCR-RESULTS found!", null, "Error", "OCR", ResolveAction.OCR_Empty);
                }
                else
                    _log.InfoFormatOrConsole("OCR Plugin: {0}", OcrResults.OcrPlugin);


                // OCR results without any words only produce a warning.
                if (OcrResults != null && !OcrResults.HasAnyWords) WriteLog($"OCR-RESULTS has no Words found!", "Warning");

                // Document must be locked for further steps!
                using (var uow = CreateUnitOfWork())
                {
                    // Preventing OCR pages normalization.
                    this.ClearOcrPagesToSkip(rcs, this._currentDocument);

                    // Caches are filled through the same unit of work that later steps use.
                    this.InitCaches(uow, this._currentProfile);

                    // sw runs from here until the pass completes. Each Timelog line prints its
                    // cumulative elapsed time, not the time of the single step: a "Merge at
                    // 4200ms" entry includes everything before it.
                    Stopwatch sw = new Stopwatch();
                    IPerformanceLogger performanceLogger = IoC_Kernel.Kernel.Get<IPerformanceLogger>();
                    sw.Start();

                    this.InitializeFullTextFields();

                    var profileService = base.ServiceFactory.Get<IProfileService>(uow);
                    // The relevant field ids are materialized once and reused by FormatResults and
                    // by the statistic table write.
                    var fieldIds = profileService.GetRelevantFieldIdsForProfile(this._currentProfile).ToList();
                    this._currentDocument.ProfileId = this._currentProfile.Id;

                    // The plugin type is recorded only when OCR results exist.
                    if (OcrResults != null) this._currentDocument.OcrPluginType = OcrResults.OcrPlugin.GetType();
                    this.ScriptProcessorEnableFreeForm(this._currentDocument, rcs);

                    this.InitRecognitionPages(this._currentDocument);

                    // Pending Windows Forms messages are processed so a UI host is not frozen
                    // during the long pass.
                    Application.DoEvents();

                    // fieldMapper is null when there is no _manager, and scriptpath falls back to
                    // an empty string when there is no script processor; both are copied into each
                    // container.
                    var fieldMapper = this._manager?.FreeformFieldMapper;
                    var scriptpath = this._scriptProcessor != null ? this._scriptProcessor.Scriptpath : "";

                    // This first container serves only classification and the optional Freeform
                    // snapshot.
                    RecognitionContainer rc = new RecognitionContainer(this._currentDocument)
                    {
                        Client = this._currentClient,
                        MultiPageResultReader = this.OcrResults,
                        Profile = this._currentProfile,
                        Supplier = supplier,
                        CustomerSupplierNumberForStatistic = customerSupplierNumberForRecognition,
                        FieldMapper = fieldMapper,
                        FreeformScriptPath = scriptpath,
                        DocumentFile = this._documentFile,
                        AddressType = this.AddressType,
                        Mode = this._mode
                    };

                    // The classification result is kept in a local so it can be carried into the
                    // container that the rest of the pass uses.
                    IClassificationResult classificationResult = this.Classify(rc, uow);


                    // The Freeform snapshot is written only when analysis data is on and free-form
                    // recognition is enabled.
                    if (this._writeAnalyseData && rcs.EnableFreeFormRecognition)
                    {
                        fieldValueTimeSeriesDataService.WriteFieldValueTimeSeriesData(rc, this.Mode.ToString() + "/Freeform", true);
                    }

                    if (writeTimelogs)
                        WriteLog($"------------ Timelog: {"ClassificationEnd"} at {sw.ElapsedMilliseconds}ms", "Debug");

                    // A fresh container with the same settings plus ClassificationResult replaces
                    // the first one. Only the document both containers wrap, and the
                    // classification result, carry over into it.
                    rc = new RecognitionContainer(this._currentDocument)
                    {
                        Client = this._currentClient,
                        MultiPageResultReader = this.OcrResults,
                        Profile = this._currentProfile,
                        Supplier = supplier,
                        CustomerSupplierNumberForStatistic = customerSupplierNumberForRecognition,
                        FieldMapper = fieldMapper,
                        FreeformScriptPath = scriptpath,
                        DocumentFile = this._documentFile,
                        AddressType = this.AddressType,
                        Mode = this._mode,
                        ClassificationResult = classificationResult
                    };

                    // Region recording starts empty here. At the end it is saved to a
                    // barcode-named file under the debugging path and cleared again.
                    RegionRecorder.Instance.Clear();

                    // Runs with the document and current client before the input type and the
                    // sender/receiver defaults are set.
                    this.UpdateCompanyOrganizationvalreZa3(this._currentDocument, this._currentClient);

                    // Order matters
                    this.SetDefaultDocumentInputType(rc);
                    // Which party is receiver or sender depends on the document input type that
                    // the previous line just defaulted.
                    SetReceiverOrSenderByCompanyAndDocumentInputType(rc);

                    // Fingerprint recognition is called with bForceOverwriteOfSender set to false.
                    this.RunDmsFingerprintRecognition(OcrResults, _dmsFpAnalyzer, _dmsFingerprintFingerprints, bForceOverwriteOfSender: false, rc);
                    if (writeTimelogs)
                        WriteLog($"------------ Timelog: {"DMS Recognition"} at {sw.ElapsedMilliseconds}ms", "Debug");

                    // Training rules run with the possibly test-set-replaced archive id.
                    this.ApplayTrainingrules(archiveId, rc, rcs, performanceLogger);

                    // Free-form information gathering uses the OCR file name and any predefined
                    // free-form script result.
                    this.InformationGatheringByFreeForm(this._currentProfile, _scriptProcessor, this.PredefinedFreeformScriptResult, _currentDocument, rc, ocrFileName, rcs);

                    var classificationService = base.ServiceFactory.Get<IClassificationService>(uow);
                    // The classification result from the classification step is written into the
                    // document only after training rules and free-form gathering have run.
                    classificationService.WriteResultToDocument(rc, rc.ClassificationResult);

                    if (writeTimelogs)
                        WriteLog($"------------ Timelog: {"FF end"} at {sw.ElapsedMilliseconds}ms", "Debug");

                    var addressesRecognitionService = base.ServiceFactory.Get<IAddressesRecognitionService>(uow);

                    // supplier now holds the result of address recognition. That result is used by
                    // formula recognition, CI normalization and the table statistics below.
                    supplier = this.RunAddressRecognition(ocrFileName, rcs, uow, rc, addressesRecognitionService, this._currentProfile, true);

                    if (this._writeAnalyseData)
                    {
                        // Two snapshots of the same container state are written under different
                        // phase tags.
                        fieldValueTimeSeriesDataService.WriteFieldValueTimeSeriesData(rc, this.Mode.ToString() + "/Phase4_Combination", true);
                        fieldValueTimeSeriesDataService.WriteFieldValueTimeSeriesData(rc, this.Mode.ToString() + "/ReceiverRecognition", true);
                    }

                    if (writeTimelogs)
                        WriteLog($"------------ Timelog: {"AddressRecognition"} at {sw.ElapsedMilliseconds}ms", "Debug");

                    // The developer check is repeated after each major phase so that a broken
                    // document can be traced to the phase that produced it.
                    RecognitionDocumentDevCheck.CheckRecognitionDocumentForDeveloperIssues(this._currentDocument);

                    if (this._writeAnalyseData)
                    {
                        fieldValueTimeSeriesDataService.WriteFieldValueTimeSeriesData(rc, this.Mode.ToString() + "/Training", true);
                    }

                    // Tidying the free-form results, then the amount-combination search of the direct
                    // recognition; failures in either are logged and skipped.
                    this.RunFreeFormCleanUpAndAmountRecognition(rcs, rc, this._currentProfile);

                    if (writeTimelogs)
                        WriteLog($"------------ Timelog: {"FF Doctype"} at {sw.ElapsedMilliseconds}ms", "Debug");

                    // Goods receiver, goods sender and invoice receiver are recognized after
                    // free-form cleanup and amount recognition, in this order.
                    addressesRecognitionService.RecognizeReceiverOfGoods(rc);
                    addressesRecognitionService.RecognizeSenderOfGoods(rc);
                    addressesRecognitionService.RecognizeReceiverOfInvoice(rc);

                    RecognitionDocumentDevCheck.CheckRecognitionDocumentForDeveloperIssues(this._currentDocument);

                    // Free-form table formats are checked only when free-form results exist, using
                    // the container's client id.
                    if (this._currentDocument.FreeFormResults != null)
                        this.CheckFFTableForValidFormats(this._currentDocument.FreeFormResults.DataTables, rc.ClientId);

                    this.CheckValueListValues(this._currentDocument);

                    // Extract Formular Recognition
                    Dictionary<int, RecognitionResult> autoLearningBuildingBlockResults = this.FormularRecognition(supplier);

                    if (writeTimelogs)
                        WriteLog($"------------ Timelog: {"Training Recognition"} at {sw.ElapsedMilliseconds}ms", "Debug");


                    // Post-recognition runs before the normalize-and-validate timing starts.
                    this.RunPostRecognition(rc, performanceLogger);

                    // sw_merge_norm covers normalization through tax-key validation and is logged
                    // as "Normalize and validate".
                    Stopwatch sw_merge_norm = new Stopwatch();
                    sw_merge_norm.Start();

                    // Free-form tables are collected only when free-form recognition is enabled.
                    if (rcs.EnableFreeFormRecognition)
                        this.CollectFFTables(_currentDocument.FreeFormResults, _currentDocument.ClientId);

                    // Formula results keyed by int are normalized together with the supplier found
                    // by address recognition.
                    this.ProcessCiNormalization(supplier, autoLearningBuildingBlockResults);

                    this.FormatResults(fieldIds);

                    if (writeTimelogs)
                        WriteLog($"------------ Timelog: {"Format Results"} at {sw.ElapsedMilliseconds}ms", "Debug");

                    // The validation state by OCR type is set here and set again after the
                    // factual-check fills.
                    var validationStateByOcrTypeLogic = new ValidationStateByOcrTypeLogic();
                    validationStateByOcrTypeLogic.SetValidationStateByOcrType(this._currentDocument);

                    // The first pass removes rows above the header and below the footer with
                    // false; the same filter runs again with true after final validation.
                    var lineItemDataRowFilter = new LineItemDataRowFilter();
                    lineItemDataRowFilter.RemoveDataRowsAboveHeaderAndBelowFooter(rc, false);

                    var mergeAndValidateTable = new MergeAndValidateTable();
                    // Row merging runs four times: with false here, then with true before and
                    // after final validation, and once more before post-processing.
                    mergeAndValidateTable.MergeRowsByLineItemTypes(rc, this._currentProfile, false);

                    RecognitionDocumentDevCheck.CheckRecognitionDocumentForDeveloperIssues(this._currentDocument);

                    // Results that do not belong to the recognized document type are removed
                    // before the credit/debit column is set and the pre-merge lookups run.
                    ClearResultsThatAreNotForThisDoctype(rc);
                    this.SetCreditDebitColumn(rc);


                    // Lookups run in five stages in this order: PreMerge, PreValidation,
                    // PostValidation, PrePostProcessing and PostAccounting.
                    this.RunLookups(ExecutionArea.RecognitionPreMerge, performanceLogger, rc);

                    this.SearchAndSetSenderAndReceiverDetails(rc, this._currentProfile);

                    // The same recognizer instance categorizes lines again after the ERP fills.
                    var lcr = new LineCategoryRecognizer();
                    lcr.RecognizeLineCategories(this._currentProfile, this._currentDocument);


                    // Direct recognition searches for tax rates twice: once with true before the
                    // first validation, and once with false after the merge.
                    if (rc.Mode == ManagerMode.DirectRecognition)
                    {
                        WriteLog("Search for taxrates on document", "Debug");
                        var trof = new TaxRateOcrItemFinder();
                        trof.FindTaxRateValues(this._currentDocument, this._currentProfile, true);

                        if (writeTimelogs)
                            WriteLog($"------------ Timelog: {"FindTaxRateValues"} at {sw.ElapsedMilliseconds}ms", "Debug");
                    }

                    // The first validation pass uses false and is logged as "SOURCES"; the second
                    // uses true and is logged as "FINAL".
                    this.ValidateResults(this._currentDocument, this._currentProfile, false);

                    RecognitionDocumentDevCheck.CheckRecognitionDocumentForDeveloperIssues(this._currentDocument);

                    if (writeTimelogs)
                        WriteLog($"------------ Timelog: {"Validate #1 (SOURCES)"} at {sw.ElapsedMilliseconds}ms", "Debug");

                    // Merged results are formed from the validated sources, and then the
                    // value-list check date is reset.
                    this.MergeResults(this._currentDocument, this._currentProfile);
                    this._valueListTargetFieldService.ResetCheckDate();

                    if (rc.Mode == ManagerMode.DirectRecognition)
                    {
                        if (rcs.EnableFreeFormRecognition)
                        {
                            // Gross-equals-net adjustment runs only in direct mode with free-form
                            // recognition enabled.
                            var grossEqualsNetRecognition = new GrossEqualsNetRecognition();
                            grossEqualsNetRecognition.RecognizeAndAdjustAmounts(rc, true);
                        }

                        var trof = new TaxRateOcrItemFinder();
                        trof.FindTaxRateValues(this._currentDocument, this._currentProfile, false);
                    }

                    this.RunLookups(ExecutionArea.RecognitionPreValidation, performanceLogger, rc);

                    RecognitionDocumentDevCheck.CheckRecognitionDocumentForDeveloperIssues(this._currentDocument);

                    if (writeTimelogs)
                        WriteLog($"------------ Timelog: {"Merge"} at {sw.ElapsedMilliseconds}ms", "Debug");

                    // Cells and field values are synchronized again after each stage that can
                    // change either side.
                    SyncCellsAndFieldValuesIfUnique(rc);

                    // Full-text search is skipped in OnlyFreeForm mode.
                    if (this.Mode != ManagerMode.OnlyFreeForm)
                    {
                        this.RunFullTextSearch(uow, rc);
                        if (writeTimelogs)
                            WriteLog($"------------ Timelog: {"FullTextSearch"} at {sw.ElapsedMilliseconds}ms", "Debug");
                    }
                    this.SetSenderNo2(this._currentDocument);

                    // Fill JobData
                    if (this._currentProfile.GetCustomSettingValue(
                            ProfileCustomSettingConstants.Task_FactualCheck, true))
                    {
                        // Task_FactualCheck defaults to true, so a profile without the setting
                        // fills job numbers from job references.
                        var jobDataService = base.ServiceFactory.Get<IJobDataService>();
                        jobDataService.FillJobNoByJobReference(this._currentDocument);
                    }

                    ServicePeriodParser servicePeriodParser = new ServicePeriodParser();
                    servicePeriodParser.ParseServicePeriod(this._currentDocument, this._currentProfile);

                    SyncCellsAndFieldValuesIfUnique(rc);

                    // Linked fields are processed before final validation and once more after the
                    // factual-check fills.
                    this.ProcessLinkedField(this._currentDocument, this._currentProfile);

                    // Rows are merged before and after the final validation so that rows changed
                    // by validation are merged as well.
                    mergeAndValidateTable.MergeRowsByLineItemTypes(rc, this._currentProfile, true);

                    this.ValidateResults(this._currentDocument, this._currentProfile, true);

                    mergeAndValidateTable.MergeRowsByLineItemTypes(rc, this._currentProfile, true);

                    // Zero-amount removal has its own try. If one table throws, the remaining
                    // tables are skipped and the error is logged, but the pass continues.
                    if (this._currentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.LINEITEMS_REMOVE_ROWS_WITH_ZERO_AMOUNT, false))
                    {
                        try
                        {
                            var removeRowsWithZeroAmount = new RemoveRowsWithZeroAmount();
                            foreach (var dt in this._currentDocument.DataTables)
                            {
                                removeRowsWithZeroAmount.Execute(dt);
                            }
                        }
                        catch (Exception e)
                        {
                            _log.Error(e);
                        }
                    }

                    RecognitionDocumentDevCheck.CheckRecognitionDocumentForDeveloperIssues(this._currentDocument);

                    if (writeTimelogs)
                        WriteLog($"------------ Timelog: {"Validate #2 (FINAL)"} at {sw.ElapsedMilliseconds}ms", "Debug");

                    // The second header/footer filter runs with true after final validation,
                    // followed by row validation by line-item type.
                    lineItemDataRowFilter.RemoveDataRowsAboveHeaderAndBelowFooter(rc, true);
                    mergeAndValidateTable.ValidateRowsByLineItemTypes(rc, this._currentProfile, true);

                    if (writeTimelogs)
                        WriteLog($"------------ Timelog: {"Start Lookups RecognitionPostValidation"} at {sw.ElapsedMilliseconds}ms", "Debug");

                    this.RunLookups(ExecutionArea.RecognitionPostValidation, performanceLogger, rc);

                    // Factual Check
                    if (this._currentProfile.GetCustomSettingValue(
                            ProfileCustomSettingConstants.Task_FactualCheck, true))
                    {
                        if (writeTimelogs)
                            WriteLog($"------------ Timelog: {"Start FactualCheckTextToFieldWriter"} at {sw.ElapsedMilliseconds}ms", "Debug");

                        // Factual-check text is written to fields before the ERP position fills.
                        var factualCheckTextToFieldWriter = new FactualCheckTextToFieldWriter();
                        factualCheckTextToFieldWriter.FillFields(rc);


                        // Each ERP fill runs when either its document-level or its position-level
                        // setting is on; both default to true. For example, deliveries off with
                        // the delivery-position setting missing still fills delivery positions.
                        if (this._currentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.FactualCheckDeliveriesEnabled, true) ||
                            this._currentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.FactualCheckDeliverypositionsEnabled, true))
                        {
                            if (writeTimelogs)
                                WriteLog($"------------ Timelog: {"Start FillPositionsByDeliveredDataFromERP"} at {sw.ElapsedMilliseconds}ms", "Debug");

                            var deliveryDataService = base.ServiceFactory.Get<IDeliveryDataService>();
                            deliveryDataService.FillPositionsByDeliveredDataFromERP(this._currentDocument);
                        }

                        if (this._currentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.FactualCheckOrdersEnabled, true) ||
                            this._currentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.FactualCheckOrderpositionsEnabled, true))
                        {
                            if (writeTimelogs)
                                WriteLog($"------------ Timelog: {"Start FillPositionsByOrderNoFromERP"} at {sw.ElapsedMilliseconds}ms", "Debug");

                            var orderDataService = base.ServiceFactory.Get<IOrderDataService>();
                            orderDataService.FillPositionsByOrderNoFromERP(this._currentDocument);
                        }

                        if (this._currentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.FactualCheckJobsEnabled, true) ||
                            this._currentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.FactualCheckJobpositionsEnabled, true))
                        {
                            if (writeTimelogs)
                                WriteLog($"------------ Timelog: {"Start FillPositionsByJobNoFromERP"} at {sw.ElapsedMilliseconds}ms", "Debug");


                            var jobDataService = base.ServiceFactory.Get<IJobDataService>();
                            jobDataService.FillPositionsByJobNoFromERP(this._currentDocument);
                        }

                        // Reference system table creation runs only within the factual check.
                        this.ProcessReferenceSystemTableCreation();
                    }
                    if (writeTimelogs)
                        WriteLog($"------------ Timelog: {"Start RecognizeLineCategories"} at {sw.ElapsedMilliseconds}ms", "Debug");
                    lcr.RecognizeLineCategories(this._currentProfile, this._currentDocument);

                    validationStateByOcrTypeLogic.SetValidationStateByOcrType(this._currentDocument);


                    if (writeTimelogs)
                        WriteLog($"------------ Timelog: {"Start ProcessLinkedField"} at {sw.ElapsedMilliseconds}ms", "Debug");

                    this.ProcessLinkedField(this._currentDocument, this._currentProfile);

                    if (writeTimelogs)
                        WriteLog($"------------ Timelog: {"Validate & Linked Fields"} at {sw.ElapsedMilliseconds}ms", "Debug");

                    // Currency recognition receives the shared stopwatch so it can write its own
                    // time logs.
                    this.RecognizeCurrency(rc, uow, writeTimelogs, sw);

                    var valueListRecognitionService = base.ServiceFactory.Get<IValueListRecognitionService>(uow);
                    valueListRecognitionService.RunSynonymCheck(this._currentDocument, this._currentProfile);
                    // When there is no current client, -1 is passed as the client id.
                    valueListRecognitionService.SetFieldValuesIfOnlyOneValueListEntryExists(this._currentDocument, this._currentProfile, this._currentClient?.Id ?? -1);

                    this.ValidateAddressesWithDocumentDirection(this._currentDocument);

                    var ttsV = new TaxKeyValidationService();
                    ttsV.Validate(rc);


                    sw_merge_norm.Stop();
                    performanceLogger.CreateEntry("Recognize", "recognize", "Normalize and validate",
                        sw_merge_norm.ElapsedMilliseconds, false);
                    WriteLog($"Finished normalize and validate in {HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(sw_merge_norm.Elapsed)}", "Debug");

                    // Anonymization runs when rcs enables it, with forceDeleteImages fixed to
                    // false.
                    if (rcs.UseAnonymization)
                    {
                        var anonymizationService = IoC_Kernel.Kernel.Get<IAnonymizationService>();
                        bool forceDeleteImages = false;
                        anonymizationService.RecognizeImages(rc, forceDeleteImages);
                    }

                    // Fields are set from value lists after anonymization and before table fields
                    // are created.
                    this._valueListTargetFieldService.SetFieldsByValueLists(rc);

                    this.UpdateOcrSource(this._currentDocument, this.OcrResults.OcrType);

                    this.CreateTableFields();

                    if (writeTimelogs)
                        WriteLog($"------------ Timelog: {"Tax Key Validation, Synonym Check, Anonymization"} at {sw.ElapsedMilliseconds}ms", "Debug");

                    this.SetWorkflowUsers();

                    SyncCellsAndFieldValuesIfUnique(rc);

                    this.RunLookups(ExecutionArea.RecognitionPrePostProcessing, performanceLogger, rc);

                    mergeAndValidateTable.MergeRowsByLineItemTypes(rc, this._currentProfile, true);
                    SyncCellsAndFieldValuesIfUnique(rc);

                    // Non-data rows are removed in every mode except OnlyFreeForm.
                    if (rc.Mode != ManagerMode.OnlyFreeForm)
                    {
                        lineItemDataRowFilter.RemoveNonDataRows(rc);
                    }
                    RecognitionDocumentDevCheck.CheckRecognitionDocumentForDeveloperIssues(this._currentDocument);

                    WriteLog($"------------ Timelog: {"Lookup Recognition"} at {sw.ElapsedMilliseconds}ms", "Debug");

                    var currencyRecognitionService =
                        IoC_Kernel.Kernel.Get<ICurrencyRecognitionService>();
                    // The default currency is checked after the pre-post-processing lookups and
                    // row merging.
                    currencyRecognitionService.CheckForDefaultCurrency(rc);

                    this.SolveTextPlaceholders(rc);

                    // Mapped fields are written here and again after post-processing, so that
                    // values changed by post-processing are mapped as well.
                    var mappedFieldsWriter = new MappedFieldsWriter();
                    mappedFieldsWriter.WriteMappedFields(this._currentDocument, this._fieldService, _currentProfile);


                    // For incoming documents with DenyEqualSenderAndReceiver on (default true), a
                    // positive equality check replaces the local supplier with the container's,
                    // and the table statistics use that supplier.
                    var documentType = this._currentDocument.GetFinalResultByInternalName("DocumentInputType");
                    if (DocumentInputTypeExtension.IsIncoming(documentType.Text) &&
                        rc.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.DenyEqualSenderAndReceiver, true))
                    {
                        if (this.CheckReceiverSenderAreEqualAndSetError(rc))
                        {
                            supplier = rc.Supplier;
                        }
                    }

                    // The factual-status hint is set before the booking-table selection and
                    // booking recognition.
                    this.SetHintForFactualStatus(this._currentDocument, profileService, _currentProfile);

                    // call booking table removal before table recognition is called
                    this.ProcessPreBookingTableSelection();

                    // Booking: The IBookingTable Service determinates wether a booking should be recognized or not by CustomSettings
                    // The recognition should be the last action before post processing, because all fields that want
                    // to be booked should be recognized correctly at this point. So do not put recognition steps
                    // which set fields after booking is recognized!
                    IBookingTableRecognitionService bookingService =
                        IoC_Kernel.Kernel.Get<IBookingTableRecognitionService>();
                    bookingService.Recognize(this._currentDocument, this._currentProfile);

                    // The PostAccounting lookups run after booking recognition.
                    this.RunLookups(ExecutionArea.RecognitionPostAccounting, performanceLogger, rc);


                    // Post-processing is timed separately and logged as "Postprocessing".
                    Stopwatch swpost = new Stopwatch();
                    swpost.Start();
                    this.PostProcessing();
                    swpost.Stop();
                    performanceLogger.CreateEntry("Recognize", "recognize", "Postprocessing", swpost.ElapsedMilliseconds, false);

                    mappedFieldsWriter.WriteMappedFields(this._currentDocument, this._fieldService, _currentProfile);

                    RecognitionDocumentDevCheck.CheckRecognitionDocumentForDeveloperIssues(this._currentDocument);

                    WriteLog($"------------ Timelog: {"Post Processing"} at {sw.ElapsedMilliseconds}ms", "Debug");

                    if (this._writeAnalyseData)
                    {
                        fieldValueTimeSeriesDataService.WriteFieldValueTimeSeriesData(rc, this.Mode.ToString() + "/BusinessRules", true);
                    }

                    // Statistics are written unless _ignoreStatisticWriting is set or
                    // DISABLE_DB_STATISTIC is on. Exceptions inside the inner try, of any type,
                    // are only logged, so they do not reach the outer catch blocks.
                    if (!this._ignoreStatisticWriting && !this._currentProfile
                            .GetCustomSettingValue(
                                ProfileCustomSettingConstants.DISABLE_DB_STATISTIC, false))
                    {
                        try
                        {
                            this.PrepareResultsForStatistic(this._currentDocument, this._currentProfile);

                            _log.InfoFormat("Write Statistic Data");
                            // ArchiveId is set again to the local archive id just before the
                            // statistic write.
                            this._currentDocument.ArchiveId = archiveId;
                            this.WriteResultsToStatisticTables(this._currentDocument, fieldIds);

                            // Recognition documents are saved only in direct mode when
                            // SaveRecognitionDocuments is explicitly true.
                            if (this._currentProfile.CustomSettings.GetBooleanForKey("SaveRecognitionDocuments") ==
                                true && _mode == ManagerMode.DirectRecognition)
                            {
                                var recognitionDocumentService =
                                    base.ServiceFactory.Get<IRecognitionDocumentService>(uow);
                                recognitionDocumentService.InsertOrUpdate(this._currentDocument,
                                    RecognitionSource.Global);
                            }
                            var statisticService = base.ServiceFactory.Get<IStatisticService>(uow);
                            statisticService.InsertStatisticQueueEntryFromRecognition(this._currentDocument);

                            var tableStatisticService = base.ServiceFactory.Get<ITableStatisticService>(uow);
                            tableStatisticService.CreateStatistic4Tables(supplier, this._currentDocument);
                        }
                        catch (Exception ex)
                        {
                            _log.Error(ex);
                            this.WriteLog(ex.ToString(), "Error");
                        }

                        // These proposals run outside the inner try, so a failure here falls
                        // through to the outer catch and skips the commit.
                        if (_mode == ManagerMode.DirectRecognition)
                        {
                            this.InsertSenderFreeFormProposal(uow, rc);
                            this.RunTrainedLineItemPropositionFromStatistic(this._currentDocument);
                        }
                        else if (_mode == ManagerMode.OnlyFreeForm)
                        {
                            this.RunTrainedLineItemPropositionFromStatistic(this._currentDocument);
                        }

                        // Recognized line items are saved in every mode, as long as statistics are
                        // written.
                        this.SafeRecognizedLineItems(this._currentDocument);
                    }

                    WriteLog($"------------ Timelog: {"Statistic Write"} at {sw.ElapsedMilliseconds}ms", "Debug");

                    this.SetSupplierId(rc);

                    if (enableTestSetLogic)
                    {
                        _log.InfoFormat("Run TestSetLogic");
                        _testSetLogic.OnFinishedDocument(this._currentProfile, this._currentDocument);
                    }

                    // The total duration is logged and reported along with the OCR page count.
                    sw.Stop();
                    performanceLogger.CreateEntry("Recognize", "recognize", "OnDocumentRecognitionCompleted", sw.ElapsedMilliseconds, false);
                    this.WritePerformanceLogForDocument(sw);

                    this.OnDocumentRecognitionCompleted(this.OcrResultsFilename, this.OcrResults.PageCount,
                        sw.ElapsedMilliseconds, this._currentDocument);


                    // The recorded regions are saved to a file named after the barcode, and the
                    // recorder is emptied.
                    var filename = Path.Combine(DebugTools.DebuggingPath,
                        "RecordedRegions_" + this._currentDocument.GetBarcode() + ".bin");
                    RegionRecorder.Instance.Save(filename);
                    RegionRecorder.Instance.Clear();

                    // An exception anywhere before this line leaves the using block without
                    // Commit.
                    uow.Commit();
                }

                // Delete all recognition work fields of current profile
                this.CleanupHelperFields(this._currentDocument, this._currentProfile);

                // Waits up to 15000 ms for the log service to become idle.
                var ls = IoC_Kernel.Kernel.Get<ILogService>();
                ls.WaitForIdle(false, 15000); // to release the hangfire
            }
            catch (StatisticServiceQueueAbortedException)
            {
                //just rethrow, hangfire shall restart job later...
                throw;
            }

            catch (Exception ex)
            {
                // Other failures are logged and mailed but not rethrown, so the caller receives
                // the document in whatever state it reached.
                this.WriteLog(ex.ToString(), "Error");
                this.SendMail(this._currentDocument, ex);
                _log?.Error(ex.Message, ex);
            }
            finally
            {
                // Runs on success and on every exception path inside the try, including the
                // rethrow.
                ConsoleTools.UpdateOrAppendTitle("Barcode", "");
            }

            // Every non-throwing path returns the same _currentDocument instance that the pass
            // worked on.
            return this._currentDocument;
        }
    }
}
