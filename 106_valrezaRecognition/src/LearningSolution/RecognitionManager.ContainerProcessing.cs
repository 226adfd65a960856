/*
 * Pipeline steps of the recognition manager that read and change a recognition container, the
 * manager's current profile, document and OCR results, and the process-wide tax rate list. Doctype
 * results come from barcode matching and a merge, with a free-form pass and a second merge when
 * the first merge reports no success; stray doctype entries are then pruned. Lookup rules run with
 * value lists applied before and after, and may switch the container's client and set supplier
 * references. Most steps catch and log their own exceptions, so a failing step leaves its partial
 * work and lets the caller go on; several also time their work for the debug log and the
 * performance logger.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;

using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.CaptureThis.Common.Training;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Converter;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Core.IServices.PersonalAccount;
using valreza.Learning.Core.IServices.Recognition;
using valreza.Learning.Core.IServices.ValueLists;
using valreza.Learning.Core.Services.Booking;
using valreza.Learning.Core.Services.Recognition;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.Lookup;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Recognition.Analyzer;
using valreza.Recognition.LearningSolution.PrototypeMergingAndValidation;
using valreza.Translation;
using valreza.Workflow.Core;

using Ninject;


namespace valreza.Recognition.LearningSolution
{
    public partial class RecognitionManager : valreza.Learning.Core.ServiceBase.ServiceBase, IRecognitionManager
    {
        /// <summary>
        /// Fills the shared FreeFormTaxRateContainerList singleton with the tax rates of the
        /// current profile and client, and reloads only when the cached client id differs from the
        /// current one. Rates are added in a fixed order: rates 1 to 3 first, then their
        /// alternatives, and rates without a value are skipped. Loading errors are logged and
        /// swallowed.
        /// </summary>
        private void PrepareTaxRateContainer()
        {
            try
            {
                // Without a current client the list is cached under Client.NonClientId, so running
                // with no client still counts as a distinct cache key.
                int clientId = (_currentClient != null) ? _currentClient.Id : Client.NonClientId;
                if (FreeFormTaxRateContainerList.Instance.ClientId != clientId)
                {
                    ITaxRateService taxRateService = IoC_Kernel.Kernel.Instance.Get<ITaxRateService>();
                    valreza.Learning.Domain.ValueObjects.TaxRateContainer container = taxRateService.GetTaxRateContainer(_currentProfile, clientId);
                    // The list is cleared before refilling, so rates from the previously cached
                    // client never mix with the new ones.
                    FreeFormTaxRateContainerList.Instance.Data.Clear();

                    // Every entry is tagged with the culture LCID of the running thread at load
                    // time, not with a culture taken from the profile.
                    int lCiD = CultureInfo.CurrentCulture.LCID;
                    if (container.TaxRate1.HasValue)
                    {
                        FreeFormTaxRateContainerList.Instance.Data.Add(new TaxRateContainer(lCiD, container.TaxRate1.Value));
                    }
                    if (container.TaxRate2.HasValue)
                    {
                        FreeFormTaxRateContainerList.Instance.Data.Add(new TaxRateContainer(lCiD, container.TaxRate2.Value));
                    }
                    if (container.TaxRate3.HasValue)
                    {
                        FreeFormTaxRateContainerList.Instance.Data.Add(new TaxRateContainer(lCiD, container.TaxRate3.Value));
                    }
                    if (container.TaxRate1Alternative.HasValue)
                    {
                        FreeFormTaxRateContainerList.Instance.Data.Add(new TaxRateContainer(lCiD, container.TaxRate1Alternative.Value));
                    }
                    if (container.TaxRate2Alternative.HasValue)
                    {
                        FreeFormTaxRateContainerList.Instance.Data.Add(new TaxRateContainer(lCiD, container.TaxRate2Alternative.Value));
                    }
                    if (container.TaxRate3Alternative.HasValue)
                    {
                        FreeFormTaxRateContainerList.Instance.Data.Add(new TaxRateContainer(lCiD, container.TaxRate3Alternative.Value));
                    }
                    // ClientId is written only after the list is filled, so an exception during
                    // loading leaves the old id in place and the next call with this client
                    // reloads.
                    FreeFormTaxRateContainerList.Instance.InitDate = DateTime.Now;
                    FreeFormTaxRateContainerList.Instance.ClientId = clientId;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }
        
        /// <summary>
        /// Runs the credit/debit column setter over the container's line item tables, unless the
        /// profile setting turns it off; the setting defaults to on when it is not configured.
        /// Errors from the setter are logged by message and are not rethrown.
        /// </summary>
        private void SetCreditDebitColumn(valreza.Learning.Domain.ValueObjects.Recognition.RecognitionContainer container)
        {
            bool doFillCreditDebitColumn = container.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.ACCOUNTING_FILL_CREDIT_DEBIT_COLUMN_IN_LINEITEMS, true);
            if (!doFillCreditDebitColumn)
            {
                return;
            }
            try
            {
                CreditDebitColumnTableSetter cdSetter = new CreditDebitColumnTableSetter();
                cdSetter.Run(container);
            }
            catch (Exception ex)
            {
                if (_log != null) _log.Error(ex.Message, ex);
            }
        }

        /// <summary>
        /// Sets the document type: barcode recognition runs first, then the validation merger
        /// combines the doctype results. When that merge reports no success, free-form doctype
        /// recognition adds its results and the merge runs once more. FixDoctypeResult then prunes
        /// stray doctype entries, and the unit of work is committed. Any exception skips the
        /// commit, and the error is only logged.
        /// </summary>
        private void MergeDoctypeResults(valreza.Learning.Domain.ValueObjects.Recognition.RecognitionContainer container)
        {
            try
            {

                using (var uow = CreateUnitOfWork())
                {
                   
                    Stopwatch dtswTotal = new Stopwatch();
                    dtswTotal.Start();

                    IDoctypeService doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();

                    var doctypes = doctypeService.GetDoctypesForProfile(container.Profile);

                    // Try recognize doctypes by barcodes
                    var doctypeByBarcodeRecognizer = ServiceFactory.Get<IRecognizeDoctypeByBarcode>(uow);
                    // The barcode step writes into the container itself, so the merge that follows
                    // sees any doctype it set.
                    bool found = doctypeByBarcodeRecognizer.SetDoctypeByBarcode(container, doctypes);

                    Stopwatch dtswMerge = new Stopwatch();
                    dtswMerge.Start();
             
                    var validationResultMerger = new ValidationResultMerger();
                    var success = validationResultMerger.MergeDoctypeResults(container.RecognitionDocument, container.Profile);
                    dtswMerge.Stop();
                    WriteLog(String.Format("Finished Merge Doctype Results in {0}", dtswMerge.Elapsed.ConvertToHumanReadableTimeDuration()), "Debug");

                    if (!success)
                    {
                        // Try to recognize doctype by FF, if not detected by keyword
                        var doctypeFreeFormDocumentRecognizer = ServiceFactory.Get<IRecognizeFreeFormForDoctype>(uow);
                        doctypeFreeFormDocumentRecognizer.RecognizeFreeFormDoctype(container);

                        dtswMerge.Reset();
                        dtswMerge.Start();
                        // The second merge's success value is not checked; whatever it leaves in
                        // the document stands.
                        validationResultMerger.MergeDoctypeResults(container.RecognitionDocument, container.Profile);
                        dtswMerge.Stop();
                        WriteLog(String.Format("Finished Merge Doctype FF-Results in {0}", dtswMerge.Elapsed.ConvertToHumanReadableTimeDuration()), "Debug");
                    }

                    // Pruning comes after both merges, so entries added by the free-form pass are
                    // cleaned up as well.
                    FixDoctypeResult(container);

                    dtswTotal.Stop();
                    var humanReadableDurationBundle = dtswTotal.Elapsed.ConvertToHumanReadableTimeDuration();

                    // The log line reports the final doctype result together with the total time,
                    // which covers barcode, merge, free-form and pruning.
                    valreza.CaptureThis.Common.Recognition.RecognitionResult doctypeResult = container.RecognitionDocument.GetDoctypeResult();
                    if (doctypeResult != null)
                    {
                        WriteLog(String.Format("Dokumenttyp Erkennung: {0} {1}", doctypeResult.Text, doctypeResult.RecognitionSource), new[] { humanReadableDurationBundle }, "Debug");
                    }
                    else
                    {
                        WriteLog(String.Format("Dokumenttyp Erkennung ohne Ergebnis"),  new[] {humanReadableDurationBundle}, "Debug");
                    }
                    uow.Commit();
                }
                
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Only for booking-product profiles, hands the current document to the registered default
        /// workflow user setter. When no binding is found, the web service client module is loaded
        /// into the kernel and the lookup is retried. When the binding is still missing, the step
        /// does nothing.
        /// </summary>
        private void SetWorkflowUsers()
        {
            if (_currentProfile.IsBookingProduct())
            {
                IDefaultWorkflowUserSetter workflowUserSetter = IoC_Kernel.Kernel.Instance.TryGet<IDefaultWorkflowUserSetter>();
                if (workflowUserSetter == null)
                {
                    // The module name is also added to ModulesToLoad, besides being loaded into
                    // the running kernel right away.
                    IoC_Kernel.Kernel.ModulesToLoad.Add("valreza.Jalretor.WebServiceClients.dll");
                    IoC_Kernel.Kernel.Instance.LoadModule("valreza.Jalretor.WebServiceClients.dll");

                    workflowUserSetter = IoC_Kernel.Kernel.Instance.TryGet<IDefaultWorkflowUserSetter>();
                }
                if (workflowUserSetter != null)
                {
                    workflowUserSetter.Set(_currentDocument);
                }
            }
        }

        /// <summary>
        /// Runs the business/lookup rules for one execution area, provided the profile's lookup
        /// feature setting is on (it defaults to on). Value-list target fields are applied both
        /// before and after the rules, because the rules can change fields and the client that
        /// value lists depend on. All exceptions go to both the error log and the document log, and
        /// the step then returns.
        /// </summary>
        private void RunLookups(string executionArea, IPerformanceLogger performanceLogger, valreza.Learning.Domain.ValueObjects.Recognition.RecognitionContainer container)
        {
            if (CurrentProfile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.EnableLookupFeature, true))
            {
                try
                {
                    _valueListTargetFieldService.SetFieldsByValueLists(container);

                    //RecognizeLookupRules
                    Stopwatch swLookup = new Stopwatch();
                    swLookup.Start();
                    WriteLog("Started-Lookups: " + executionArea, "Debug");
                    ILookupRecognitionService recognitionService = ServiceFactory.Get<ILookupRecognitionService>();
                    LookupRecognitionSettings lookupSettings = LookupRecognitionSettings.CreateDefault();
                    lookupSettings.ExecutionArea = executionArea;
                  
                    // The supplier id has to be on the document container before the rules run, so
                    // that rules can match on it.
                    SetSupplierId(container);
                    // The extended data of the manager's own document container is copied onto the
                    // recognition document's container, but only when both exist.
                    var documentContainer = this.Document as DocumentContainer;
                    if (documentContainer != null &&  container.RecognitionDocument.DocumentContainer != null )
                    {
                        ((DocumentContainer)container.RecognitionDocument.DocumentContainer).ExtendedData = documentContainer.ExtendedData;
                    }

                    // The formal check applies to incoming documents, or ones of unknown input
                    // type, and only when the profile's formal-check task setting is on.
                    if ((container.RecognitionDocument.DocumentInputType.IsIncoming() || container.RecognitionDocument.DocumentInputType == DocumentInputType.Unknown)
                        && CurrentProfile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Task_FormalCheck, true))
                    {
                        var lookupTableService = IoC_Kernel.Kernel.Instance.Get<ILookupTableService>();
                        var lookupRuleService = IoC_Kernel.Kernel.Instance.Get<ILookupRuleService>();
                        // Besides the pre/post processing area, a FactualCheck or FormalCheck
                        // business rule area must be active, and one of them must map an output to
                        // FormalCheckStatus. Otherwise the conversion round trip below is skipped.
                        if (executionArea == ExecutionArea.RecognitionPrePostProcessing && ( lookupTableService.IsBusinessRuleAreaActive("FactualCheck") || lookupTableService.IsBusinessRuleAreaActive("FormalCheck"))
                                && (lookupRuleService.AnyOutpuMappingsActive("FactualCheck", "FormalCheckStatus") || lookupRuleService.AnyOutpuMappingsActive("FormalCheck", "FormalCheckStatus")))
                        {
                            var toContainerConversionService = IoC_Kernel.Kernel.Instance.TryGet<IRecognitionDocumentToDocumentContainer>();
                            if (toContainerConversionService != null)
                            {

                                // The recognition document is converted to a temporary document
                                // container, checked, and then written back, so check results
                                // reach the recognition document. Without a registered converter
                                // the check is skipped.
                                DocumentContainer documentContainerTemp = toContainerConversionService.Translate(container.RecognitionDocument, CurrentProfile);
                                var checkService = new RuleCheckHelper();
                                checkService.RunFormalCheck(_currentProfile, documentContainerTemp);
                                toContainerConversionService.WriteBackToRecognitionDocument(documentContainerTemp, container.RecognitionDocument);
                            }
                        }
                    }

                    RecognizeLookupRulesResult result = recognitionService.RecognizeLookupRules(_currentDocument, OcrResults, lookupSettings);

                    swLookup.Stop();
                    performanceLogger.CreateEntry("Recognize", "recognize", "RecognizeLookupRules", swLookup.ElapsedMilliseconds);
                    // The readable duration gets commas replaced by dots, so for example "1,5"
                    // becomes "1.5" in the log argument.
                    var durationHumanReadableLookup = swLookup.Elapsed.ConvertToHumanReadableTimeDuration().Replace(',', '.');
                    WriteLog(string.Format("Finished-Lookups: {0} in {1}ms", executionArea, swLookup.ElapsedMilliseconds), "Debug");
                    WriteLog(TranslationKeys.Geschaeftsregeln_in_p0_verarbeitet,
                        new[] { durationHumanReadableLookup }, "Debug");

                    // Rules may assign a different client to the recognition document. A positive
                    // id that differs from the container's makes the container adopt that client.
                    // A zero or negative id leaves the container's client unchanged.
                    if (container.RecognitionDocument.ClientId != container.ClientId)
                    {
                        if (container.RecognitionDocument.ClientId > 0)
                        {
                            var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
                            var clientFromRuleCheck = clientService.Get(container.RecognitionDocument.ClientId);

                            // The null-conditional calls keep logging from failing when either
                            // client is missing; the service result is assigned to the container
                            // even when it is null.
                            WriteLog("Changed Company from : " + container.Client?.FullName + " to " + clientFromRuleCheck?.FullName, "Debug");
                            container.Client = clientFromRuleCheck;
                        }
                    }
                    _valueListTargetFieldService.SetFieldsByValueLists(container);

                    // Supplier references from personal accounts are set only in recognition
                    // areas, and only when a rule table named "Sender" was processed in this run.
                    if (ExecutionArea.IsRecognitionArea(lookupSettings.ExecutionArea) && result.ProcessedLookupRuleTableNames.Contains("Sender"))
                    {
                        var personalAccountService = IoC_Kernel.Kernel.Instance.Get<IPersonalAccountService>();
                        personalAccountService.SetSupplierRefIdByPersonalAccount(container);
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                    WriteLog(ex.ToString(), "Error");
                }
            }
        }
        

        /// <summary>
        /// Copies the container's supplier id onto the current document's DocumentContainer.
        /// Nothing is written when the document container, the container or its supplier is null.
        /// </summary>
        private void SetSupplierId(valreza.Learning.Domain.ValueObjects.Recognition.RecognitionContainer container)
        {
            try
            {
                var documentContainer = _currentDocument.DocumentContainer as DocumentContainer;
                if (documentContainer != null && container != null && container.Supplier != null)
                    documentContainer.SupplierId = container.Supplier.Id;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// For line item tables named "Invoice Line Items", validates each "PONumber" cell against
        /// the format of the "OrderNo" field for the given client. A cell that fails the format is
        /// cleared, and a cell that matches gets the parsed value as its InternalValue. A null or
        /// empty list does nothing.
        /// </summary>
        private void CheckFFTableForValidFormats(List<LineItemDataTable> dataTables, int clientId)
        {
            if (dataTables != null && dataTables.Any())
            {
                valreza.Learning.Core.IServices.IFieldFormatParser  fieldFormatParser = IoC_Kernel.Kernel.Instance.Get<valreza.Learning.Core.IServices.IFieldFormatParser>();
               
                // The try sits inside the loop, so an error in one table is logged and the other
                // tables are still checked.
                foreach (var t in dataTables)
                {
                    try
                    {

                        if (t.TableName == "Invoice Line Items")
                        {
                            foreach (var col in t.Columns)
                            {
                                if (col.ColumnName == "PONumber")
                                {
                                    // The field is looked up once per PONumber column. When no
                                    // OrderNo field exists, the column's cells are left untouched.
                                    Field field = _fieldService.GetFieldByInternalName("OrderNo");
                                    if (field != null)
                                    {
                                        foreach (var row in t.Rows)
                                        {
                                            var cell = row.GetCellByColumn(col);
                                            if (cell != null)
                                            {
                                                var verifyRes = fieldFormatParser.Parse(field, cell.Text, clientId);
                                                if (!verifyRes.Matched)
                                                {
                                                    cell.ClearData();
                                                }
                                                else
                                                    cell.InternalValue = verifyRes.ParsedValue;
                                            }
                                        }
                                    }
                                }
                            }

                        }

                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }
                }
            }
            
        }

        /// <summary>
        /// Logs the total recognition time and the time per page, and also prints the total to the
        /// console when running interactively.
        /// </summary>
        private void WritePerformanceLogForDocument(Stopwatch sw)
        {
            string durationHumanReadable = sw.Elapsed.ConvertToHumanReadableTimeDuration();
            string message = string.Format("Erkennung abgeschlossen in {0}", durationHumanReadable);
            WriteLog(message, new[] { sw.Elapsed.TotalSeconds.ToString() }, "Debug");

            if (Environment.UserInteractive)
            {
                Console.WriteLine(message);
            }

            // The total seconds are split across the pages, for example 12 s over 4 pages gives 3
            // s per page. With one page, or none, the total is logged as the per-page time, which
            // also avoids dividing by zero.
            if (_currentDocument.Pages.Count > 1)
            {
                double duration = sw.Elapsed.TotalSeconds / _currentDocument.Pages.Count;
                string durationPerSiteHumanReadable = duration.ConvertToHumanReadableTimeDuration();

                WriteLog(string.Format("Erkennungsdauer {0} pro Seite", durationPerSiteHumanReadable), new[] { duration.ToString() }, "Debug");
            }
            else
            {
                WriteLog(string.Format("Erkennungsdauer {0} pro Seite", durationHumanReadable), new[] { sw.Elapsed.TotalSeconds.ToString() }, "Debug");
            }
        }

        /// <summary>
        /// Times the post-recognition step and records it under the PostRecognition event name.
        /// Exceptions from PostRecognition are not caught here.
        /// </summary>
        private void RunPostRecognition(valreza.Learning.Domain.ValueObjects.Recognition.RecognitionContainer container, IPerformanceLogger performanceLogger)
        {
            Stopwatch swPostRecognition = new Stopwatch();
            swPostRecognition.Start();
            PostRecognition(container);
            swPostRecognition.Stop();
            performanceLogger.CreateEntry("Recognize", "recognize", CustomSettingEventNameConstants.PostRecognition, swPostRecognition.ElapsedMilliseconds);
            string durationHumanReadable = swPostRecognition.Elapsed.ConvertToHumanReadableTimeDuration();
            WriteLog(string.Format("Finished PostRecognition in {0}", durationHumanReadable), "Debug");
        }

        /// <summary>
        /// Runs supplier training rules over the current profile, document and OCR results, framed
        /// by the learning-started and learning-completed events. The completed event carries the
        /// elapsed milliseconds. IsLineItemResultUpdater runs on the document after the learning
        /// processor, before the timer stops. When learning recognition is disabled, a warning is
        /// logged and the thread waits five seconds before returning.
        /// </summary>
        private void RunRecognitionByTrainingRules(string archiveId, RecognitionSettings recognitionSettings, IPerformanceLogger performanceLogger)
        {
            if (recognitionSettings.EnableSupplierLearningRecognition)
            {
                OnLearningRecognitionStarted(OcrResultsFilename, OcrResults.PageCount);
                Stopwatch swRecognitionByTrainingRule = new Stopwatch();
                swRecognitionByTrainingRule.Start();
                _learningProcessor.Process(_currentProfile, _currentDocument, OcrResults, _mode, TrainControlMode.Normal, archiveId);

                var updater = new IsLineItemResultUpdater();
                updater.Update(_currentDocument);

                swRecognitionByTrainingRule.Stop();
                long duration = swRecognitionByTrainingRule.ElapsedMilliseconds;
                performanceLogger.CreateEntry("Recognize", "recognize", "OnLearningRecognitionCompleted", duration);
                WriteLog(TranslationKeys.Verarbeitung_Trainingsregeln_p0, new[] { duration.ToString() }, "Debug");
                OnLearningRecognitionCompleted(OcrResultsFilename, duration, OcrResults.PageCount);
            }
            else
            {
                _log.WarnFormat(TranslationKeys.Trainingsregeln_fuer_Erkennung_deaktiviert);
                WriteLog(TranslationKeys.Trainingsregeln_fuer_Erkennung_deaktiviert, "Warning");
                Thread.Sleep(TimeSpan.FromSeconds(5));
            }
        }

        /// <summary>
        /// Works like RunRecognitionByTrainingRules, but takes the profile and recognition document
        /// from its parameters; the mode and archive id are read from that document.
        /// </summary>
        private void RunRecognitionByTrainingRulesNew(RecognitionSettings recognitionSettings, IPerformanceLogger performanceLogger, valreza.Learning.Domain.Entities.Profiles.Profile profile, RecognitionDocument recognitionDocument)
        {
            if (recognitionSettings.EnableSupplierLearningRecognition)
            {
                OnLearningRecognitionStarted(OcrResultsFilename, OcrResults.PageCount);
                Stopwatch swRecognitionByTrainingRule = new Stopwatch();
                swRecognitionByTrainingRule.Start();
                _learningProcessor.Process(profile, recognitionDocument, OcrResults, recognitionDocument.Mode, TrainControlMode.Normal, recognitionDocument.ArchiveId);

                var updater = new IsLineItemResultUpdater();
                // The line item updater is applied to the manager's current document, not to the
                // recognitionDocument parameter.
                updater.Update(_currentDocument);

                swRecognitionByTrainingRule.Stop();
                long duration = swRecognitionByTrainingRule.ElapsedMilliseconds;
                performanceLogger.CreateEntry("Recognize", "recognize", "OnLearningRecognitionCompleted", duration);
                WriteLog(TranslationKeys.Verarbeitung_Trainingsregeln_p0, new[] { duration.ToString() }, "Debug");
                OnLearningRecognitionCompleted(OcrResultsFilename, duration, OcrResults.PageCount);
            }
            else
            {
                _log.WarnFormat(TranslationKeys.Trainingsregeln_fuer_Erkennung_deaktiviert);
                WriteLog(TranslationKeys.Trainingsregeln_fuer_Erkennung_deaktiviert, "Warning");
                Thread.Sleep(TimeSpan.FromSeconds(5));
            }
        }

        /// <summary>
        /// Removes results that carry a doctype id but are not the canonical doctype entry, so only
        /// the result stored under the key "Dokumenttyp" with field name "Dokumenttyp" survives.
        /// For example, a doctype result under key "Dokumenttyp_FF" is removed, and so is one under
        /// key "Dokumenttyp" whose field name is something else. Results with DoctypeId 0 or below
        /// are kept.
        /// </summary>
        private void FixDoctypeResult(valreza.Learning.Domain.ValueObjects.Recognition.RecognitionContainer container)
        {
            try
            {
                // Keys are collected first and removed after the loop, because removing entries
                // while enumerating Results would invalidate the enumeration.
                List<string> removeKeys = new List<string>();
                foreach (KeyValuePair<string, valreza.CaptureThis.Common.Recognition.RecognitionResult> result in container.RecognitionDocument.Results)
                {
                    var currentResult = result.Value;
                    if (currentResult.DoctypeId > 0)
                    {
                        if (currentResult.FieldName != "Dokumenttyp")
                        {
                            removeKeys.Add(result.Key);
                        }
                        else if (result.Key != "Dokumenttyp")
                        {
                            removeKeys.Add(result.Key);
                        }
                    }
                }
                foreach (string key in removeKeys)
                {
                    container.RecognitionDocument.Results.Remove(key);
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Stores the document's free-form sender proposals for its archive id, restricted to the
        /// pages allowed for sender recognition. A null proposal list is stored as an empty one.
        /// The write goes through the caller's unit of work and is not committed here.
        /// </summary>
        private void InsertSenderFreeFormProposal(IUnitOfWork uow, valreza.Learning.Domain.ValueObjects.Recognition.RecognitionContainer recognitionContainer)
        {
            try
            {
                var proposal = new SenderFreeformProposal();
                proposal.ArchiveId = _currentDocument.ArchiveId;
                proposal.OcrItems = _currentDocument.FreeformProposalsForSupplier ?? new List<OcrItem>();
               
                var allowedPages = GetAllowedPagesForProposals(recognitionContainer);
                
                // Filtering happens after the null fallback, so the filter always has a list to
                // work on.
                proposal.OcrItems = proposal.OcrItems.Where(x => allowedPages.Contains(x.Page)).ToList();
                
                IResultService service = ServiceFactory.Get<IResultService>(uow);
                service.InsertOrUpdate(proposal);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Returns the 1-based numbers of the non-empty OCR pages up to the sender fingerprint page
        /// limit, which falls back to the sender recognition page limit (default 0) for the
        /// container's client, or globally. With a limit of 0 or less, all non-empty pages are
        /// allowed. Example: limit 2 with pages [text, empty, text] gives [1]: page 2 is skipped as
        /// empty, and page 3 ends the loop.
        /// </summary>
        private List<int> GetAllowedPagesForProposals(valreza.Learning.Domain.ValueObjects.Recognition.RecognitionContainer recognitionContainer)
        {
            var allowedPages = new List<int>();

            // Without a client, an empty external number is passed, and the settings lookup is
            // left to resolve the value for that case.
            string clientExternalNumber = (recognitionContainer.Client != null) ? recognitionContainer.Client.ExternalNumber : "";
            var pageLimit = _currentProfile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.Recognition_SenderRecognitionPageNo, 0, clientExternalNumber);
            var pageFingerprintLimit = _currentProfile.GetCustomSettingValueForClientOrGlobal(ProfileCustomSettingConstants.Recognition_MaxSenderFingerprintRecognitionPageNo, pageLimit, clientExternalNumber);
            // Page numbers are counted over all OCR pages, empty ones included, as OcrItem.Page
            // numbers them; the proposal filter compares OcrItem.Page against these numbers.
            int pageIdx = 0;
            foreach (var page in OcrResults)
            {
                pageIdx++;
                if (page == null || page.Words == null || page.IsEmpty)
                    continue;
                if (pageFingerprintLimit > 0)
                {
                    // The loop ends at the first page past the limit, because later pages only
                    // have higher numbers.
                    if (pageIdx > pageFingerprintLimit)
                    {
                        break;
                    }
                }
                allowedPages.Add(pageIdx);
            }

            return allowedPages;
        }

        /// <summary>
        /// Runs full text recognition for the container's PDF through the caller's unit of work and
        /// logs how long it took. Errors are logged and swallowed.
        /// </summary>
        private void RunFullTextSearch(IUnitOfWork uow, valreza.Learning.Domain.ValueObjects.Recognition.RecognitionContainer container)
        {
            try
            {
                Stopwatch swFTS = new Stopwatch();
                swFTS.Start();
                WriteLog("Start FullTextSearch", "Debug");

                 var fullTextRecognitionService = ServiceFactory.Get<IFullTextRecognitionService>(uow);
                fullTextRecognitionService.RecognizeForPdfFile(container);

                swFTS.Stop();
                WriteLog(String.Format("Finished FullTextSearch in {0}", swFTS.Elapsed.ConvertToHumanReadableTimeDuration()), "Debug");
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Attempts to recognize the class of the document.
        /// Uses the predefined document for classification when set, otherwise runs the classification service.
        /// The classification result is set in the recognition container.
        /// </summary>
        ///  <exception cref="ArgumentNullException">
        /// <paramref name="container"/> is <see langword="null"/>.
        /// </exception>
        [Obsolete(@"Kann das Weg?")]
        private valreza.CaptureThis.Common.Classification.IClassificationResult Classify(valreza.Learning.Domain.ValueObjects.Recognition.RecognitionContainer container, IUnitOfWork uow)
        {
            if (container == null) throw new ArgumentNullException("container");

            // With a predefined document, its doctype list and per-page classifier results are
            // copied onto pages with matching keys, and the classification service is not called.
            if (PredefinedDocumentForClassification != null)
            {
                container.RecognitionDocument.AllClassificationDoctypes = PredefinedDocumentForClassification.AllClassificationDoctypes;
                foreach (var page in container.RecognitionDocument.Pages)
                {
                    page.Value.ClassifierResults = PredefinedDocumentForClassification.Pages[page.Key].ClassifierResults;
                }
            }
            else
            {
                var classificationService = ServiceFactory.Get<valreza.Learning.Core.IServices.Classification.IClassificationService>(uow);
                container.ClassificationResult = classificationService.Classify(container);
            }
            // On the predefined path ClassificationResult is not assigned here, so the value
            // returned is whatever the container already held.
            return container.ClassificationResult;
        }
    }
}
