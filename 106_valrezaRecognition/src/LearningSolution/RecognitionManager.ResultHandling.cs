/*
 * Provides the result-handling steps of the recognition manager, which work on a recognition
 * document's results, tables and free-form script output. The steps share the partial class's
 * state: the current document, profile, client and OCR results, which most methods read instead of
 * taking them as parameters, so these must be set before they run. Resetting follows a fixed
 * chain: table results are dropped, company data is cleared when the profile enables client
 * recognition, and completion values are filtered out. Other steps add full-text fields, stamp OCR
 * sources, store line-item tables, run configured recognition modules, merge, validate and format
 * results. Many of them catch and log exceptions so that one failing step does not stop the
 * pipeline, and they record progress in the workflow log.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Tools;
using valreza.BankAccount.Verification;
using valreza.CaptureIntelligence.Services;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Validation;
using valreza.CaptureThis.FormatProvider;
using valreza.Data;
using valreza.Data.Logging;
using valreza.HumanReadableRepresentation;
using valreza.Learning;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Data.Cache;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.FieldBehaviour;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.Results;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.Learning.Domain.ValueObjects.Mail;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Learning.Domain.Validation;
using valreza.Translation;
using valreza.Workflow.Core;
using Ninject;
using Ninject.Parameters;
using Ninject.Syntax;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Net.Mail;
using System.Reflection;
using System.Windows.Forms;
using valreza.Learning.Core.IServices.Completion.Validation;
using System.Drawing.Imaging;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.CaptureThis.Common.Profiles;
using System.Windows.Input;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Recognition.LearningSolution.PrototypeMergingAndValidation;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Domain.Entities.Statistic;
using valreza.Learning.Core.IServices.Recognition;
namespace valreza.Recognition.LearningSolution
{
    public partial class RecognitionManager : ServiceBase, IRecognitionManager
    {
        /// <summary>
        /// Sets ExternalClientNumber and CompanyOrganizationvalreZa3 from the client. A null client
        /// clears both fields. A client whose Id differs from the document's ClientId changes
        /// nothing. Any exception is logged and swallowed, so callers never see a failure here.
        /// </summary>
        public void UpdateCompanyOrganizationvalreZa3(RecognitionDocument recognitionDocument, Client client)
        {
            try
            {
                if (recognitionDocument == null)
                    throw new ArgumentNullException("recognitionDocument");

                if (client == null || recognitionDocument.ClientId == client.Id)
                {
                    // The value-list service comes from the kernel at call time, not from an
                    // injected field like the field service.
                    var valueLists = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
                    var ExternalClientNumberField = _fieldService.GetFieldByInternalName("ExternalClientNumber");
                    var CompanyOrganizationvalreZa3Field = _fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa3");
                    // GetOrCreateFinalResult gives both fields a final result to write into, so
                    // the Set calls below need no null checks even on a document that had neither
                    // field yet.
                    RecognitionResult externalNumberResult = recognitionDocument.GetOrCreateFinalResult(ExternalClientNumberField);
                    RecognitionResult CompanyOrganizationvalreZa3Result = recognitionDocument.GetOrCreateFinalResult(CompanyOrganizationvalreZa3Field);

                    if (client != null)
                    {
                        // Set is called only when the text actually differs, so a result that
                        // already holds the client's external number is left as it is.
                        if (externalNumberResult.Text != client.ExternalNumber)
                            externalNumberResult.Set(client.ExternalNumber);

                        var COL3 = valueLists.GetValueListByName("CompanyOrganizationvalreZa3");
                        var cache = valueLists.CreateDatabaseSearchCache(COL3);
                        // The value list is searched by the client's external number under
                        // Client.NonClientId, so the lookup is not tied to a client. If no row
                        // matches, CompanyOrganizationvalreZa3 keeps whatever value it already
                        // had.
                        ValueRow rowCOL = cache.GetEntryByKey(client.ExternalNumber, Client.NonClientId, null, true);
                        if (rowCOL != null)
                        {
                            CompanyOrganizationvalreZa3Result.Set(rowCOL);
                        }
                    }
                    else
                    {
                        externalNumberResult.Set(string.Empty);
                        CompanyOrganizationvalreZa3Result.Set(string.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Schreibt eine WorkflowLog.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="logtype"></param>
        private void WriteLog(string message, string logtype = "Info")
        {
            // With a current document the entry carries its archive id, barcode and a station name
            // derived from the document's mode; without one it is written with empty id and
            // barcode under the fixed station "Erkennung", so the message is never dropped.
            if (_currentDocument != null)
            {
                string barcode = _currentDocument.GetBarcode();

                var station = LogServiceStationNames.GetStationNameByManagerMode(_currentDocument.Mode);
                _logService.Insert(_currentDocument.ArchiveId, message, barcode, logtype, EnvironmentTools.UserName, station);
            }
            else
            {
                _logService.Insert("", message, "", logtype, EnvironmentTools.UserName, "Erkennung");
            }
        }

        /// <summary>
        /// Schreibt eine WorkflowLog.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="logtype"></param>
        private void WriteLog(string message, string[] messageParam, string logtype = "Info", string documentIssueClass = null, string documentIssueResolveAction = null)
        {
            // Unlike the overload above, this one writes nothing at all when there is no current
            // document.
            if (_currentDocument != null)
            {
                string barcode = _currentDocument.GetBarcode();

                var station = LogServiceStationNames.GetStationNameByManagerMode(_currentDocument.Mode);
                _logService.Insert(_currentDocument.ArchiveId, message, barcode, logtype, EnvironmentTools.UserName, station, messageParam);
            }
        }

        /// <summary>
        /// Schreibt eine WorkflowLog.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="logtype"></param>
        private void WriteLog(RecognitionContainer recognitionContainer, string message, string[] messageParameter, string logEntryType, string messagePrefix, string documentIssueClass = null, string documentResolveIssueAction = null)
        {
            // A null parameter array becomes a single empty string so string.Format still has an
            // argument for {0}; for example "Found {0}" with null parameters is logged locally as
            // "Found ".
            messageParameter = messageParameter ?? new string[] { "" };
            // The local log gets the formatted text, while the workflow log below receives the raw
            // message and the parameters separately.
            _log.InfoFormat(string.Format(message, messageParameter));
            string barcode = recognitionContainer.RecognitionDocument.GetBarcode();

            var station = LogServiceStationNames.GetStationNameByManagerMode(recognitionContainer.Mode);

            _logService.Insert(recognitionContainer.RecognitionDocument.ArchiveId, message, barcode, logEntryType, EnvironmentTools.UserName, station, messageParameter, messagePrefix, documentIssueClass, documentResolveIssueAction);
        }


        /// <summary>
        /// Schreibt eine WorkflowLog.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="logtype"></param>
        private void WriteLog(RecognitionContainer recognitionContainer, string message, string logtype = "Info", string[] messageParameter = null, string documentIssueClass = "", string documentIssueResolveAction = "")
        {
            // Exceptions are logged and swallowed so that a logging failure cannot break
            // recognition; the entry always uses the sender-recognition translation key as its
            // message prefix.
            try
            {
                string barcode = recognitionContainer.RecognitionDocument.GetBarcode();

                var station = LogServiceStationNames.GetStationNameByManagerMode(recognitionContainer.Mode);
                _logService.Insert(recognitionContainer.RecognitionDocument.ArchiveId, message, barcode, logtype, EnvironmentTools.UserName, station, messageParameter, valreza.Translation.TranslationKeys.Absendererkennung, documentIssueClass, documentIssueResolveAction);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Passt Fehlbelegungen an.
        /// </summary>
        /// <param name="recognitionDocument"></param>
        public void ClearOldResults(RecognitionDocument recognitionDocument, Profile profile)
        {
            // Both table collections are replaced with new empty instances, so tables from an
            // earlier recognition run cannot mix with the new ones.
            recognitionDocument.PossibleDataTables = new Dictionary<int, List<LineItemDataTable>>();
            recognitionDocument.DataTables = new List<LineItemDataTable>();

            // This setting is read from the current profile field, while the completion reset
            // below uses the profile passed in.
            if (_currentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.EnableClientRecognition, false))
            {
                ClearCompanyInformation(recognitionDocument);
            }

            // Runs last, after tables and company data have been reset.
            RemoveValuesFromCompletion(recognitionDocument, profile);
        }

        /// <summary>
        /// Löscht die Unternehmensinformationen von Rechnungen
        /// </summary>
        /// <param name="recognitionDocument"></param>
        private void ClearCompanyInformation(RecognitionDocument recognitionDocument)
        {
            var companyOrganizationvalreZa3Field = _fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa3");
            // The decision to keep or clear is made from the current document's final result,
            // while the removals below act on the document passed in.
            RecognitionResult finalResult = _currentDocument.GetFinalResult(companyOrganizationvalreZa3Field);
            // An empty or missing company value skips the source check and goes straight to
            // clearing.
            if (finalResult != null && !finalResult.IsEmpty)
            {
                // Values that came from an import, the external document container service or an
                // export card archive keyword are kept: the method returns before anything is
                // cleared, so the client and client id also stay unchanged. For example, an
                // imported value "ABC" logs "Skip Remove" and leaves the document untouched.
                if (finalResult.Validity.Source == ValiditySource.Import || finalResult.Validity.Source == ValiditySource.ExternalDocumentContainerService ||
                    finalResult.Validity.Source == ValiditySource.ExportCardArchiveKeywordValue ||
                    finalResult.RecognitionSource.IsImport())
                {
                    _log.InfoFormatOrConsole("Skip Remove " + companyOrganizationvalreZa3Field.InternalName + "=" + finalResult.Text);
                    return;
                }
                _log.InfoFormatOrConsole("Remove " + companyOrganizationvalreZa3Field.InternalName + "=" + finalResult.Text);
            }

            // Clearing the client and setting the client id to NonClientId keeps later steps, such
            // as the full-text fields, from using the old client's id.
            _currentClient = null;
            recognitionDocument.ClientId = Client.NonClientId;
            recognitionDocument.RemoveFinalResult(companyOrganizationvalreZa3Field);

            var externalNumberField = _fieldService.GetFieldByInternalName("ExternalClientNumber");
            recognitionDocument.RemoveFinalResult(externalNumberField);
            // The same variable is reused to remove the second external number field as well, so
            // all three client-related results are gone afterwards.
            externalNumberField = _fieldService.GetFieldByInternalName("ExternalClientNumber2");
            recognitionDocument.RemoveFinalResult(externalNumberField);
        }

        /// <summary>
        /// entfernt alle Werte mit RecognitionSource Completion
        /// </summary>
        /// <param name="recognitionDocument"></param>
        public void RemoveValuesFromCompletion(RecognitionDocument recognitionDocument, Profile profile)
        {
            // Outside test and developer machines this method returns at once, so the profile
            // setting below has no effect there.
            if (!DebugTools.IsTestPC(null) && !DebugTools.IsDeveloperPC(null)) { return; }

            var resetValues = profile.GetCustomSettingValue(ProfileCustomSettingConstants.Recognition_ResetValuesFromCompletion, false);
            _log.InfoFormatOrConsole(string.Format("Recognition_ResetValuesFromCompletion={0}", resetValues));
            if (resetValues == false)
                return;

            // ToDictionary copies the filtered entries before the Clear call; a lazy Where over
            // the same dictionary would be empty once it is cleared. For example, with key 1 from
            // Completion and key 2 from Import, only key 2 survives.
            var results = recognitionDocument.Results.Where(result => result.Value.RecognitionSource != RecognitionSource.Completion).ToDictionary(resultKey => resultKey.Key, resultValue => resultValue.Value);
            // The existing Results collection is cleared and refilled instead of being replaced,
            // so code holding a reference to it sees the filtered contents.
            recognitionDocument.Results.Clear();
            foreach (var result in results)
            {
                recognitionDocument.Results[result.Key] = result.Value;
            }
        }

        private void ClearAllFreeFormResults(RecognitionDocument recognitionDocument)
        {
            // A null free-form result set is left as null; only an existing set is emptied.
            if (recognitionDocument.FreeFormResults != null)
                recognitionDocument.FreeFormResults.Clear();
        }

        #region Mail

        private void SendMail(RecognitionDocument currentDocument, Exception exception)
        {
            try
            {
                string barcode = currentDocument.GetBarcode();
                // The subject always names the archive id and adds the barcode only when one
                // exists; for archive id 42 with a blank barcode it ends after "DocumentId: 42".
                string subject = "Erkennung von Dokument fehlgeschlagen! DocumentId: " + currentDocument.ArchiveId;

                if (!string.IsNullOrWhiteSpace(barcode))
                {
                    subject += " Barcode: " + barcode;
                }

                IMailService mailservice = IoC_Kernel.Kernel.Instance.Get<IMailService>();
                // The full exception text, including its stack trace, goes into the mail body for
                // administrators; a failure while sending is only logged.
                mailservice.SendMail(subject, MailCategory.Administrator, exception.ToString());
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        #endregion

        private void RunTrainedLineItemPropositionFromStatistic(RecognitionDocument recognitionDocument)
        {
            if (recognitionDocument == null)
                throw new ArgumentNullException("recognitionDocument");

            // The default is true, so line-item proposals from statistics run only when a profile
            // explicitly sets this setting to false.
            var disableFFPropForLI = _currentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.Disable_FF_Proposals_For_LineItems, true);
            if (!disableFFPropForLI)
            {
                var hintService = base.ServiceFactory.Get<ITrainedLineItemPropositionService>();
                hintService.RunTrainedLineItemPropositionFromStatistic(recognitionDocument);
            }
        }

        private void InitializeFullTextFields()
        {
            // Nothing is added without a current document and at least one OCR result.
            if (_currentDocument != null && OcrResults != null && OcrResults.Any())
            {
                Stopwatch sw = new Stopwatch();
                sw.Start();

                FullTextHelper fullTextHelper = new FullTextHelper();
                // Results are created for the current client's id, or for NonClientId when no
                // client has been recognized.
                var clientId = _currentClient != null ? _currentClient.Id : Client.NonClientId;
                var fullTextPage1Field = _fieldService.GetFieldByInternalName("FullTextPage1");
                // Each full-text field is optional: a field that is not defined is skipped, and
                // the other two are still added.
                if (fullTextPage1Field != null)
                {
                    var fullTextPage1 = fullTextHelper.GetFullTextOfFirstPage(OcrResults);
                    var result = fullTextPage1Field.CreateResult(fullTextPage1, 1, Rectangle.Empty, clientId, fullTextPage1, "");
                    result.InternalNameOfField = "FullTextPage1";
                    result.Page = 1;
                    _currentDocument.AddFinalResult(result);
                }
                var fullTextLastPageField = _fieldService.GetFieldByInternalName("FullTextLastPage");
                if (fullTextLastPageField != null)
                {
                    var fullTextLastPage = fullTextHelper.GetFullTextOfLastPage(OcrResults);
                    var result = fullTextLastPageField.CreateResult(fullTextLastPage, 1, Rectangle.Empty, clientId, fullTextLastPage, "");
                    result.InternalNameOfField = "FullTextLastPage";
                    // The last-page text is placed on the last page number, for example page 5 of
                    // a five-page document, while the other two full-text results use page 1.
                    result.Page = OcrResults.PageCount;
                    _currentDocument.AddFinalResult(result);
                }

                var fullTextField = _fieldService.GetFieldByInternalName("FullText");
                if (fullTextField != null)
                {
                    var fullText = fullTextHelper.GetFullText(OcrResults);
                    var result = fullTextField.CreateResult(fullText, 1, Rectangle.Empty, clientId, fullText, "");
                    result.InternalNameOfField = "FullText";
                    result.Page = 1;
                    _currentDocument.AddFinalResult(result);
                }

                sw.Stop();
                if (_log.IsDebugEnabled)
                    _log.DebugFormat("InitializeFullTextFields:{0}", sw.Elapsed.ConvertToHumanReadableTimeDuration());
            }
        }

        /// <summary>
        /// SafeRecognizedLineItems
        /// </summary>
        /// <param name="recognitionDocument"></param>
        private void SafeRecognizedLineItems(RecognitionDocument recognitionDocument)
        {
            if (recognitionDocument == null)
                throw new ArgumentNullException("recognitionDocument");

            try
            {
                var recognizedLineItemService = base.ServiceFactory.Get<IRecognizedLineItemService>();
                var doctypService = base.ServiceFactory.Get<IDoctypeService>();

                var doctypeIds = doctypService.GetAllDocTypeTableIdsForProfile(_currentProfile);
                foreach (int doctypeId in doctypeIds)
                {
                    foreach (var dataTable in recognitionDocument.DataTables)
                    {
                        // Each table is compared with every doctype table id of the profile, so a
                        // table whose id is among them is stored once.
                        bool process = dataTable.TableId == doctypeId;
                        // A free-form table without a positive id is processed on every pass of
                        // the outer loop, so with three doctype ids it is passed to
                        // InsertOrUpdateRecognizedTable three times; with no doctype ids nothing
                        // is stored at all.
                        if (dataTable.TableId <= 0 && dataTable.FFSkriptName == "Invoice Line Items") process = true; // Hinzgefügte Tabellen von FF werden nicht gepeichert. Nur Invoice Line Items

                        if (process)
                        {
                            // The recognition source is set to CompletionStored only for the store
                            // call and then put back, so the in-memory table keeps its original
                            // source.
                            var recsource = dataTable.RecognitionSource;
                            dataTable.RecognitionSource = RecognitionSource.CompletionStored;
                            recognizedLineItemService.InsertOrUpdateRecognizedTable(dataTable, _currentDocument.ArchiveId);
                            dataTable.RecognitionSource = recsource;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Warn(ex);
            }
        }

        private void UpdateOcrSource(RecognitionDocument recDoc, OcrType ocrType)
        {
            // Only results that still have OcrType.None get the given type; a result already
            // marked, for example as coming from a second OCR pass, keeps its own source.
            if (recDoc != null && recDoc.Pages != null)
            {
                foreach (var page in recDoc.Pages)
                {
                    foreach (var item in page.Value.Results.Values)
                    {
                        foreach (var res in item)
                        {
                            if (res.OcrSource == OcrType.None)
                                res.OcrSource = ocrType;
                        }
                    }
                }
                // Besides page results, the document-level results and the free-form page and
                // field results are stamped too, so every result of the document carries an OCR
                // source.
                foreach (var r in recDoc.Results.Values)
                {
                    if (r.OcrSource == OcrType.None)
                        r.OcrSource = ocrType;
                }

                if (recDoc.FreeFormResults != null)
                {
                    foreach (var ffPage in recDoc.FreeFormResults.PageResults)
                    {
                        foreach (var res in ffPage.Value.Values)
                        {
                            if (res.OcrSource == OcrType.None)
                                res.OcrSource = ocrType;
                        }
                    }
                    foreach (var ffRes in recDoc.FreeFormResults.Fields.Values)
                    {
                        if (ffRes.OcrSource == OcrType.None)
                            ffRes.OcrSource = ocrType;
                    }
                }
            }
        }

        private void AdjustFieldNamesForAO(RecognitionContainer container)
        {
            // Maps free-form field names to the names expected here: PreDamageDescription2 becomes
            // Remarks and ResidualValue becomes SalvageValue.
            var fieldName2AdjustedFieldName = new Dictionary<string, string>();
            fieldName2AdjustedFieldName.Add("PreDamageDescription2", "Remarks");
            fieldName2AdjustedFieldName.Add("ResidualValue", "SalvageValue");

            var freeformFieldValueMapping = new FreeFormFieldValueMapping();
            freeformFieldValueMapping.AdjustFieldNames(container, fieldName2AdjustedFieldName);
        }

        private void MergeResults(RecognitionDocument currentDocument, Profile currentProfile)
        {
            Stopwatch sw = System.Diagnostics.Stopwatch.StartNew();

            // Einzelergebnissse mergen
            var resultMerger = new ValidationResultMerger();
            // Merges field and table results on the document in place; only the elapsed time is
            // logged here.
            resultMerger.MergeFieldAndTableResults(currentDocument, currentProfile);
            sw.Stop();
            WriteLog($"Finished MergeResults in {sw.Elapsed.ConvertToHumanReadableTimeDuration()}", "Debug");
        }

        private void PrepareResultsForStatistic(RecognitionDocument currentDocument, Profile currentProfile)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();

            var resultMerger = new ValidationResultMerger();
            // Prepares results for statistics in place, using the same merger type as
            // MergeResults.
            resultMerger.PrepareResultsForStatistic(currentDocument, currentProfile);

            sw.Stop();
            WriteLog($"Finished PrepareResultsForStatistic in {sw.Elapsed.ConvertToHumanReadableTimeDuration()}", "Debug");
        }

        /// <summary>
        /// The final flag is handed to the validator and only changes the log text here, which
        /// reads either "final results" or "pre merge"; a validation exception is logged and not
        /// rethrown.
        /// </summary>
        private void ValidateResults(RecognitionDocument currentDocument, Profile currentProfile, bool final = false)
        {
            try
            {

                WriteLog($"Start ValidateResults for {(final ? "final results" : "pre merge")}", "Debug");

                Stopwatch sw = new Stopwatch();
                sw.Start();

                var validator = new DocumentValidator();
                validator.Validate(currentDocument, currentProfile, final);

                sw.Stop();
                WriteLog($"Finished ValidateResults in {sw.Elapsed.ConvertToHumanReadableTimeDuration()} for {(final ? "final results" : "pre merge")}", "Debug");
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Verarbeiten der Recognition Module aus PostProcessingTypeNames
        /// </summary>
        private void PostProcessing()
        {
            ProcessRecognitionModule("Postprocessing", _currentProfile.PostProcessingTypeNames);
        }       

        /// <summary>
        /// Verarbeiten der Recognition Module aus ReferenceSystemTableCreationTypeNames
        /// </summary>
        private void ProcessReferenceSystemTableCreation()
        {
            ProcessRecognitionModule("ReferenceSystemTableCreation", _currentProfile.ReferenceSystemTableCreationTypeNames);
        }

        private void ProcessPreBookingTableSelection()
        {
            ProcessRecognitionModule("PreBookingTableSelection", _currentProfile.PreBookingTableSelectionTypeNames);
        }

        /// <summary>
        /// Modules run in list order; a null or empty list does nothing.
        /// </summary>
        private void ProcessRecognitionModule(string context, List<string> typeNames)
        {
            if (typeNames != null && typeNames.Count > 0)
            {
                var assemblyService = IoC_Kernel.Kernel.Instance.Get<IAssemblyService>();

                foreach (var typeName in typeNames)
                {
                    _log.Info(context + " " + typeName);
                    try
                    {
                        // A type that cannot be created throws inside the try block, so it is
                        // logged and written to the workflow log, and the loop continues with the
                        // next type name.
                        var recognitionModule = assemblyService.GetInterfaceObject<IRecognitionModule>(typeName);
                        if (recognitionModule == null)
                        {
                            throw new ArgumentNullException("recognitionModule", "Fehler. Typ " + typeName + " für " + context + " konnte nicht erstellt werden");
                        }

                        // Modules that also implement IProgrammability are initialized with the
                        // current document before Process is called.
                        var programmableitem = recognitionModule as IProgrammability;
                        if (programmableitem != null)
                        {
                            programmableitem.Initialize(_currentDocument);
                        }

                        // The current OCR results are attached to the document before each module,
                        // so every module sees them even if an earlier module changed the
                        // property.
                        _currentDocument.OcrResults = OcrResults;

                        if (DebugTools.IsDeveloperPC(null))
                        {
                            _log.InfoFormat($"Process: {typeName} ({context})");
                        }

                        recognitionModule.Process(_currentDocument, _currentProfile);
                    }
                    catch (Exception ex)
                    {
                        _log.Error($"Fehler in {context} {typeName}", ex);
                        WriteLog(ex.ToString(), "Error");
                    }
                }
            }
        }

        private void FormatResults(IList<int> activeFieldIds)
        {
            int doctypeId = GetDoctypeId(this._currentDocument);


            var exportFormatInfos = new Dictionary<int, Format>();

            var behaviourValueService = IoC_Kernel.Kernel.Instance.Get<ICompletionFieldBehaviorService>();

            // Without a recognized doctype, the profile's first doctype is used; First throws when
            // the profile has none.
            if (doctypeId <= 0)
            {
                _log.WarnFormat("Dokumenttyp wurde nicht erkannt. Es wird zum formatieren der erste Dokumentyp verwendet");
                var doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
                doctypeId = doctypeService.GetDoctypesForProfile(_currentProfile).First().Id;
            }

            var supplierRefIdField = _fieldService.GetFieldByInternalName("SupplierRefId");
            var supplierRefIdFieldId = supplierRefIdField.Id;

            foreach (var activeFieldId in activeFieldIds)
            {
                // SupplierRefId never gets an export format.
                if (activeFieldId == supplierRefIdFieldId)
                {
                    continue; // Hier wird das Skript auch geschultem auswählen überschrieben, daher wird das Skript zurücksetzen.
                }

                // Only reached with a nonpositive id when the fallback doctype itself has such an
                // id; the warning is then logged once per active field.
                if (doctypeId > 0)
                {
                    var settingContainer = behaviourValueService.GetSettingContainer(activeFieldId);
                    if (settingContainer != null)
                    {
                        try
                        {
                            // A failure while reading the doctype's setting is logged and skips
                            // only this field, so the other fields still get their formats.
                            var setting = settingContainer[doctypeId];
                            if (setting != null)
                            {
                                var format = setting.ExportFormat;
                                if (format != null)
                                    exportFormatInfos.Add(activeFieldId, format);
                            }
                        }
                        catch (Exception ex)
                        {
                            _log.ErrorFormat("Format für FieldId: {0} in DoctypeId: {1} konnte nicht gelade werden!", activeFieldId, doctypeId, ex);
                        }
                    }
                }
                else
                {
                    _log.WarnFormat("Dokumenttyp wurde nicht erkannt. Exportformate können nicht gesetzt werden");
                }
            }

            if (_currentDocument.FreeFormResults != null)
            {
                var scriptColumnName2ActiveFieldIdMapping = new Dictionary<string, int>();
                var activeFieldId2Formats = new Dictionary<int, IList<Format>>();
                var activeFieldId2SpecialFormats = new Dictionary<int, IList<SpecialFormat>>();
                var activeFieldId2FieldType = new Dictionary<int, FieldType>();

                foreach (var activeFieldId in activeFieldIds)
                {
                    var recognizedField = _manager.FieldService.GetField(activeFieldId);
                    // Only training fields take part in formatting the free-form script results.
                    if (!recognizedField.IsTrainingField()) continue;

                    List<string> groupPath = null;
                    // The script field name is resolved against the free-form results; an empty
                    // name means the field has no script column and gets no entries here.
                    string scriptFieldName = GetScriptFieldName(recognizedField, _currentDocument.FreeFormResults, ref groupPath);

                    if (!string.IsNullOrEmpty(scriptFieldName))
                    {
                        // When two fields map to the same script name, the first field keeps the
                        // mapping and the second only produces a warning.
                        if (!scriptColumnName2ActiveFieldIdMapping.ContainsKey(scriptFieldName))
                        {
                            scriptColumnName2ActiveFieldIdMapping.Add(scriptFieldName, activeFieldId);
                        }
                        else
                        {
                            _log.WarnFormat("Für den Skriptnamen: {0} ist bereits ein Feldmapping vorhanden!", scriptFieldName);
                        }
                    }

                    if (!string.IsNullOrEmpty(scriptFieldName))
                    {
                        activeFieldId2Formats.Add(recognizedField.Id, recognizedField.GetFormats());
                        activeFieldId2SpecialFormats.Add(recognizedField.Id, recognizedField.GetSpecialFormats());
                    }
                }

                // Script results are formatted using the column-to-field mapping, the per-field
                // formats and special formats, and the export formats gathered above.
                FormatScriptResults(_currentDocument.FreeFormResults, scriptColumnName2ActiveFieldIdMapping, activeFieldId2Formats, activeFieldId2FieldType, exportFormatInfos, activeFieldId2SpecialFormats);
            }
            // Learning results are formatted with the same export formats in every case, even when
            // there are no free-form results; the SupplierRefId field id is passed along.
            FormatLearningResults(exportFormatInfos, supplierRefIdFieldId);
        }
    }
}
