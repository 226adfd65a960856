/*
 * Part of the recognition manager that finds the client and the sender or receiver company of a
 * document and prepares the document data those steps use. AddressRecognitionForCompany decides
 * from the profile's document input type whether receiver recognition, sender recognition or both
 * run, and writes their results into the document. The client it finds is kept in _currentClient,
 * which RunSenderFFRecognition later reads to load a client-specific supplier configuration. That
 * configuration drives a free-form script whose results are copied onto sender document fields and
 * then renumbered by position. The remaining methods set up recognition pages, blank OCR pages
 * outside the configured range, drop helper full-text results and warm the format and value-list
 * caches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Core.ServiceBase;
using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.Results;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Recognition.Configuration;
using valreza.AF.Common;
using valreza.AF.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Recognition;
using valreza.Learning.Core.IServices.ValueLists;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Core.IServices.OrganizationLevel;
using valreza.Learning.Core.IServices.Addresses;
using System.Diagnostics;
using valreza.Learning.Core.IServices.Addresses.Clients;
using Ninject;

using System.Drawing;

namespace valreza.Recognition.LearningSolution
{
	public partial class RecognitionManager : ServiceBase, IRecognitionManager
	{
        /// <summary>
        /// Erkennung von Firma
        /// </summary>
        private void AddressRecognitionForCompany(RecognitionContainer container, valreza.Learning.Core.IServices.Reports.IFieldValueTimeSeriesDataService fieldValueTimeSeriesDataService, valreza.Learning.Core.IServices.Addresses.IAddressesRecognitionService addressRecognition, valreza.Learning.Domain.Entities.Recognition.Field senderField)
        {
            // The stopwatch covers receiver recognition, sender recognition and client tracking,
            // and its time is logged and optionally written as analysis data below.
            WriteLog("Starte Erkennung der Firma.", "Info");
            var watchReceiver = new Stopwatch(); watchReceiver.Start();


            // The writer is bound to this container, so each WriteCompanyOrganizationvalreZas call
            // below writes the results already held in it for the given target.
            var writerFactory = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IResultsToDocumentWriterFactory>();
            var resultWriter = writerFactory.CreateWriter(container);

            // Only the Client address type is requested, so both receiver and sender recognition
            // look for client-level organisation units here.
            var recognitionLevels = new List<valreza.Learning.Domain.ValueObjects.Recognition.OrganizationvalreZaAddressType>();
            recognitionLevels.Add(valreza.Learning.Domain.ValueObjects.Recognition.OrganizationvalreZaAddressType.Client);
            // When the profile has no value for this setting, Outgoing is used, which means only
            // receiver recognition runs.
            var inputType = container.Profile.GetCustomSettingValue(CaptureThis.Common.Profiles.ProfileCustomSettingConstants.PossibleDocumentInputTypes, CaptureThis.Common.Enums.PossibleDocumentInputTypes.Outgoing);
            if (inputType == CaptureThis.Common.Enums.PossibleDocumentInputTypes.Outgoing || inputType == CaptureThis.Common.Enums.PossibleDocumentInputTypes.IncomingAndOutgoing)
            {
                // Exceptions from recognition are logged inside RunReceiverRecognition, so the
                // receiver results are written even after a failure.
                RunReceiverRecognition(container, addressRecognition, recognitionLevels);
                resultWriter.WriteCompanyOrganizationvalreZas(valreza.Learning.Domain.ValueObjects.Recognition.OrganizationvalreZaRecognitionTarget.Receiver);
            }
            if (inputType == CaptureThis.Common.Enums.PossibleDocumentInputTypes.Incoming || inputType == CaptureThis.Common.Enums.PossibleDocumentInputTypes.IncomingAndOutgoing)
            {
                // The check returns null when there is no level-3 receiver result. Null and false
                // both fall through to sender recognition, so sender recognition is skipped only
                // when the receiver is clearly a client.
                var isReceiverACompany = IsReceiverACompany(container);
                if (isReceiverACompany != true)
                {
                    // senderField is passed on but is not used by RunSenderRecognition.
                    RunSenderRecognition(container, senderField, addressRecognition, recognitionLevels);
                    resultWriter.WriteCompanyOrganizationvalreZas(valreza.Learning.Domain.ValueObjects.Recognition.OrganizationvalreZaRecognitionTarget.Sender);
                }
            }

            // When client recognition is enabled, a newly found client replaces _currentClient. A
            // null client leaves the previous value in place, so a failed recognition does not
            // reset the client that RunSenderFFRecognition uses.
            if (container.Profile.GetCustomSettingValue<bool>(CaptureThis.Common.Profiles.ProfileCustomSettingConstants.EnableClientRecognition, false))
            {
                if (_currentClient != container.Client && container.Client != null)
                {
                    _currentClient = container.Client;
                }
            }

            watchReceiver.Stop();
            WriteLog("Benötigte Zeit: {0} in {1}ms", new[] { "Erkennung der Firma", watchReceiver.ElapsedMilliseconds.ToString() }, "Debug");
            if (_writeAnalyseData)
            {
                resultWriter.Write(watchReceiver);

                // The series is keyed by the document mode, for example "Full/ReceiverRecognition"
                // when the mode is Full.
                fieldValueTimeSeriesDataService.WriteFieldValueTimeSeriesData(container, string.Format("{0}/ReceiverRecognition", container.RecognitionDocument.Mode), true);
            }

            if (container.Client != null)
            {
                WriteLog("Firma '" + container.Client.ExternalNumber + " " + container.Client.Name + "' wurde erkannt.", "Success");
                // Errors logged earlier with these receiver issue codes no longer apply once a
                // client is known, so they are downgraded to Debug below.
                var receiverIssueTypes = new List<string> { "EMP2", "EMP3", "EMP4", "EMP5", "EMP6", "EMP7" };
                // The lock keeps other writers out of the shared log list. ToArray takes a
                // snapshot, so UpdateLogType can change entries while the loop runs over the copy.
                lock (EntityCache.LogEntries)
                {
                    var matchingLogItems = EntityCache.LogEntries.Where(entry => entry.LogType == "Error" && receiverIssueTypes.Contains(entry.DocumentIssue)).ToArray();
                    foreach (var logEntry in matchingLogItems)
                    {
                        _logService.UpdateLogType(logEntry, "Debug");
                    }
                }
            }
            else
            {
                WriteLog("Firma wurde nicht erkannt.", "Error");

                // Without a recognised client, SetFallbackClientResult receives the client service
                // to supply a fallback client result.
                var clientService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IClientService>();
                SetFallbackClientResult(container, clientService);
            }
        }

        /// <summary>
        /// Sagt aus, ob die Organisationseinheit der Empfänger-Ebene 3 einen Mandanten bezeichnet.
        /// Liefert null, wenn kein Ergebnis für diese Ebene vorliegt.
        /// </summary>
        /// <param name="container"></param>
        /// <returns></returns>
        private static bool? IsReceiverACompany(RecognitionContainer container)
        {
            // Stays null when the final result for level 3 is missing or is not a value row. This
            // lets callers tell "no data" apart from "not a client".
            bool? isClient = null; //..sichert die Info, ob es ein Empfänger ist oder nicht..

            // Finale Reihen-Ergebnis-Struktur:          
            CaptureThis.Common.Recognition.RecognitionResult resLocationFieldDataSet = container.RecognitionDocument.GetFinalResult("ReceiverOrganizationvalreZa3");
            // The null-conditional and the "as" cast together turn both a missing result and a
            // non-row value into null.
            CaptureThis.Common.Recognition.IValueRow valueRow = resLocationFieldDataSet?.InternalValue as CaptureThis.Common.Recognition.IValueRow;
            if (valueRow != null)
            {
                // A missing cell value becomes an empty string before it is classified, so
                // IsClient never receives null.
                var commpanyname = valueRow.RowData["ReceiverOrganizationalUnit3"]?.ToString() ?? "";
                isClient = OrganizationvalreZaAddressType.IsClient(commpanyname);
            }

            return isClient;
        }

        /// <summary>
        /// Sagt aus, ob die Organisationseinheit der Empfänger-Ebene 3 ein Personenkonto (Kreditor, Debitor oder Form) bezeichnet.
        /// Liefert null, wenn kein Ergebnis für diese Ebene vorliegt.
        /// </summary>
        /// <param name="container"></param>
        /// <returns></returns>
        private static bool? IsReceiverAPersonalAccount(RecognitionContainer container)
        {
            // Follows the same lookup as IsReceiverACompany but classifies the level-3 unit as
            // creditor, debitor or form instead of client.
            bool? isPerson = null;

            // Finale Reihen-Ergebnis-Struktur:          
            CaptureThis.Common.Recognition.RecognitionResult resLocationFieldDataSet = container.RecognitionDocument.GetFinalResult("ReceiverOrganizationvalreZa3");
            CaptureThis.Common.Recognition.IValueRow valueRow = resLocationFieldDataSet?.InternalValue as CaptureThis.Common.Recognition.IValueRow;
            if (valueRow != null)
            {
                var commpanyname = valueRow.RowData["ReceiverOrganizationalUnit3"]?.ToString() ?? "";
                isPerson = OrganizationvalreZaAddressType.IsCreditorOrDebitorOrForm(commpanyname);
            }

            return isPerson;
        }

        /// <summary>
        /// Wraps sender recognition so that any exception is logged and swallowed.
        /// AddressRecognitionForCompany then carries on and writes sender results.
        /// </summary>
        private void RunSenderRecognition(RecognitionContainer container,
           valreza.Learning.Domain.Entities.Recognition.Field senderField, valreza.Learning.Core.IServices.Addresses.IAddressesRecognitionService addressRecognition,
           List<valreza.Learning.Domain.ValueObjects.Recognition.OrganizationvalreZaAddressType> senderRecognitionAddressTypes)
        {
            try
            {
                addressRecognition.RecognizeSender(container, senderRecognitionAddressTypes);
            }
            catch (Exception exception)
            {
                _log.Error(exception);    
            }
        }

        /// <summary>
        /// Receiver location refinement runs only if RecognizeReceiver returned without throwing.
        /// An exception in either step is logged and swallowed.
        /// </summary>
        private void RunReceiverRecognition(RecognitionContainer container, valreza.Learning.Core.IServices.Addresses.IAddressesRecognitionService addressRecognition, List<valreza.Learning.Domain.ValueObjects.Recognition.OrganizationvalreZaAddressType> receiverRecognitionAddressTypes)
        {
            try
            {
                addressRecognition.RecognizeReceiver(container, receiverRecognitionAddressTypes);

                RecognizeReceiverLocation(container);
            }
            catch (Exception exception)
            {
                _log.Error(exception);
            }
        }

        /// <summary>
        /// Clears the sender result (and an unsafe client result) if sender and client are the same address
        /// </summary>
        /// <returns>true if receiver or sender got Changed</returns>
        private bool CheckReceiverSenderAreEqualAndSetError(RecognitionContainer container)
        {
            // Every exception is logged and the method then reports false, meaning nothing was
            // changed.
            try
            {
                // The sender's external number is the text of the final result of the
                // SupplierRefId field. An empty or whitespace text ends the check with false.
                var supplierField = _fieldService.GetFieldByInternalName("SupplierRefId");
                if (supplierField != null)
                {
                    var senderResult = container.RecognitionDocument.GetFinalResult(supplierField);
                    if (senderResult != null && !string.IsNullOrWhiteSpace(senderResult.Text))
                    {
                        var addressService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IAddressService>();

                        // OCR-Suche
                        var ocrResult = valreza.CaptureThis.Common.Doctypes.DocumentInputType.Ocr;
                        // ClientId and profile id narrow the sender address lookup to the current
                        // client and profile.
                        var clientId = container.ClientId;
                        var profileId = container.Profile.Id;

                        // Client holen
                        var clientService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IClientService>();
                        var addresses = clientService.GetAddressesForClient(clientId);
                        // Only the first address of the client is compared. A client with no
                        // addresses gives null here, and that null is passed to AreSame.
                        var clientAddress = addresses.FirstOrDefault();

                        // Sender holen
                        var senderAddress = addressService.GetAddressByExternalNumber(senderResult.Text, valreza.Learning.Domain.Entities.Addresses.AddressConnections.AddressType.Sender, ocrResult, clientId, profileId);

                        if (AreSame(clientAddress, senderAddress))
                        {
                            _log.ErrorFormat("Sender {0} and Client {1} are equal ({2})! Clear Result!", senderResult.Text, container.Client.FullName, senderAddress.Name);
                            WriteLog("Sender {0} and Client {1} are equal ({2})! Clear Result!", new[] { senderResult.Text, container.Client.FullName, senderAddress.Name }, "Error");

                            // The flag read here is the EnableClientRecognition setting. When it
                            // is off, the client and its result are left untouched and only the
                            // sender is cleared.
                            var supplierRecognitionEnabled = container.Profile.GetCustomSettingValue<bool>(CaptureThis.Common.Profiles.ProfileCustomSettingConstants.EnableClientRecognition, false);
                            if (supplierRecognitionEnabled)
                            {
                                var clientIdField = _fieldService.GetFieldByInternalName("ExternalClientNumber");
                                if (clientIdField != null)
                                {
                                    var clientIdResult = container.RecognitionDocument.GetFinalResult(clientIdField);
                                    if (clientIdResult != null && !string.IsNullOrWhiteSpace(clientIdResult.Text))
                                    {
                                        // A client number from a source that IsSafe reports as
                                        // safe is kept. Otherwise both the client and its result
                                        // are dropped, because sender and client cannot be the
                                        // same address.
                                        if (!clientIdResult.RecognitionSource.IsSafe())
                                        {
                                            container.Client = null; // nur wenn unsafe
                                            clientIdResult.ClearData(false);
                                        }
                                    }
                                    else
                                    {
                                        // A matching sender with no client number result also
                                        // removes the client, since nothing supports keeping it.
                                        container.Client = null; // nur weil keine ClientId
                                    }
                                }
                            }
                            // The supplier and the sender result are always cleared on a match,
                            // and true tells the caller that results changed.
                            container.Supplier = null;
                            senderResult.ClearData(false);
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
            return false;
        }

       
        /// <summary>
        /// Versucht den AddressText des Debitors/Creditors anzupassen, wenn im AddressText nicht nur der Debitor/Creditor steht
        /// </summary>
        private static bool RecognizeReceiverLocation(RecognitionContainer container)
        {
            // Location refinement applies only in Full mode. Every path of this method returns
            // false, and RunReceiverRecognition ignores the value.
            if (container.Mode != CaptureThis.Common.ManagerMode.Full)
            {
                return false;
            }

                // The refinement is also switched off by default and needs
                // EnableReceiverLocationRecognition in the profile.
                if (container.Profile.GetCustomSettingValue(CaptureThis.Common.Profiles.ProfileCustomSettingConstants.EnableReceiverLocationRecognition, false))
            {
                var receiverLocationRecognition = new ReceiverLocationRecognition();
                receiverLocationRecognition.RecognizeReceiverLocation(container);
            }
            return false;
        }

        private void RunSenderFFRecognition(string ocrFileName, RecognitionSettings recognitionSettings, RecognitionContainer container)
        {
            // A missing current client gives 0, which skips loading a client-specific supplier
            // configuration. The processor then keeps whatever configuration it already has.
            var clientDbId = _currentClient?.Id ?? 0;
            if (clientDbId > 0)
            {
                var configLoaded = GetSupplierAddressConfig(clientDbId);
                InitializeSupplierConfiguration(container.Profile, configLoaded, _supplierProcessor);
            }

            // Free-form supplier recognition runs only when the supplier is not recognised by
            // variant and free-form recognition is on. It also needs a configured processor and an
            // OCR file name.
            if (!recognitionSettings.RecognizeSupplierByVariant && recognitionSettings.EnableFreeFormRecognition)
            {
                if (_supplierProcessor != null && _supplierProcessor.Configuration != null)
                {
                    if (!string.IsNullOrWhiteSpace(ocrFileName))
                    {
                        // OcrResults is reinitialised before the processor gets it, and again
                        // after the script has run.
                        OcrResults.Reinit();
                        _supplierProcessor.OcrResults = OcrResults;
                        _supplierProcessor.RecognitionSettings = recognitionSettings;

                        if (_supplierProcessor.Configuration == null)
                            _supplierProcessor.Configuration = new ScriptConfiguration();

                        // These settings are copied from the recognition settings each run, so the
                        // values a loaded configuration carries for them are overwritten.
                        _supplierProcessor.Configuration.EnableSupplierRecognition = recognitionSettings.EnableSupplierFromFreeFormRecognition;
                        _supplierProcessor.Configuration.EnableFreeForm = recognitionSettings.EnableFreeFormRecognition;

                        // Predefined script results, when present, replace running the script, and
                        // they are not passed through the field-reference and sender-field steps
                        // below.
                        if (PredefiniedSupplierScriptResults != null)
                        {
                            _currentDocument.SupplierResults = PredefiniedSupplierScriptResults;
                            container.RecognitionDocument.SupplierResults = PredefiniedSupplierScriptResults;
                        }
                        else
                        {
                            // The script runs with no time-results collector, a timeout argument
                            // of 0 and not as a test run.
                            valreza.TestControls.ScriptTimeResults scriptTimeResults = null;
                            int processScriptTimeout = 0;
                            bool testScriptRun = false;

                            _supplierProcessor.ProcessScript(ocrFileName, scriptTimeResults, processScriptTimeout, testScriptRun);

                            OcrResults.Reinit();
                            // The processor's results from this script run become the supplier
                            // result set for both documents below.
                            var supplierResultSet = _supplierProcessor.Results;

                            //1. Noetige Feldkonstanten
                            AddFieldReferenceToFFResults(supplierResultSet);

                            //2. FF-Erkennungsergebnisse auf die Sender-Belegfelder übertragen
                            AddFFResultsToSenderDocumentFields(supplierResultSet);

                            //3. Damit das ResultSet auch die FF Erkenntnisse hat.
                            _currentDocument.SupplierResults = supplierResultSet;
                            // The same result set object is given to both _currentDocument and the
                            // container's recognition document.
                            container.RecognitionDocument.SupplierResults = supplierResultSet;
                        }

                        //4. Firmennamen-Felder nach Position im Dokument durchnummerieren
                        FixCompanyNameIndexByDocumentPosition("RecCompany", _currentDocument);
                        // Renumbering runs for both the predefined and the script-produced result
                        // sets, and it runs on each of the two documents.
                        FixCompanyNameIndexByDocumentPosition("BillCompany", _currentDocument);

                        //5.
                        FixCompanyNameIndexByDocumentPosition("RecCompany", container.RecognitionDocument);
                        FixCompanyNameIndexByDocumentPosition("BillCompany", container.RecognitionDocument);
                    }
                }
            }
        }

        /// <summary>
        /// Copies 24 free-form result fields onto the sender document fields, for example
        /// BillZipCode onto SenderZipDocument. Each pair is handled on its own, and free-form
        /// fields that have no result are skipped.
        /// </summary>
        private void AddFFResultsToSenderDocumentFields(CaptureThis.Common.Recognition.RecognitionResultSetBase supplierResultSet)
        {
            // Mapping für Vorerkennungsergebnisse auf Beliegfelder
            var ffRecVsDocFieldMapping = new Dictionary<string, string>
            {
               { "AccountNo1", "SenderAccountNo1Document"},
               { "AccountNo2", "SenderAccountNo2Document"},
               { "AccountNo3", "SenderAccountNo3Document"},
               { "AccountNo4", "SenderAccountNo4Document"},
               { "AccountNo5", "SenderAccountNo5Document"},
               { "BankCode1", "SenderBankCode1Document"},
               { "BankCode2", "SenderBankCode2Document"},
               { "BankCode3", "SenderBankCode3Document"},
               { "BankCode4", "SenderBankCode4Document"},
               { "BankCode5", "SenderBankCode5Document"},
               { "BillCity", "SenderCityDocument"},
               { "BillCountry", "SenderCountryDocument"},
               { "BilleMail", "SenderEmailDocument"},
               { "BillIban1", "SenderIban1Document"},
               { "BillIban2", "SenderIban2Document"},
               { "BillIban3", "SenderIban3Document"},
               { "BillIban4", "SenderIban4Document"},
               { "BillIban5", "SenderIban5Document"},
               { "BillCompany", "SenderNameDocument"},
               { "BillPhoneNo", "SenderPhoneDocument"},
               { "BillStreet", "SenderStreetDocument"},
               { "TaxNo", "SenderTaxNoDocument"},
               { "SalesTaxNo", "SenderVatIdDocument"},
               { "BillZipCode", "SenderZipDocument"}
           };

            foreach (var freeformdocmapping in ffRecVsDocFieldMapping)
            {
                AddFFResultsToSenderDocumentField(supplierResultSet, freeformdocmapping.Key, freeformdocmapping.Value);
            }
        }

        private void AddFFResultsToSenderDocumentField(CaptureThis.Common.Recognition.RecognitionResultSetBase supplierResultSet, string freeFormFieldName, string senderDocumentFieldInternalName)
        {
            // The free-form name is matched without regard to case. With no match, FirstOrDefault
            // yields a default pair whose Value is null, which ends the method.
            var ffRecRes = supplierResultSet.Fields.FirstOrDefault(field => string.Equals(field.Key, freeFormFieldName, StringComparison.OrdinalIgnoreCase)).Value;
            if (ffRecRes == null)
                return;

            var senderDocumentField = _fieldService.GetFieldByInternalName(senderDocumentFieldInternalName);
            // The copy is redirected to the sender field, so the free-form result itself keeps its
            // own field identity in the supplier result set.
            var senderDocumentFieldRecRes = ffRecRes.Clone() as CaptureThis.Common.Recognition.RecognitionResult; //veraendert den FFResultat nicht
            if (senderDocumentFieldRecRes == null)
                return;

            // The id, name and internal name are all taken from the sender document field so that
            // the final result is stored under that field.
            senderDocumentFieldRecRes.FieldId = senderDocumentField.Id;
            senderDocumentFieldRecRes.FieldName = senderDocumentField.Name;
            senderDocumentFieldRecRes.InternalFieldName = senderDocumentField.InternalName;
            //Wichtig
            senderDocumentFieldRecRes.Set(ffRecRes.LinkedOcrItem?.Text ?? ffRecRes.Text); //im Original[var] FFRes liefert das LinkedOcrItem die Inf, wie in "ADDR_30Pos"; im Clone erhalten wir dies nicht..

            // The re-targeted copy goes into the final results of _currentDocument only.
            _currentDocument.AddFinalResult(senderDocumentFieldRecRes);
        }

        private void AddFieldReferenceToFFResults(CaptureThis.Common.Recognition.RecognitionResultSetBase supplierResultSet)
        {
            // Each free-form result whose key names a known field gets that field's id and
            // internal name. Results with unknown keys keep their values.
            foreach (var record in supplierResultSet.Fields)
            {
                var field = _fieldService.GetField(record.Key);
                if (field != null)
                {
                    record.Value.FieldId = field.Id;
                    record.Value.InternalFieldName = field.InternalName;
                }
            }
        }

        /// <summary>
        /// Sorts fields starting with the prefix by page, line, top and left, then names them by
        /// that order. For example, three RecCompany fields become RecCompany, RecCompany2 and
        /// RecCompany3, from top to bottom.
        /// </summary>
        private void FixCompanyNameIndexByDocumentPosition(string prefixOfFieldName, RecognitionDocument recognitionDocument)
        {
            try
            {
                var accessFields = recognitionDocument.SupplierResults.Fields.Where(x => x.Value.FieldName.StartsWith(prefixOfFieldName));
                var accessFieldsOrdered = accessFields.OrderBy(x => x.Value.Page)
                                                      .ThenBy(x => x.Value.Line)
                                                      .ThenBy(x => x.Value.Region.Top)
                                                      .ThenBy(x => x.Value.Region.Left)
                                                      .ToArray();

                // A single matching field keeps its name. Renaming starts only when there are at
                // least two.
                if (accessFieldsOrdered.Length > 1)
                {
                    // The ordered array is a separate snapshot, so writing into the Fields
                    // dictionary inside the loop does not disturb the loop.
                    for (int k = 0; k < accessFieldsOrdered.Length; k++)
                    {
                        var item = accessFieldsOrdered[k];

                        var fieldName = prefixOfFieldName;
                        // The first field keeps the bare prefix, and later ones get their 1-based
                        // position as a suffix.
                        if (k >= 1)
                            fieldName += (k + 1).ToString();

                        var result = item.Value;
                        if (result.FieldName != fieldName)
                        {
                            result.FieldName = fieldName;
                            result.OriginalName = fieldName;
                            // The renamed result is also stored in Fields under its new name.
                            recognitionDocument.SupplierResults.Fields[result.FieldName] = result;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Errors during renumbering, such as a result without a region, are logged and the
                // names are left as they were at that point.
                _log.Error(exc);
            }
        }

        public void InitRecognitionPages(RecognitionDocument recognitionDocument)
        {
            // Adds one recognition page for each OCR page that has no entry yet, so pages that
            // already exist keep their data.
            foreach (var ocrPage in recognitionDocument.OcrResults.OcrPages)
            {
                if (recognitionDocument.Pages.ContainsKey(ocrPage.Page))
                    continue;

                var page = new RecognitionPage();
                page.Page = ocrPage.Page;
                // _currentProfile must already be set, because its id is stamped on each new page.
                page.ProfileId = _currentProfile.Id;
                page.RecFromLearningTool = recognitionDocument.Mode == CaptureThis.Common.ManagerMode.LearningTool;
                recognitionDocument.Pages[ocrPage.Page] = page;
            }
        }

        public void ClearOcrPagesToSkip(RecognitionSettings recognitionSettings, RecognitionDocument recognitionDocument)
        {
            // The checker is built from the configured number of top and bottom pages to use.
            var checker = new valreza.Learning.Core.Services.Recognition.PageSkipChecker(recognitionSettings.CountOfTopPagesTosUse,
                                                         recognitionSettings.CountOfBottomPagesTosUse);

            // When no page would be skipped, the method returns early without timing or logging.
            if (!checker.ShouldAnyPagesBeSkipped)
                return;

            var skipStopWatch = new System.Diagnostics.Stopwatch();
            skipStopWatch.Start();

            foreach (var ocrPage in recognitionDocument.OcrResults.OcrPages)
            {
                // MustSkip gets the page number and the total page count, so pages are judged by
                // their place in the whole document.
                if (checker.MustSkip(ocrPage.Page, recognitionDocument.OcrResults.OcrPages.Count))
                {
                    // Skipped pages are emptied but stay in the list, so page numbers and the page
                    // count stay the same for later steps.
                    ocrPage.Clear();

                    ocrPage.FullText = string.Empty;
                }
            }
            skipStopWatch.Stop();
            WriteLog("ClearOcrPagesToSkip: " + HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(skipStopWatch.Elapsed), "Debug");
        }

        //falls nicht im Profil definiert, erst am Ende der Erkennung hier löschen
        private void CleanupHelperFields(RecognitionDocument document, Profile profile)
        {
            // A null result from the profile service is treated as an empty list, which removes
            // both full-text results below.
            var profileService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            IList<int> relevantFieldIdsForProfile = profileService.GetRelevantFieldIdsForProfile(profile) ??
                                                    new List<int>();

            // FullTextPage1 and FullText are removed from the final results unless the profile
            // lists them as relevant fields.
            var fullTextPage1Field = _fieldService.GetFieldByInternalName("FullTextPage1");
            if (fullTextPage1Field != null &&
                !relevantFieldIdsForProfile.Contains(fullTextPage1Field.Id))
            {
                document.RemoveFinalResult(fullTextPage1Field);
            }

            var fullTextField = _fieldService.GetFieldByInternalName("FullText");
            if (fullTextField != null &&
                !relevantFieldIdsForProfile.Contains(fullTextField.Id))
            {
                document.RemoveFinalResult(fullTextField);
            }
        }

        public void InitCaches(Profile profile = null)
        {
            // Uses its own unit of work and commits it after the caches are built. When no profile
            // is given, the default profile is used.
            using (var uow = CreateUnitOfWork())
            {
                var profileService = ServiceFactory.Get<IProfileService>(uow);
                if (profile == null)
                    profile = profileService.GetDefaultProfile();
                InitCaches(uow, profile);
                uow.Commit();
            }
        }

        /// <summary>
        /// The format cache is initialised first and the format cache service is cleared
        /// afterwards. This order is kept here and must be preserved when the steps are changed.
        /// </summary>
        public void InitCaches(IUnitOfWork uow, Profile currentProfile)
        {
            var initSw = new System.Diagnostics.Stopwatch();
            initSw.Start();

            var formatService = ServiceFactory.Get<IFormatService>(uow);
            formatService.InitCache(false);

            //Clear
            var formatCacheService = ServiceFactory.Get<IFormatCacheService>(uow);
            formatCacheService.Clear();

            // Value lists are initialised only for a given profile. With a null profile, only the
            // format caches are handled.
            if (currentProfile != null)
            {
                var valueListSw = new System.Diagnostics.Stopwatch();
                valueListSw.Start();

                var valueListRecognitionService = ServiceFactory.Get<IValueListRecognitionService>(uow);
                valueListRecognitionService.Initialize(currentProfile);

                valueListSw.Stop();
                WriteLog("IValueListRecognitionService.Initialize() in " + HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(valueListSw.Elapsed), "Debug");
            }

            initSw.Stop();
            WriteLog("InitCaches: " + HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(initSw.Elapsed), "Debug");
            // The total time also goes to the debug log, but only when debug output is enabled,
            // which avoids building the message otherwise.
            if (_log.IsDebugEnabled)
            {
                _log.DebugFormat("InitCaches: " + HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(initSw.Elapsed));
            }
        }
	}
}
