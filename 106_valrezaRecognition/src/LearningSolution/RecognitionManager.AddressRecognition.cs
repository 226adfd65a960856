/*
 * Recognizes a document's sender, receiver and personal account by running several recognizers in
 * a fixed order against one RecognitionContainer. RunAddressRecognition is the entry point: it
 * raises the started event, then runs company recognition, client selection, document direction,
 * sender fingerprint resolution and personal account recognition. It then checks the chosen
 * supplier, passes it to training and returns container.Supplier. Instance fields carry state
 * between documents: _currentClient picks which fingerprint hits count, and _supplierProcessor is
 * built lazily and reused by the freeform path. That path builds its processor from files in the
 * directory of the profile's script.
 */
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Data.UnitOfWork;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.Log;
using valreza.CaptureThis.Common;
using Ninject;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using valreza.Learning.Domain.Entities.Addresses.Clients;

using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Enums;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.OrganizationLevel;
using valreza.Learning.Core.IServices.Addresses.Recognition;
using valreza.Learning.Core.IServices.Fingerprints;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Reports;
using valreza.Recognition.Configuration;
using valreza.Learning.Domain.ValueObjects;

using valreza.Learning.Core.IServices.PersonalAccount;
using valreza.CaptureThis.Common.Data;
namespace valreza.Recognition.LearningSolution
{
    public partial class RecognitionManager : ServiceBase, IRecognitionManager
    {
        /// <summary>
        /// Does nothing unless the profile has a supplier number field, the profile enables
        /// freeform recognition and Mode is FreeForm or FreeFormWithPositional. The processor is
        /// built on the first qualifying call and reused after that. If setup throws, the error is
        /// logged as fatal and _supplierProcessor is reset to null. RunSenderFFRecognition still
        /// runs in that case. The only path that skips it is a missing supplier.xml.
        /// </summary>
        private void RunSenderAndReceiverFreeformRecognition(string ocrFileName, RecognitionSettings recognitionSettings,RecognitionContainer container, out Field senderField)
        {
      var clientService = Kernel.Instance.Get<IClientService>();

    // Assigned before any check, so the out parameter is set on every path; it may be null, which
    // ends the method here.
    senderField = clientService.GetSupplierNumberField(container.Profile.Id);
            if (senderField != null) 
            {
               
                if (container.Profile.EnableFreeFormRecognition && (Mode == ManagerMode.FreeForm || Mode == ManagerMode.FreeFormWithPositional))
                {
                    Stopwatch swInit=null;
                    try
                    {
                     swInit = new Stopwatch(); swInit.Start();
                        // The processor's files are found next to the profile's script file. For
                        // example, a script path of ".../scripts/profile.xml" gives directory
                        // ".../scripts", so the fuzzy configuration is
                        // ".../scripts/FuzzyConfig.xml" and the supplier script is
                        // ".../scripts/supplier.xml".
                        if (_supplierProcessor == null)
                        {
                            var scriptService = Kernel.Instance.Get<IScriptService>();
                            string path = scriptService.GetScriptFilePath(container.Profile);
                            string directory = Path.GetDirectoryName(path);
                            if (!Directory.Exists(directory))
                            {
                                // Caught by the catch below, which leaves _supplierProcessor null;
                                // the next call tries to build it again.
                                throw new DirectoryNotFoundException(@"Directory " + directory + " not found");
                            }
                            _supplierProcessor = new ScriptProcessor();
                            _supplierProcessor.FuzzyConfigurationFile = Path.Combine(directory, "FuzzyConfig.xml");
                            
                            var scsupplier = Path.Combine(directory, "supplier.xml");
                            // Without supplier.xml the processor is dropped, every cached script
                            // processor is cleared and _forceScriptUpdate is set. The method then
                            // returns without running freeform recognition.
                            if(!File.Exists(scsupplier))
                            {
                                _log.ErrorFormat("{0} not found! Script must be initialized!", scsupplier);
                                _scriptProcessors.Clear();
                                _supplierProcessor = null;
                                _forceScriptUpdate = true;
                                return;
                            }
                            
                            // Initialize is called only when the settings enable freeform
                            // recognition. Otherwise the processor may have no Configuration,
                            // which is why the null check below creates an empty one before it is
                            // used.
                            if (recognitionSettings.EnableFreeFormRecognition)
                            {
                                _supplierProcessor.Initialize(scsupplier, "","");
                            }
                            if (_supplierProcessor.Configuration == null)
                            {
                                _supplierProcessor.Configuration = new ScriptConfiguration();
                            }
                            // Classification is switched off on this processor, and its
                            // configuration is linked back to _manager.
                            _supplierProcessor.EnableClassification = false;
                            _supplierProcessor.Configuration.MainManager = _manager;
                        }
                        // Clears MatchedSuppliers on every call, including when the processor was
                        // reused, so matches from an earlier document are not carried into this
                        // one.
                        if (_supplierProcessor?.Configuration != null)
                        {
                            _supplierProcessor.Configuration.MatchedSuppliers = null;
                        }
                        swInit.Stop();
                   WriteLog($"Finish initialisation of SupplierProcessor in {swInit.ElapsedMilliseconds}ms", "Debug");
                    
                    }
                    catch (Exception e)
                    {
                        _log.Fatal(e);
                        _supplierProcessor = null;
                       
                    }
                    // Runs even when initialization failed in the catch above, so it can receive a
                    // null _supplierProcessor.
                    Stopwatch sw = new Stopwatch(); sw.Start();
                    RunSenderFFRecognition(ocrFileName, recognitionSettings, container);
                    sw.Stop();
                       
                    WriteLog($"Finish RunSenderFFRecognition in {sw.ElapsedMilliseconds}ms", "Debug");
                }
                
            }
    }
        /// <summary>
        /// The order of steps matters. Company recognition runs before the document direction is
        /// decided, fingerprints are resolved before personal account recognition, and
        /// CheckSupplier runs last so it sees whatever supplier any step assigned. The returned
        /// supplier is container.Supplier, which may come from a pre-assignment, the fingerprint
        /// step or a later step, and may be null.
        /// </summary>
        public valreza.Learning.Domain.Entities.Suppliers.Supplier RunAddressRecognition(string ocrFileName, RecognitionSettings recognitionSettings, IUnitOfWork uow, RecognitionContainer recognitionContainer, IAddressesRecognitionService addressRecognitionService, Profile profile, bool final)
        {
            OnSupplierRecognitionStarted();

            IClientService clientService = Kernel.Instance.Get<IClientService>();
            // The supplier number field may be null; it is passed unchanged to the company and
            // personal account steps.
            Field senderField = clientService.GetSupplierNumberField(recognitionContainer.Profile.Id);
            #region Firma
                var fieldValueTimeSeriesDataService = Kernel.Instance.Get<IFieldValueTimeSeriesDataService>();
                DebugCTTools.WriteLine4Debug("Adressatenerkennung Firma", true);
                AddressRecognitionForCompany(recognitionContainer, fieldValueTimeSeriesDataService, addressRecognitionService, senderField);
            #endregion

        #region Email
            bool EnableEmailRecognition = false;
            var clients = clientService.GetClients();            
            
            // Client selection is considered only when more than one client exists and the profile
            // setting is on (default false). Otherwise _currentClient keeps the value left by
            // earlier calls.
            if (clients.Count > 1)
            {
                EnableEmailRecognition = recognitionContainer.Profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.EnableClientRecognition, false);
                if (EnableEmailRecognition)
                {
                    var emailchanged = false;

                    // A null container client never clears _currentClient; it is only replaced by
                    // a different, non-null client.
                    if (_currentClient != recognitionContainer.Client && recognitionContainer.Client != null)
                    {
                        _currentClient = recognitionContainer.Client;
                        emailchanged = true;
                    }

                }
            }
        #endregion Email
            
        DebugCTTools.WriteLine4Debug("Dokument Ein/Ausgangsrichtung ermitteln und setzen", true);

        var documentInputTypeRecognitionService =Kernel.Instance.Get<IDocumentInputTypeRecognitionService>();
        // Must run after company recognition; the direction it stores is read by later steps.
        documentInputTypeRecognitionService.RecognizeDocumentInputType(recognitionContainer);

        #region Absendererkennung mit Fingerprints
        var doc = recognitionContainer.RecognitionDocument;

            //sonst ggf. Fingerprint-Absender suchen
            if (_currentClient != null)
            {
                // Fingerprint resolution is skipped entirely while _currentClient is null. Each
                // raw match is wrapped, and its client and supplier are loaded only when their ids
                // are positive.
                var suppsender = new List<SupplierFingerprintMatchResultWithEntities>(doc.SupplierFingerprintMatchResults.Count);
                var origsuppresults = doc.SupplierFingerprintMatchResults;
                var supplierservice = Kernel.Instance.Get<ISupplierService>();
                if (origsuppresults.Count>0)
                {//resolve clientids
                    foreach(var origsuppresult in origsuppresults)
                    {
                        

                        var senderitem = new SupplierFingerprintMatchResultWithEntities(origsuppresult);
                        if(senderitem.ClientId>0)
                            senderitem.Client=  clientService.Get(senderitem.ClientId);

                        if(senderitem.SupplierId>0)
                        senderitem.Supplier=supplierservice.GetSupplier(senderitem.SupplierId, true);
                        //for multiclient processes there may be more than 1, check for receiver-client and just take those result, but also take the one, where the fp is defined for all clients
                        senderitem.ClientIdsForGroup = senderitem.Supplier != null ? GetClientIdsForGroup(senderitem.Supplier, supplierservice) : new List<int>();
                        suppsender.Add(senderitem);
                    }
                    // Keeps only hits whose group client ids include the current client. For
                    // example, a supplier with ClientId 0 in a sender group whose members belong
                    // to clients 2 and 5 yields {2, 5} and is kept for client 2. A supplier with
                    // no client and no group yields an empty list and is always dropped.
                    suppsender = suppsender.Where(x => x.ClientIdsForGroup.Contains(_currentClient.Id)).ToList();//Fingerprint dont have to be defined on each client, so all frps defined on clients from which client is a sendergroup from should be available
                  
                }

                if (suppsender.Count>0)
                {
                    // The match is treated as unambiguous when there is one hit, or when every hit
                    // resolves to the same SupplierIdOrParentIfGroup. For example, two
                    // fingerprints of two members of group 7 both resolve to 7, giving one group,
                    // so the group supplier is loaded from the first hit.
                    if (suppsender.Count == 1 || suppsender.GroupBy(x=>x.SupplierIdOrParentIfGroup).Count()==1 )
                    {
                        var senderfrp = suppsender[0];
                        var supplier = supplierservice.GetSupplier(senderfrp.SupplierIdOrParentIfGroup, true);

                        // In PreAssigned mode an existing supplier wins; the fingerprint result is
                        // only logged.
                        if (recognitionContainer.Supplier != null && recognitionContainer.Mode == ManagerMode.PreAssigned)
                        {
                            var log = string.Format("Absender {0} wurde durch {1} erkannt wird aber durch die Vorbelegung mit {2} überschrieben", supplier.FullName, RecognitionSource.Fingerprint, recognitionContainer.Supplier.FullName);
                            WriteLog(log, "Debug");
                        }
                        else
                        {
                            recognitionContainer.Supplier = supplier;
                        }
                        // The fingerprint id is stored as the DocumentSenderFingerprint final
                        // result even when the supplier was not overwritten.
                        var fieldService = Kernel.Instance.Get<IFieldService>();
                        Field field = fieldService.GetFieldByInternalName("DocumentSenderFingerprint");

                        RecognitionResult result = doc.GetOrCreateFinalResult(field);
                        result.Set(senderfrp.FingerprintId);
                        result.RecognitionSource = RecognitionSource.Fingerprint;
                    }
                    else//wir haben mehrere Treffer auf Firmenfingerprints witten in einem dokument
                    {
                        // Hits for different suppliers are not resolved; no supplier is assigned
                        // here. A conflict message is written only when the document holds a
                        // conflict result with external numbers.
                        var conflict = doc?.ConflictResultFromFingerprintSender;
                        if (conflict != null)
                        {
                            try
                            {

                                if (conflict.ConflictResult.ExternalNumbers != null)
                                {



                                    ITranslationService ts = Kernel.Instance.Get<ITranslationService>();


                                    // Distinct fingerprint ids and external numbers are joined
                                    // with commas and passed as the two parameters of the conflict
                                    // message.
                                    string fps = string.Join(",", conflict.ConflictResult.FingerprintIds.Distinct());


                                    string tags = string.Join(",", conflict.ConflictResult.ExternalNumbers.Distinct());
                                    try
                                    {
                                        // Read from _currentProfile, not from the container's
                                        // profile; when true, the debug log also lists each
                                        // fingerprint's regions.
                                        var DebugLogSenderFPRegionData = _currentProfile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.Debug_LogSenderFingerprintRegionsOnConflict, false);

                                        var fingerprintService = Kernel.Instance.Get<IFingerprintService>();
                                        var log = new StringBuilder();
                                        var logall = new StringBuilder();
                                        var trsupplier = ts.Translate(TranslationKeys.Absender);
                                        var trsz = ts.Translate(TranslationKeys.Schluesselwort);
                                        var trgen = ts.Translate(TranslationKeys.Absender_Klassifizierung_Konflikte_p0p1);
                                        var trregion = ts.Translate(TranslationKeys.Region);
                                        string log0 = ts.Translate(ResolveAction.KON_MehrereAbsender + Environment.NewLine);
                                        foreach (var fp in conflict.ConflictResult.FingerprintIds.Distinct())
                                        {
                                            var suppfp = fingerprintService.GetSupplierFingerprint(fp);
                                            var supplierid = fingerprintService.GetSupplierIdByFingerprintId(suppfp.FingerprintId);
                                            var supplier = supplierservice.GetSupplier(supplierid, true);
                                            // Keyword texts are flattened to one line: CR, LF and
                                            // tab become spaces and semicolons are removed. For
                                            // example, "ACME\r\nLtd;" becomes "ACME Ltd".
                                            var foundkwsList = suppfp.Data.Combinations.Select(x => x.RelatedItem.Text.Replace("\r\n", " ").Replace("\r", " ").Replace("\n", " ").Replace("\t", " ").Replace(";", "")).ToList();
                                            var foundregionsList = suppfp.Data.Combinations.Select(x => x.Region.ToString()).ToList();
                                            var foundkws = string.Join(", ", foundkwsList);
                                            // The bracket shows MustMatchCount against the number
                                            // of combinations, for example (2/3).
                                            log.AppendLine($"{trsupplier}: {supplier.FullName} FP: {fp} {trsz}: {foundkws} ({suppfp.Data.MustMatchCount}/{foundkwsList.Count})");
                                            logall.AppendLine($"{trsupplier}: {supplier.FullName} FP: {fp} {trsz}: {foundkws} ({suppfp.Data.MustMatchCount}/{foundkwsList.Count})");
                                            if (DebugLogSenderFPRegionData)
                                            {
                                                logall.AppendLine(trregion + ": " + string.Join(", ", foundregionsList));
                                            }
                                        }
                                        WriteLog(logall.ToString(), "Debug");
                                        // The translated multiple-senders header is prepended to
                                        // the per-fingerprint lines; the combined text becomes the
                                        // detail text of the conflict entry.
                                        log0 = log.Insert(0, log0).ToString();

                                        
                                        // Logged at Error level when a client is known or this is
                                        // the final pass; otherwise at Debug level, so a non-final
                                        // pass without a client does not report an error.
                                        if (recognitionContainer.Client != null || final)
                                        {
                                            WriteLog(recognitionContainer, trgen, "Error", new[] { tags, fps }, "KON", log0);
                                        }
                                        else
                                        {
                                            WriteLog(recognitionContainer, trgen, "Debug", new[] { tags, fps }, "KON", log0);
                                        }
                                    }
                                    catch (Exception exc)
                                    { _log.Error(exc); }

                                }
                            }
                            catch (Exception ex) { _log.Error(ex); }
                        }
                    }                   
                }
            }
            #endregion
            #region Personenkonto

            DebugCTTools.WriteLine4Debug("Adressenermittlung Personenkonto", true);
            // Needs container.Client, which was set earlier in this flow; without a client only
            // warnings are logged.
            AddressRecognitionForPersonalAccount(recognitionContainer, addressRecognitionService, senderField);         
            #endregion

            #region Check Supplier Settings after finding something
            // The returned supplier is ignored here. The call matters for its side effect: it can
            // turn off EnableFreeFormRecognition in recognitionSettings.
            CheckSupplier(recognitionSettings, recognitionContainer);
            #endregion Check Supplier Settings after finding something

            // Training data is written only when OCR results exist, and it receives
            // container.Supplier, which may be null.
            if (doc.OcrResults != null)
            {
                SetSupplierAndFingerprintForTraining(recognitionContainer, recognitionSettings, recognitionContainer.Supplier);
            }
            OnSupplierRecognitionCompleted();
            return recognitionContainer.Supplier;
        }

        /// <summary>
        /// Collects the supplier's own client, the clients of every member of its parent sender
        /// group and, for a sender group, the clients of its members. Duplicates and non-positive
        /// ids are removed. For example, ClientId 3 with a parent group whose members have clients
        /// 3, 4 and 0 gives [3, 3, 4, 0] and then [3, 4].
        /// </summary>
        public List<int> GetClientIdsForGroup(Supplier supplier, ISupplierService supplierService)
        {
            List<int> clients = new List<int>();
            if (supplier.ClientId > 0)
                clients.Add(supplier.ClientId);
            if (supplier.ParentSendergroupId > 0)
            { clients.AddRange(supplierService.GetSuppliersInGroup(supplier.ParentSendergroupId).Select(x => x.ClientId)); }

            if (supplier.IsSenderGroup)
            {

                clients.AddRange(supplierService.GetSuppliersInGroup(supplier.Id).Select(x=>x.ClientId));
            }

            var results = clients.Distinct().Where(x => x > 0).ToList();
            return results;
        }

        /// <summary>
        /// Acts only when both the safe company result and the DocumentInputType result are Valid,
        /// and expects both results to exist. Incoming writes the receiver organizations from the
        /// company, outgoing writes the sender from the company, and any other text writes nothing.
        /// </summary>
        private static void SetReceiverOrSenderByCompanyAndDocumentInputType(
            RecognitionContainer container)
        {
            RecognitionResult resultSafeCompany = container.RecognitionDocument.GetFinalResultByInternalName("CompanyOrganizationvalreZa3");
            RecognitionResult resultIncommingFlag = container.RecognitionDocument.GetFinalResultByInternalName("DocumentInputType"); 
          
            if (resultSafeCompany.Validity.State ==(ValidityState.Valid) && resultIncommingFlag.Validity.State == (ValidityState.Valid))
            {
                string log = "Use safe DocumentInputType=" + resultIncommingFlag.Text ;
                DebugCTTools.WriteLine4Debug(log, true);
                Kernel.Instance.Get<ILogService>().WriteLog(container, log);
                IResultsToDocumentWriterFactory resultsToDocumentWriterFactory=Kernel.Instance.Get<IResultsToDocumentWriterFactory>();
                IResultsToDocumentWriter resultsToDocumentWriter =resultsToDocumentWriterFactory.CreateWriter(container);
                
                
                if (resultIncommingFlag.Text.IsIncoming())
                {
                    resultsToDocumentWriter.WriteReceiverOrganizationvalreZasFromCompany();
                }
                else if (resultIncommingFlag.Text.IsOutgoing())
                {
                    resultsToDocumentWriter.WriteSenderFromCompany();
                }
            }
        }
        /// <summary>
        /// Logs whether a supplier was assigned and reports a client mismatch. It can only turn
        /// freeform recognition off in the settings, never on. Exceptions in this part are logged
        /// and do not stop the method, which returns container.Supplier.
        /// </summary>
        Supplier CheckSupplier(RecognitionSettings recognitionSettings,RecognitionContainer container)
        {
            Supplier supplier = null;
            try
            {
                supplier = container.Supplier;
                string txt = supplier != null ? "Absender '" + supplier.FullName + "' wurde zugewiesen." : "Absender wurde nicht zugewiesen!";
                WriteLog(txt, "Debug");
                // A mismatch is reported unless the supplier is a sender group with no client. For
                // example, ClientId 0 with IsSenderGroup true is accepted, while ClientId 0 on an
                // ordinary supplier is reported when the container's ClientId is nonzero.
                if (supplier != null && supplier.ClientId != container.ClientId  && (supplier.ClientId > 0 || ! supplier.IsSenderGroup))
                { _log.ErrorFormat("supplier.ClientId {0} != {1} container.ClientId ", supplier.ClientId, container.ClientId); }
                // Freeform stays enabled only if it was enabled and the supplier does not disable
                // it.
                if (supplier != null)
                    recognitionSettings.EnableFreeFormRecognition = recognitionSettings.EnableFreeFormRecognition && !supplier.DisableFreeFormRecognition;
            }
            catch (Exception ex)
            {

                WriteLog(ex.ToString(), "Error");
            }
            if (supplier != null && supplier.IsSenderGroup)
            {
                // For sender groups, the supplier id written as text must equal
                // CustomerSupplierNumber; otherwise an attached debugger is stopped once.
                if ((supplier.Id.ToString() ?? "") != supplier.CustomerSupplierNumber)
                {
                    DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("SupplierId muss bei Absendergruppen der Absendernummer ensprechen!");
                }
            }
            return supplier;
        }

        /// <summary>
        /// Runs the address recognizers only when the container has a client. Which ones run
        /// depends on the profile's PossibleDocumentInputTypes setting (default Incoming): receiver
        /// recognition for outgoing documents, sender recognition for incoming ones, and both for
        /// IncomingAndOutgoing. Personal account recognition then runs in every case with a client.
        /// </summary>
        private void AddressRecognitionForPersonalAccount(RecognitionContainer container, IAddressesRecognitionService addressRecognition, Field senderField)
        {
            WriteLog("Starte Erkennung des Personenkontos.", "Info");

            if (container.Client != null)
            {

                var sw = new Stopwatch();
                sw.Start();




                // Every recognizer call below searches creditor, debitor and form addresses.
                List<OrganizationvalreZaAddressType> types = new List<OrganizationvalreZaAddressType>();
                types.Add(OrganizationvalreZaAddressType.Creditor);
                types.Add(OrganizationvalreZaAddressType.Debitor);
                types.Add(OrganizationvalreZaAddressType.Formular);

                PossibleDocumentInputTypes pdt = container.Profile.GetCustomSettingValue<PossibleDocumentInputTypes>(ProfileCustomSettingConstants.PossibleDocumentInputTypes, PossibleDocumentInputTypes.Incoming);
                if (pdt == PossibleDocumentInputTypes.Outgoing || pdt == PossibleDocumentInputTypes.IncomingAndOutgoing)
                {
                    var isComp = IsReceiverACompany(container);
                    // A null answer means unknown, so receiver recognition runs unless the
                    // receiver is known to be a company.
                    if (!isComp.HasValue || isComp.GetValueOrDefault() == false)
                    {
                        RunReceiverRecognition(container, addressRecognition, types);
                    }
                }
                if (pdt == PossibleDocumentInputTypes.Incoming || pdt == PossibleDocumentInputTypes.IncomingAndOutgoing)
                {
                    var isCredRec = IsReceiverAPersonalAccount(container);
                    // Sender recognition is skipped only when the receiver is already known to be
                    // a personal account.
                    if (!isCredRec.HasValue || isCredRec.GetValueOrDefault() == false)
                    {
                        RunSenderRecognition(container, senderField, addressRecognition, types);
                    }

                }

                var PersonalAccountservice = Kernel.Instance.Get<IPersonalAccountService>();

                PersonalAccountservice.RecognizePersonalAccount(container);


                sw.Stop();
                WriteLog("Benötigte Zeit: {0} in {1}ms", new[]
                    {
                            "Erkennung des Personenkontos",
                            sw.ElapsedMilliseconds.ToString()
                        }, "Debug");
            }
            else
            {
                WriteLog("Personenkonto kann ohne Firma nicht erkannt werden.", "Warning");
            }

            // Checked even when there was no client, so that case also logs the account as not
            // recognized.
            var resultPersonalAccount = container.RecognitionDocument.GetFinalResultByInternalName("PersonalAccount");

            if (resultPersonalAccount != null && !string.IsNullOrEmpty(resultPersonalAccount.Text))
            {
                WriteLog("Personenkonto '" + resultPersonalAccount.Text + "' wurde erkannt.", "Success");
            }
            else
            {
                WriteLog("Personenkonto wurde nicht erkannt.", "Error");
            }
        }
    }
}
