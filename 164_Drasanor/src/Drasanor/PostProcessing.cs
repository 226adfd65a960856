/*
 * Runs the post-recognition checks for one RecognitionDocument and decides whether it may run
 * dark. Process first normalizes raw search fields into order, project and cost centre values. It
 * then runs a fixed chain of checks whose results are ANDed into one safe flag, except the order
 * check and the exemption certificate check. The checks pass values to each other through the
 * document's fields and through out parameters: the order check yields whether BestellnummerAX is
 * safe, and the tax group check yields the reverse-charge flag used by the amount check. When
 * every counted check passes, the profile's custom settings run on a translated container. A
 * barcode pattern may still raise the document to dark, and a document that ends all safe and dark
 * is recorded for later duplicate checks.
 */
namespace Drasanor
{
    using System;
    using System.Collections.Generic;
    using System.Data.Common;
    using System.Data.SqlClient;
    using System.Linq;
    using System.Text.RegularExpressions;

    using valreza.CaptureThis.Common;
    using valreza.CaptureThis.Common.Assemblies;
    using valreza.CaptureThis.Common.Recognition;
    using valreza.CaptureThis.Common.Addresses;
    using valreza.AF.Common;
    using valreza.AF.Common.IoC_Kernel;
    using valreza.AF.Common.Extensions;
    using valreza.AF.Common.Logging;
    using valreza.CompletionV2.Services;
    using valreza.Data;
    using valreza.DocumentTranslation;
    using valreza.Learning.Core.IServices;
    using valreza.Learning.Core.IServices.Addresses;
    using valreza.Learning.Core.IServices.Log;
    using valreza.Learning.Core.IServices.Programmability;
    using valreza.Learning.Core.Services;
    using valreza.Learning.Domain.ValueObjects.Recognition;
    using valreza.Workflow.Core;
    using valreza.Learning.Data.IRepositories;
    using valreza.Learning.Data.Repositories;
    using valreza.Learning.Domain.ValueObjects.ValueLists;
    using valreza.Learning.Domain.Entities.DuplicateCheck;
    using valreza.Learning.Domain.Entities.Recognition;
    using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
    using valreza.AF.Data;
    using Ninject;
    using valreza.Learning.Core.Services.Addresses;
    using valreza.Learning.Domain.ValueObjects.Addresses;
    using valreza.Learning.Domain.Entities.Profiles;
    using Drasanor.Services;
    using Drasanor.Normalization;
    using ManagerMessage = valreza.Learning.Domain.Entities.Log.LogEntryType;

    /// <summary>
    /// Validates fields, calculates VAT and runs the custom settings.
    /// </summary>
    [Programmability("Validierungen für den Drasanor Prozess")]
    public class PostProcessing : ProgrammabilityBase, valreza.Learning.Core.IServices.Programmability.IPostProcessing
    {
        #region Fields

        /// <summary>
        /// Engine logging.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(PostProcessing));

        /// <summary>
        /// The document under validation. It is written only through the Document setter, so the
        /// base initialization runs, and every check reads it directly.
        /// </summary>
        private RecognitionDocument _document = null;

        /// <summary>
        /// The profile passed to Process. The checks read its name and custom settings (invoice
        /// date age, tax group switches, verbose logging), so it must be assigned before any of
        /// them runs.
        /// </summary>
        private Profile _profile = null;
        #endregion

        /// <summary>
        /// Gets or sets RecognitionDocument
        /// </summary>
        #region Properties
        public RecognitionDocument Document
        {
            get
            {
                return _document;
            }

            set
            {
                // Initialize runs only when a different reference is assigned. Assigning the same
                // document again leaves the base state as it was, and assigning null after a
                // document passes null to Initialize.
                if (_document != value)
                {
                    _document = value;
                    this.Initialize(value);
                }
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Method for the custom code in PostProcessing
        /// </summary>
        public void Process(RecognitionDocument recognitionDocument, valreza.Learning.Domain.Entities.Profiles.Profile profile)
        {
            // Everything below runs in one try. An exception in any step skips all later steps,
            // including one from normalization or the supplier check, which have no catch of their
            // own. It is only written to the document log, and AllSafe keeps the value it had
            // before this call.
            try
            {
                //optional: bei Drasanor müssen zwei Fixes vor dem Start gemacht werden
                IoC_Kernel.Kernel.Instance.Rebind<IDuplicateRecordService>().To<DuplicateRecordService>();
                // Process itself resolves IDuplicateRecordService further down when recording a
                // dark document, so both rebinds must happen before anything is resolved.
                IoC_Kernel.Kernel.Instance.Rebind<IDuplicateRecordRepository>().To<DuplicateRecordRepository>();
                //Autoupdater
                valreza.VersionUpdater.VersionUpdates.DrasanorUpdater update = new valreza.VersionUpdater.VersionUpdates.DrasanorUpdater();
                // The updater runs on every call, before any field is read. If it throws, the
                // outer catch logs the exception and no validation runs at all.
                update.ExecuteUpdate();

                // _profile is assigned before the Document setter and before every check, because
                // the invoice date, tax group and amount checks read its settings.
                this._profile = profile;
                this.Document = recognitionDocument;
                // The currency is filled from the receiver's mandant row only when DebitorNumber
                // is set and Währung is still empty. It runs before normalization and before any
                // check.
                this.SetDefaultCurrency();

                //Normalize fields and write to completion fields
                this.NormalizeFieldsAndWriteToCompletionFields(this._profile);
                // The flag starts true, and each counted check ANDs its result into it. One
                // failure is enough to keep the document away from the custom settings and from
                // AllSafe, while the remaining checks still run and log.
                bool recognitionDocumentIsSafe = true;
                bool tempResult;
                string doctype;
                // The document type check may clear a type that is not allowed for the recognized
                // Debitor. Its out parameter is passed on to the order check.
                tempResult = this.ValidateDoctype(out doctype);
                recognitionDocumentIsSafe = (tempResult && recognitionDocumentIsSafe);
                if (!tempResult)
                {
                    this.WriteLog("Fehler in der Dokumenttyp Validierung", ManagerMessage.Error);
                }

                // axIsSafe is the out result of the order check: it is true when the
                // BestellnummerAX value was confirmed. It is passed to both the receiver check and
                // the amount check.
                bool axIsSafe = false;
                tempResult = this.ValidatePurchaseOrderAndProject(doctype,out axIsSafe);
                // The order check's return value only decides this warning. Unlike the other
                // checks, it is not ANDed into the safe flag.
                if (!tempResult)
                {
                    this.WriteLog("Fehler in der Bestell/Projektnummern Validierung", ManagerMessage.Warning);
                }

                // The supplier check runs after the order check, which may already have
                // overwritten Kreditor from the order's supplier and set its source to Database.
                // It runs before the tax group and invoice number checks, both of which read
                // Kreditor.
                tempResult = this.ValidateSupplier();
                recognitionDocumentIsSafe = (tempResult && recognitionDocumentIsSafe);
                if (!tempResult)
                {
                    this.WriteLog("Fehler in der Absender/Kreditoren Validierung", ManagerMessage.Error);
                }

                // The receiver check receives axIsSafe, so a missing DebitorNumber is tolerated
                // when BestellnummerAX is safe and the mandant can be taken from the order.
                tempResult = this.ValidateReceiver(axIsSafe);
                recognitionDocumentIsSafe = (tempResult && recognitionDocumentIsSafe);
                if (!tempResult)
                {
                    this.WriteLog("Fehler in der Empfänger/Mandanten Validierung", ManagerMessage.Error);
                }

                bool isReverseCharge;
                // isReverseCharge comes from the client-specific tax group check. It drives both
                // the amount check and the exemption certificate check further down.
                tempResult = this.ValidateTaxGroup(out isReverseCharge);
                recognitionDocumentIsSafe = (tempResult && recognitionDocumentIsSafe);
                if (!tempResult)
                {
                    WriteLog("Fehler in der MWST Gruppen Validierung", ManagerMessage.Error);
                }

                tempResult = this.ValidateInvoiceDate();
                recognitionDocumentIsSafe = (tempResult && recognitionDocumentIsSafe);
                if (!tempResult)
                {
                    this.WriteLog("Fehler in der Rechnungsdatums Validierung", ManagerMessage.Error);
                }

                // The invoice number result is kept in its own variable because it later decides
                // whether the barcode pattern check may run at all.
                bool invoiceNumberIsValid = this.ValidateInvoiceNumber();
                recognitionDocumentIsSafe = (invoiceNumberIsValid && recognitionDocumentIsSafe);
                if (!invoiceNumberIsValid)
                {
                    this.WriteLog("Fehler in der Rechnungsnummern Validierung", ManagerMessage.Error);
                }

                // The amount check comes after the tax group check because it needs the
                // reverse-charge flag, and it also receives axIsSafe. In one named profile, a safe
                // BestellnummerAX replaces all amounts with zero.
                tempResult = this.ValidateTaxRateAndAmount(isReverseCharge,axIsSafe);
                recognitionDocumentIsSafe = (tempResult && recognitionDocumentIsSafe);
                if (!tempResult)
                {
                    this.WriteLog("Fehler in der Betrags Validierung", ManagerMessage.Error);
                }

                if (isReverseCharge)
                {
                    // The exemption certificate is checked only for reverse charge. A failure is
                    // logged at Info level and leaves the safe flag untouched, so an expired
                    // certificate alone does not block the document.
                    bool reverseChargeValid = this.CheckReverseChargeExpirationDate();
                    if (!reverseChargeValid)
                    {
                        this.WriteLog("Fehler in der §13b/§19a Validierung. Die Freistellungsbescheinigung ist nicht mehr gültig! (Betrifft Volldurchläufe nicht)", ManagerMessage.Info);
                    }
                }

                // The contact check also counts towards the safe flag. It writes Ansprechpartner
                // only when the contact found differs from the receiver's current one.
                tempResult = this.ValidateContact();
                recognitionDocumentIsSafe = (tempResult && recognitionDocumentIsSafe);
                if (!tempResult)
                {
                    this.WriteLog("Fehler in der Ansprechpartner Validierung", ManagerMessage.Error);
                }

                // The custom settings run only when every counted check passed.
                // CustomSettingsExecuted is set in the else branch as well as after a successful
                // run, so it stays unset only when the translation or the settings threw.
                if (recognitionDocumentIsSafe)
                {
                    try
                    {
                        RecognitionDocumentToDocumentContainer translator = new RecognitionDocumentToDocumentContainer();

                        // The settings run on the container, not on the document. Changes they
                        // make reach the document only through WriteBackToRecognitionDocument
                        // below, so the translate, run and write-back order must be kept.
                        DocumentContainer container = translator.Translate(recognitionDocument, profile);
                        // notwendig für LV-3164 oder 3178
                        ICustomSettingProcessor customSettingProcessor = Kernel.Instance.Get<ICustomSettingProcessor>();
                        valreza.CaptureThis.Common.CaptureIntelligence.CustomSettingReaction reaction = customSettingProcessor.RunCustomSettings("PostRecognition", 4, container);

                        translator.WriteBackToRecognitionDocument(container, recognitionDocument);
                        recognitionDocument.CustomSettingsExecuted = true;
                    }
                    catch (Exception ex)
                    {
                        // A failure here goes to the engine log only, not to the document log, and
                        // it does not change the safe flag.
                        _log.Error(ex);
                    }
                }
                else
                {
                    recognitionDocument.CustomSettingsExecuted = true;
                    this.WriteLog("Prüfung auf Volldurchlauf wird nicht durchgeführt da nicht alle Werte sicher sind!", ManagerMessage.Warning);
                }

                // AllSafe mirrors the combined flag at this point. The barcode branch below may
                // still raise it to true even though a check failed.
                recognitionDocument.AllSafe = recognitionDocumentIsSafe;
                // Barcode patterns are consulted only when the invoice number passed its source
                // and duplicate checks. A document that failed that check therefore cannot end up
                // AllSafe.
                if (invoiceNumberIsValid)
                {
                    // A document that is already all safe and allowed to run dark skips the
                    // pattern check. Within this method, CanProcessDark is set only in the barcode
                    // branch.
                    var documentCanProcessDark = recognitionDocument.AllSafe && recognitionDocument.CanProcessDark;
                    if (documentCanProcessDark)
                    {
                        this.WriteLog("Dokument wird nicht auf Barcodemuster geprüft da es bereits dunkel durchlaufen kann.", ManagerMessage.Info);
                    }
                    else
                    {
                        bool canBarcodeRunThrough = new valreza.Recognition.LearningSolution.BarcodeProcessingHelper().CanBarcodeRunThrough(recognitionDocument, profile);

                        // A matching barcode pattern overrides failed checks, but only when
                        // Belegdatum holds a DateTime, because recording the dark document below
                        // casts that value.
                        if (canBarcodeRunThrough && this.GetFieldValue("Belegdatum") is DateTime)
                        {
                            recognitionDocument.AllSafe = true;
                            recognitionDocument.CanProcessDark = true;
                        }
                        else
                        {
                            this.WriteLog("Dokument darf nicht über Barcodemuster durchlaufen.", ManagerMessage.Info);
                        }
                    }
                }
                else
                {
                    this.WriteLog("Dokument wird nicht auf Barcodemuster geprüft da die Rechnungsnummer nicht validiert werden konnte.", ManagerMessage.Info);
                }

                if (recognitionDocument.AllSafe)
                {
                    // The record for later duplicate checks is written only for documents that are
                    // both all safe and dark.
                    if (recognitionDocument.CanProcessDark)
                    {
                        IDuplicateRecordService duplicateRecordService = Kernel.Instance.Get<IDuplicateRecordService>();

                        valreza.Learning.Domain.Entities.DuplicateCheck.DuplicateRecord duplicateRecord = new valreza.Learning.Domain.Entities.DuplicateCheck.DuplicateRecord();
                        duplicateRecord.ArchiveId = recognitionDocument.ArchiveId;
                        // This cast needs Belegdatum to be a DateTime. The barcode branch checks
                        // that explicitly, and an all-safe result from the checks means
                        // ValidateInvoiceDate succeeded with its own DateTime cast.
                        duplicateRecord.DocumentDate = (DateTime)this.GetFieldValue("Belegdatum");
                        duplicateRecord.DocumentNumber = (this.GetFieldValue("Belegnummer")?.ToString() ?? "");
                        duplicateRecord.EntryCreationDate = DateTime.Now;
                        var grossAmount = this.GetFieldValue("Bruttobetrag") as decimal?;
                        // A missing or non-decimal Bruttobetrag is stored as 0 instead of failing.
                        // For example, a text value gives null from the as-cast, and
                        // GetValueOrDefault yields 0.
                        duplicateRecord.TotalAmount = grossAmount.GetValueOrDefault();
                        duplicateRecord.Barcode = this.GetBarcode();
                        // The supplier key comes from SupplierRefId, not from the Kreditor field.
                        // A missing supplier key, like a missing Belegnummer, is stored as an
                        // empty string.
                        duplicateRecord.Kreditor = (this.GetFieldValue("SupplierRefId")?.ToString() ?? "");
                        duplicateRecord.ClientNumber = this.ExternalClientNumber;
                        duplicateRecordService.Insert(duplicateRecord);

                        this.WriteLog("Das Dokument wurde auf dunkel geschaltet (Regeln und Postprocessing)", ManagerMessage.Success);
                    }
                    else
                    {
                        this.WriteLog("Das Dokument wurde über die Benutzereinstellungen nicht auf dunkel geschaltet", ManagerMessage.Error);
                    }

                    this.WriteLog("Dokument konnte vollständig validiert werden", ManagerMessage.Success);
                }
                else
                {
                    this.WriteLog("Dokument konnte nicht vollständig validiert werden", ManagerMessage.Error);
                }
            }
            catch (Exception ex)
            {
                // The full exception text goes to the document log and nothing is rethrown, so the
                // caller cannot tell a crash from a failed validation.
                this.WriteLog(ex.ToString(), ManagerMessage.Error);
            }
        }

        /// <summary>
        /// Datum 'Benutzerdefinition: Reverse-Charge Bescheinigung gültig bis' in 'ReverseChargeExpirationDate' muss vor heutigem Datum liegen.
        /// </summary>
        /// <returns>
        /// True, if Datum 'Benutzerdefinition: Reverse-Charge Bescheinigung gültig bis' in 'ReverseChargeExpirationDate' vor heutigem Datum liegt.
        /// </returns>
        private bool CheckReverseChargeExpirationDate()
        {
            try
            {
                // GetSenderNumber comes from the base class. Its result, together with the
                // document's client id, identifies whose exemption certificate is checked.
                string senderNumber = GetSenderNumber();

                SenderReverseChargeHelper senderReverseChargeHelper = new SenderReverseChargeHelper();
                // The warning lead time is read from CompletionSession's chosen profile, not from
                // the profile passed to Process, and defaults to 10 days when the setting is
                // absent.
                int amountOfDaysToWarnBeforeExpiration = CompletionSession.Instance.ChosenProfile
                    .GetCustomSettingValue(valreza.CaptureThis.Common.Profiles.ProfileCustomSettingConstants.SENDER_REVERSE_CHARGE_DAYS_TO_WARN_BEFORE_EXPIRATION, 10);
                SenderReverseChargeHelper.CheckResult result = senderReverseChargeHelper.Check(_document.ClientId, senderNumber, amountOfDaysToWarnBeforeExpiration);

                IFieldService fieldService = Kernel.Instance.Get<IFieldService>();
                Field reverseChrgFreistellunsbisField = fieldService.GetFieldByInternalName("SenderReverseChargeDateOfExpiration");
                ValidityContainer validity = ValidityContainer.SafeByDatabase;
                validity.Message = result.Message;
                // The expiry date and the helper's message are written to
                // SenderReverseChargeDateOfExpiration with database validity, whether or not the
                // check succeeded.
                base.SetFieldValue(reverseChrgFreistellunsbisField, result.DateOfExpiration.ToString(), result.DateOfExpiration, false, validity);

                // Only the helper's Successful flag decides the result. Any exception, including
                // one from the field lookup, is logged with its message only and returns false.
                if (result.Successful)
                {
                    this.WriteLog(result.Message, ManagerMessage.Success);
                    return true;
                }
                else
                {
                    this.WriteLog(result.Message, ManagerMessage.Error);
                }
            }
            catch (Exception ex)
            {
                this.WriteLog(ex.Message, ManagerMessage.Error);
            }

            return false;
        }

        /// <summary>
        /// Validiert den Empfänger anhand des Feldes DebitorNumber und gegebenenfalls des Mandanten aus AX.
        /// </summary>
        /// <returns>True, if receiver is validated.</returns>
        private bool ValidateReceiver(bool axIsSafe)
        {
            try
            {
                var fieldService = base.ServiceFactory.Get<IFieldService>();

                Field debitorNumberField = fieldService.GetFieldByInternalName("DebitorNumber");

                // The receiver is read from DebitorNumber, but any correction below is written to
                // the Debitor field.
                RecognitionResult debitorNumberRecognitionResult = _document.GetOrCreateFinalResult(debitorNumberField);

                // The non-short-circuit | evaluates both sides, which changes nothing here. The
                // block is entered when a DebitorNumber was recognized or when BestellnummerAX is
                // safe; for example, an empty DebitorNumber with axIsSafe true still enters and
                // relies on the mandant lookup.
                if (!string.IsNullOrEmpty(debitorNumberRecognitionResult.Text) | axIsSafe)
                {
                    if (!string.IsNullOrEmpty(debitorNumberRecognitionResult.Text)) this.WriteLog(string.Format("Empfänger erkannt: {0}", debitorNumberRecognitionResult.Text), ManagerMessage.Success);
                    // For receivers 300 and 400, any Projektnummer result is reset before the
                    // mandant lookup.
                    if (debitorNumberRecognitionResult.Text == "300" || debitorNumberRecognitionResult.Text == "400")
                    {
                        var field= fieldService.GetField("Projektnummer");
                        this._document.ResetResult(field);
                    }

                    var bestellnummerAX = GetFieldValueAsString("BestellnummerAX");
                    // The mandant lookup runs when the order check marked BestellnummerAX safe, or
                    // when any BestellnummerAX value is present even though it was not marked
                    // safe. Otherwise the recognized receiver is accepted as it is.
                    if (axIsSafe || !string.IsNullOrWhiteSpace(bestellnummerAX))
                    {
                        AXManager axMgr = new AXManager();
                        axMgr.Intialize(null, this);
                        // AXManager is initialized with this instance, so it reads the current
                        // document's fields. An empty answer logs a warning and ends in false,
                        // even when a DebitorNumber was recognized.
                        string m = axMgr.GetMandantFromAX();
                        if (!string.IsNullOrWhiteSpace(m))
                        {
                            // Example: DebitorNumber 250 with mandant 200 from the lookup writes
                            // 200 into Debitor, while equal values only mark Debitor safe. Both
                            // cases return true.
                            if (m != debitorNumberRecognitionResult.Text)
                            {
                                this.WriteLog(string.Format("Empfänger wird durch Wert aus AX '{0}' überschrieben!", m), ManagerMessage.Info);
                                this.SetFieldValue("Debitor", m);
                                this.SetFieldToSafe("Debitor");
                                return true;
                            }
                            else
                            {
                                this.SetFieldToSafe("Debitor");
                                return true;
                            }

                        }
                        else
                        {
                            this.WriteLog(string.Format("Kein Mandant für die AX Bestellnummer '{0}' gefunden!", bestellnummerAX), ManagerMessage.Warning);
                        }
                    }
                    else
                    {
                        // With no BestellnummerAX at all, a recognized DebitorNumber is accepted
                        // and Debitor is marked safe.
                        this.SetFieldToSafe("Debitor");
                        return true;
                    }
                }
                else
                {
                    // In Completion mode a missing receiver is not logged, but it still fails.
                    if (!(_document.Mode == ManagerMode.Completion))
                    {
                        this.WriteLog("Empfänger nicht erkannt!", ManagerMessage.Error);
                    }


                }
            }
            catch (Exception e)
            {
                // Exceptions are logged with their full text and end in false, like every path
                // that did not mark Debitor safe.
                this.WriteLog(e.ToString(), ManagerMessage.Error);
            }

            return false;
        }

        /// <summary>
        /// Validiert den Dokumenttyp. Für bestimmte Empfänger sind nur Rechnung und Gutschrift gültig.
        /// </summary>
        /// <returns>True, wenn Dokumenttyp gültig ist</returns>
        private bool ValidateDoctype(out string doctype)
        {
            // The out value is assigned first because the early return below leaves the method
            // before any other statement.
            doctype = null;
            bool findForLocalClient = Document.ClientId == Constants.VDE_ClientId;

            // GetFinalResult may return null. A null or empty Dokumenttyp fails at once, and
            // nothing is marked safe.
            RecognitionResult docTypeRecognitionResult = _document.GetFinalResult("Dokumenttyp");

            if (docTypeRecognitionResult == null || docTypeRecognitionResult.IsEmpty)
            {
                this.WriteLog("Kein Dokumenttyp gefunden", ManagerMessage.Error);
                return false;
            }

            RecognitionResult debitorRecognitionResult = _document.GetFinalResult("Debitor");

            bool isLuxembourg = false;
            bool isCorrect = true;
            if (debitorRecognitionResult != null)
            {
                // The Debitor text is compared as a string against the fixed list, and only these
                // receivers are limited to RECHNUNG or GUTSCHRIFT, compared without case. Example:
                // Debitor 300 with type Lieferschein fails, while Debitor 100 accepts any type.
                isLuxembourg = (new string[] { "200", "250", "260", "261", "300", "400", "500", "510" }).Contains(debitorRecognitionResult.Text);
            }

            if (isLuxembourg)
            {
                isCorrect = string.Equals(docTypeRecognitionResult.Text, "RECHNUNG", StringComparison.InvariantCultureIgnoreCase) || string.Equals(docTypeRecognitionResult.Text, "GUTSCHRIFT", StringComparison.InvariantCultureIgnoreCase);
            }

            // The | evaluates both sides. The type is accepted when the receiver is not in the
            // list or the type matched; it is then marked safe by completion, and the log text
            // depends on whether the value came from sender training.
            if (!isLuxembourg | isCorrect)
            {
                docTypeRecognitionResult.Validity = valreza.CaptureThis.Common.Recognition.ValidityContainer.SafeByCompletion;
                string format = docTypeRecognitionResult.RecognitionSource == RecognitionSource.SenderTraining ? "Dokumenttyp sicher {0}" : "Dokumenttyp '{0}' wurde aus Script erkannt.";
                string msg = string.Format(format, docTypeRecognitionResult.Text);
                this.WriteLog(msg, ManagerMessage.Success);
            }
            else
            {
                string formatString = "Dokumenttyp '{0}' ist für Absender '{1}' nicht gültig.";
                string erorMessage = string.Format(formatString, docTypeRecognitionResult.Text, debitorRecognitionResult.Text);
                this.WriteLog(erorMessage, ManagerMessage.Error);

                // A rejected type loses its internal value, page and region and is marked as
                // coming from Script, while its Text stays as recognized. The returned false
                // lowers the safe flag.
                docTypeRecognitionResult.InternalValue = null;
                docTypeRecognitionResult.Page = -1;
                docTypeRecognitionResult.Region = System.Drawing.Rectangle.Empty;
                docTypeRecognitionResult.RecognitionSource = RecognitionSource.Script;
            }

            // isCorrect starts true, so a receiver outside the list always returns true once a
            // type exists.
            return isCorrect;
        }

        /// <summary>
        /// Wert in Modell normalisieren
        /// </summary>
        private void NormalizeFieldsAndWriteToCompletionFields(Profile profile)
        {
            // BestellnummerAX
            List<string> axSearchValues = GetFieldValuesAsStringWithoutDistinct("BestellnummerAX_Suche");

            // Each block below reads a raw search field and adds normalized results to its target
            // field. A null list skips the BestellnummerAX block, and an exception here, with no
            // catch in this method, aborts the whole of Process.
            if (axSearchValues != null)
            {
                // With more than one raw value, if any is longer than 12 characters and any starts
                // with 270, the 270 values are dropped, unless none would remain. Example: 2701234
                // and 1234567890123 leave only the second, while 2701234567890 and 2709 stay as
                // they are because the filter would empty the list.
                if (axSearchValues.Count > 1)
                {
                    // Drasanor HO Dummy räumen
                    if (axSearchValues.Any(c => c.Length > 12) && axSearchValues.Any(c => c.StartsWith("270")))
                    {
                        List<string> temp = axSearchValues.Where(c => !c.StartsWith("270")).ToList();
                        if (temp.Any())
                        {
                            axSearchValues = temp;
                        }
                    }
                }

                var addressService = Kernel.Instance.Get<IAddressService>();
                var axDatabaseConfig = addressService.GetAddressConfig(this.ClientId, profile.Id, AddressType.AXPurchOrder);
                // The search cache for the AX purchase order address config of this client and
                // profile supplies the valid keys. It is built once before the loop, so every raw
                // value is normalized against the same key list.
                IDatabaseSearchCache axPoCache = addressService.GetDatabaseSearchCacheForAddressConfig(axDatabaseConfig.Id, AddressType.AXPurchOrder, this.ClientId, true, profile.Id);

                var seekClients = new List<int>() { this.ClientId };
                // Only the key column for the current client is read, and each value is converted
                // to a string, with null entries kept as null.
                List<string> keyValues = axPoCache.GetColumnValues(axPoCache.KeyColumnName, seekClients, false).ConvertAll(v => v?.ToString());

                int index = 0;
                // Duplicates are removed only after the 270 filter, so two identical raw values
                // are enough to trigger it. index follows the position in the distinct list and
                // also advances for empty entries.
                axSearchValues = axSearchValues.Distinct().ToList();
                foreach (var sucheAXPo in axSearchValues)
                {
                    if (!string.IsNullOrEmpty(sucheAXPo))
                    {

                        this.WriteLog(string.Format("Feld {0} gefunden: Wert '{1}'", "BestellnummerAX_Suche", sucheAXPo), ManagerMessage.Info);

                        string normalizedText;

                        string patterVarName = Constants.patternsToMatchKey + "BestellnummerAX";
                        // The pattern list is read from the profile for each value. The setting
                        // name is the shared prefix plus BestellnummerAX, and an absent setting
                        // yields the default that is passed.
                        List<string> patterns = profile.GetCustomSettingValues(patterVarName, "").ToList();
                        Normalizer.NormalizeAX(sucheAXPo, keyValues, patterns, out normalizedText);

                        // A blank normalized text means that no pattern or key matched. It is
                        // logged as a warning, and nothing is added.
                        if (!string.IsNullOrWhiteSpace(normalizedText))
                        {
                            this.AddResult("BestellnummerAX", normalizedText, "BestellnummerAX_Suche", index: index - 1);
                        }
                        else
                        {
                            this.WriteLog(string.Format("Feld '{0}' Normalisierung fehlgeschlagen", "BestellnummerAX"), ManagerMessage.Warning);
                        }
                    }
                    index++;
                }
            }

            // Bestellnummer
            object sucheAVPo = GetFieldValue("Bestellnummer_Suche");

            // Bestellnummer_Suche is read as a single value. One raw order number can yield both a
            // Bestellnummer and a Projektnummer, and each is added only when it is not blank.
            if (sucheAVPo != null && !string.IsNullOrEmpty(sucheAVPo.ToString()))
            {
                this.WriteLog(string.Format("Feld {0} gefunden: Wert '{1}'", "Bestellnummer_Suche", sucheAVPo), ManagerMessage.Info);
                string orderNumber;
                string projectKeyValue;
                Normalizer.NormalizeAvanti(sucheAVPo.ToString(), out orderNumber, out projectKeyValue);

                if (!string.IsNullOrWhiteSpace(orderNumber))
                {
                    this.AddResult("Bestellnummer", orderNumber, "Bestellnummer_Suche");
                }
                else
                {
                    this.WriteLog(string.Format("Feld '{0}' Normalisierung fehlgeschlagen", "Bestellnummer"), ManagerMessage.Warning);
                }

                if (!string.IsNullOrWhiteSpace(projectKeyValue))
                {
                    this.AddResult("Projektnummer", projectKeyValue, "Bestellnummer_Suche");
                }
                else
                {
                    this.WriteLog(string.Format("Feld '{0}' Normalisierung fehlgeschlagen", "Projektnummer"), ManagerMessage.Warning);
                }
            }

            // Projektnummer
            List<string> sucheProject = GetFieldValuesAsString("Projektnummer_Suche");

            if (sucheProject != null && !string.IsNullOrEmpty(sucheProject.ToString()))
            {
                List<string> finalValues = new List<string>();
                // The raw project numbers may repeat, so duplicates are removed before
                // normalizing; each failure only logs a warning.
                sucheProject = sucheProject.Distinct().ToList();
                foreach (var projSearch in sucheProject)
                {
                    this.WriteLog(string.Format("Feld {0} gefunden: Wert '{1}'", "Projektnummer_Suche", projSearch), ManagerMessage.Info);

                    string projNumberWithoutClientPrefix;
                    Normalizer.NormalizeProject(projSearch, out projNumberWithoutClientPrefix);

                    if (!string.IsNullOrWhiteSpace(projNumberWithoutClientPrefix))
                    {
                        finalValues.Add(projNumberWithoutClientPrefix);
                    }
                    else
                    {
                        this.WriteLog(string.Format("Feld '{0}' Normalisierung fehlgeschlagen", "Projektnummer"), ManagerMessage.Warning);
                    }
                }

                if (finalValues.Count > 0)
                {
                    // The first successful normalization becomes the value, and the full list is
                    // passed along with it. Example: raw values A and B that both normalize give A
                    // as the value and A and B in the list. Projektnummer may already have
                    // received a result from Bestellnummer_Suche above.
                    this.AddResult("Projektnummer", finalValues.ElementAt(0), "Projektnummer_Suche", finalValues);
                }
            }

            // Kostenstelle
            object sucheCost = GetFieldValue("Kostenstelle_Suche");
            if (sucheCost != null && !string.IsNullOrEmpty(sucheCost.ToString()))
            {
                this.WriteLog(string.Format("Feld {0} gefunden: Wert '{1}'", "Kostenstelle_Suche", sucheCost), ManagerMessage.Info);
                string normalizedText;

                // Kostenstelle takes a single raw value and yields one normalized result, like
                // Bestellnummer.
                Normalizer.NormalizeCostCenter(sucheCost.ToString(), out normalizedText);

                if (!string.IsNullOrWhiteSpace(normalizedText))
                {
                    this.AddResult("Kostenstelle", normalizedText, "Kostenstelle_Suche");
                }
                else
                {
                    this.WriteLog(string.Format("Feld '{0}' Normalisierung fehlgeschlagen", "Kostenstelle"), ManagerMessage.Warning);
                }
            }
        }

        /// <summary>
        /// Kreditorennummer holen aus FF. Dann prüfen ob es mehrere AX Kreditoren gibt. Wenn ja muss einer passen, sonst false, zusätzlich nur einer erlaubt sonst false.
        /// </summary>
        /// <returns>True, wenn Kreditor korrekt setzbar ist</returns>
        private bool ValidateSupplier()
        {
            // kreditorField may be null. The finally block looks it up again and runs the
            // repository check whenever the try ends, including by an exception, which then still
            // propagates to Process.
            var kreditorField = this._document.GetFinalResult("Kreditor");
            bool isSafe = false;
            try
            {
                List<string> suppliersFromAX = this.GetSuppliersFromPo();
                string supplierFromReceiverSearch = this.GetSupplierFromReceiverSearch();
                // Three independent sources are gathered: the suppliers of the order number
                // (BestellnummerAX before Bestellnummer), a seven-digit number from
                // Kreditor_Suche, and the recognized Kreditor text.
                string suppliersFromRecognition = kreditorField?.Text;

                string finalSupplierValue = ""; //wird immer gesetzt wenn auf den Zweikontorollen der Kreditor richtig ermittelt wird

                // An alternative whose supplier name contains "drasanor" (in any case) is removed
                // only when at least one other alternative is left. For example, with three
                // alternatives of which one matches, two remain. When exactly one is left, it
                // becomes the text.
                if (kreditorField?.Alternatives != null && kreditorField.Alternatives.Count > 1)
                {
                    List<string> ll = new List<string>();
                    foreach (var supplierNo in kreditorField.Alternatives)
                    {
                        var name = this.GetSupplierName(supplierNo);
                        if (!string.IsNullOrEmpty(name))
                        {
                            if (name.ToLower().IndexOf("drasanor") > -1)
                            {
                                ll.Add(supplierNo);
                            }
                        }
                    }

                    if (ll.Count < kreditorField.Alternatives.Count)
                    {
                        foreach (var supplierNo in ll)
                        {
                            kreditorField.Alternatives.Remove(supplierNo);
                        }

                        if (kreditorField.Alternatives.Count == 1) kreditorField.Text = kreditorField.Alternatives.ElementAt(0);
                    }
                }

                // Only the presence of order suppliers is logged, not their values.
                if (suppliersFromAX != null && suppliersFromAX.Count > 0) this.WriteLog(string.Format("Feld {0} gefunden: Wert '{1}'", "Kreditor über Bestellnummer", "Mehrere Werte gefunden"), ManagerMessage.Info);
                if (!string.IsNullOrWhiteSpace(supplierFromReceiverSearch)) this.WriteLog(string.Format("Feld {0} gefunden: Wert '{1}'", "Kreditor unter Empfänger", supplierFromReceiverSearch), ManagerMessage.Info);
                if (!string.IsNullOrEmpty(suppliersFromRecognition)) this.WriteLog(string.Format("Feld {0} gefunden: Wert '{1}'", "Kreditor aus Erkennung", suppliersFromRecognition), ManagerMessage.Info);

                // The checks below do not exclude each other: any one of them sets isSafe, and
                // later ones only overwrite finalSupplierValue. A sender-training or database
                // source counts as safe on its own.
                if (kreditorField != null && kreditorField.RecognitionSource == RecognitionSource.SenderTraining)
                {
                    isSafe = true;
                    this.WriteLog(string.Format("Kreditoren Erkennung stammt aus Training. Kreditorennummer ist sicher {0}", kreditorField.Text), ManagerMessage.Success);
                }

                if (kreditorField != null && kreditorField.RecognitionSource == RecognitionSource.Database)
                {
                    isSafe = true;
                    this.WriteLog(string.Format("Kreditor stammt aus Datenbankabgleich. Kreditorennummer ist sicher {0}", kreditorField.Text), ManagerMessage.Success);
                }

                // Example: order suppliers 1000001 and 1000002, with 1000002 in Kreditor_Suche,
                // make 1000002 safe and the final value.
                if (suppliersFromAX != null && suppliersFromAX.Count > 0 && !string.IsNullOrEmpty(supplierFromReceiverSearch) && suppliersFromAX.Contains(supplierFromReceiverSearch))
                {
                    isSafe = true;
                    finalSupplierValue = supplierFromReceiverSearch;
                    this.WriteLog(string.Format("Kreditor von Bestellnummer und Empfänger gleich {0}", supplierFromReceiverSearch), ManagerMessage.Success);
                }

                // Recognition and Kreditor_Suche agreeing is enough, even without any order
                // number.
                if (!string.IsNullOrEmpty(suppliersFromRecognition) && suppliersFromRecognition == supplierFromReceiverSearch)
                {
                    isSafe = true;
                    finalSupplierValue = supplierFromReceiverSearch;
                    this.WriteLog(string.Format("Kreditor von Erkennung und Empfänger gleich {0}", supplierFromReceiverSearch), ManagerMessage.Success);
                }

                bool docStdungew = false;

                // docStdungew records that recognition matched an order supplier. Only this
                // agreement survives the several-Kreditor rule below.
                if (suppliersFromAX != null && suppliersFromAX.Count > 0 && !string.IsNullOrEmpty(suppliersFromRecognition) && suppliersFromAX.Contains(suppliersFromRecognition))
                {
                    isSafe = true;
                    finalSupplierValue = suppliersFromRecognition;
                    docStdungew = true;

                    if (kreditorField.Text != finalSupplierValue)
                    {
                        kreditorField.Set(finalSupplierValue);
                    }

                    this.WriteLog(string.Format("Kreditor von Bestellnummer und Erkennung gleich {0}", suppliersFromRecognition), ManagerMessage.Success);
                }

                // A Kreditor in the security stage Completion or Default also counts as safe.
                if (kreditorField != null && (kreditorField.SecurityStageType == SecurityStageType.Completion || kreditorField.SecurityStageType == SecurityStageType.Default))
                {
                    isSafe = true;
                    this.WriteLog(string.Format("Kreditoren Bankdaten sind korrekt {0}", kreditorField.Text), ManagerMessage.Success);
                }

                List<string> cred = base.GetFieldValuesAsString("Kreditor");
                // When the field holds more than one Kreditor value and recognition did not match
                // an order supplier, the result is forced to unsafe, overriding every check above.
                // The values are logged joined by semicolons.
                if (cred.Count>1 && !docStdungew)
                {
                    string msg = "";
                    foreach (string s in cred)
                    {
                        if (!string.IsNullOrEmpty(msg)) msg += ";";
                        msg += s;
                    }
                    this.WriteLog("Es wurde mehr als ein Kreditor ermittelt "+msg, ManagerMessage.Error);
                    isSafe = false;
                }



                // A new result is created only when safe. With no field, the only check that can
                // have passed is the order and Kreditor_Suche match, so the text is the
                // Kreditor_Suche number.
                if (kreditorField == null && isSafe)
                {
                    kreditorField = new RecognitionResult();
                    kreditorField.ItemName = "Kreditor";
                    kreditorField.RecognitionSource = RecognitionSource.Unknown;
                    kreditorField.Text = finalSupplierValue;
                    this._document.AddFinalResult("Kreditor", kreditorField);
                }

                if (kreditorField != null && !string.IsNullOrWhiteSpace(kreditorField.Text))
                {
                    // Any Kreditor with text gets SafeByCompletion validity, while Dark follows
                    // isSafe, so an unsafe Kreditor keeps its value but is not dark.
                    kreditorField.Dark = isSafe;
                    kreditorField.Validity = ValidityContainer.SafeByCompletion;
                    this.WriteLog(string.Format("Kreditor gefunden: {0}", kreditorField.Text), ManagerMessage.Success);
                }
                else
                {
                    this.WriteLog(string.Format("Kreditor wurde nicht gefunden"), ManagerMessage.Error);
                }
            }
            finally
            {
                if (kreditorField == null)
                {
                    // If no field was found or created, it is looked up once more before the
                    // repository check.
                    kreditorField = this._document.GetFinalResult("Kreditor");
                }

                if (kreditorField != null && !string.IsNullOrEmpty(kreditorField.Text))
                {
                    // The Kreditor text must exist as a contact in the sender address data of this
                    // client and profile. Otherwise it is cleared, set not dark with default
                    // validity, and false is returned even if a check above passed, because the
                    // return follows this block.
                    var addressConfig = Kernel.Instance.Get<IAddressService>().GetAddressConfig(this._document.ClientId, AddressType.Sender);


                    // Without a sender address config, or with a client or profile id of zero or
                    // less, the contact check cannot run. An error is logged, but isSafe keeps its
                    // value.
                    if (addressConfig != null && this._document.ClientId > 0 && this._document.ProfileId > 0)
                    {
                        var vendorExists = Kernel.Instance.Get<IContactService>().ContactExists(this._document.ClientId, AddressType.Sender, this._document.ProfileId, addressConfig.Data, kreditorField.Text);
                        if (!vendorExists)
                        {
                            isSafe = false;
                            this.WriteLog(string.Format(Constants.SupplierNotFoundInRepository), ManagerMessage.Error);

                            kreditorField.Text = "";
                            kreditorField.InternalValue = "";
                            kreditorField.Dark = isSafe;
                            kreditorField.Validity = ValidityContainer.Default;
                        }
                        else
                        {
                            this.WriteLog(string.Format(Constants.SupplierFoundInRepository), ManagerMessage.Info);
                        }
                    }
                    else
                    {
                        this.WriteLog(string.Format(Constants.SupplierCheckInRepositoryNotPossible, this._document.ProfileId, this._document.ClientId), ManagerMessage.Error);
                    }
                }
            }

            return isSafe;
        }

        /// <summary>
        /// Prüft die Projektnummer und AP Nummer in Datenank
        /// </summary>
        /// <param name="doctype">Der Dokumenttype</param>
        /// <param name="purchaseOrderAxNumberIsSafe">True, wenn AX Bestellnummer AP sicher</param>
        /// <returns>True, wenn Validierung korrekt ist</returns>
        public bool ValidatePurchaseOrderAndProject(string doctype, out bool purchaseOrderAxNumberIsSafe)
        {
            // The out flag starts false, so it stays false on every exit, including an exception,
            // unless a branch set it before.
            purchaseOrderAxNumberIsSafe = false;
            // projectNoSafe and apNoSafe only decide, at the end, whether Projektnummer and
            // Bestellnummer are marked safe. returnValue is what the caller receives.
            bool projectNoSafe = false;
            bool apNoSafe = false;
            bool returnValue = false;
            try //das darf nicht abstürzen 
            {
                List<string> projectNumberCandidates = this.GetFieldValuesAsString("Projektnummer");
                List<string> projectNumbers = new List<string>();
                var purchaseOrderAvantiNumberCandidate = GetFieldValueAsString("Bestellnummer");
                var purchaseOrderAxNumberCandidate = GetFieldValueAsString("BestellnummerAX");

                string validProjectCandidate = null;

                //Prüfen ob ein gültiges Projekt gefunden wurde
                if (projectNumberCandidates != null && projectNumberCandidates.Count > 0)
                {
                    List<String> keyValue = null;
                    // A candidate is kept only if it is found in the Project value list.
                    // validProjectCandidate becomes empty here, stays null when there were no
                    // candidates, and holds a project only when exactly one candidate is valid.
                    projectNumbers = projectNumberCandidates.Where(c => CheckValueList(c, "Project", "Projektnummer", out keyValue)).ToList();
                    validProjectCandidate = "";

                    // Example: candidates P1, P2 and P3, of which P1 and P3 are in the list, give
                    // two valid projects, a warning and an empty validProjectCandidate.
                    if (projectNumbers.Count > 1)
                    {
                        this.WriteLog(string.Format("Mehrere gültige Projektnummern gefunden! ({0})", string.Join(",", projectNumbers)), ManagerMessage.Warning);
                    }
                    else if (projectNumbers.Count == 1)
                    {
                        validProjectCandidate = projectNumbers.FirstOrDefault();
                        this.WriteLog(string.Format("Eine gültige Projektnummer gefunden! ({0})", validProjectCandidate), ManagerMessage.Info);
                    }
                    else
                    {
                        this.WriteLog(string.Format("Keine gültige Projektnummer gefunden! (Kandidaten: {0})", string.Join(",", projectNumberCandidates)), ManagerMessage.Debug);
                    }
                }

                //Falls die Avanti Bestellnummer nicht gefunden wird: Wert löschen
                if (!string.IsNullOrWhiteSpace(purchaseOrderAvantiNumberCandidate))
                {
                    List<string> keyValue;
                    // A Bestellnummer that is not in the PurchOrder value list is cleared in the
                    // document and treated as absent from here on.
                    if (!CheckValueList(purchaseOrderAvantiNumberCandidate, "PurchOrder", "Bestellnummer", out keyValue))
                    {
                        base.SetFieldValue("Bestellnummer", "");
                        apNoSafe = false;
                        this.WriteLog(string.Format("Die Avanti Bestellnummer wurde nicht gefunden. Nummer:{0}", purchaseOrderAvantiNumberCandidate), ManagerMessage.Info);
                        purchaseOrderAvantiNumberCandidate = null;
                    }
                }

                // The passed doctype is compared with Rechnung without case. A null doctype gives
                // false, and then several projects are never accepted through the invoice
                // branches.
                bool type_is_invoice = string.Equals(doctype, "Rechnung", StringComparison.InvariantCultureIgnoreCase);

                // Without any order number, only the valid projects decide: none fails, one
                // distinct project passes, and several pass only for an invoice. The method then
                // returns before the final marking steps.
                if (string.IsNullOrWhiteSpace(purchaseOrderAvantiNumberCandidate) && string.IsNullOrWhiteSpace(purchaseOrderAxNumberCandidate))
                {
                    this.WriteLog("Es wurde keine Bestellnummer gefunden", ManagerMessage.Info);
                    var sameProject = projectNumbers != null && projectNumbers.Distinct().Count() == 1;
                    var multipleProjectsValidAndTypIsInvoice = type_is_invoice && projectNumbers != null && projectNumbers.Count > 0;
                    if (projectNumbers == null || projectNumbers.Count==0 )
                    {
                        this.WriteLog(string.Format("Keine Projektnummer gefunden"), ManagerMessage.Info);
                        returnValue = false;
                    }
                    else if ( sameProject )
                    {
                        this.WriteLog(string.Format("Eine Projektnummer gefunden"), ManagerMessage.Success);
                        returnValue = true;
                    }
                    else if (multipleProjectsValidAndTypIsInvoice)
                    {
                        this.WriteLog(string.Format("Mehr als ein gültiges Projekt aber Typ Rechnung"), ManagerMessage.Success);
                        returnValue = true;
                    }
                    else if (projectNumbers.Count > 0)
                    {
                        this.WriteLog(string.Format("Mehr als ein gültiges Projekt"), ManagerMessage.Error);
                        returnValue = false;
                    }
                    else
                    {
                        returnValue = false;
                    }

                    // The value written is validProjectCandidate, so with several valid projects
                    // Projektnummer receives an empty string.
                    this.SetFieldValue("Projektnummer", validProjectCandidate);
                    if (returnValue)
                    {
                        this.SetFieldToSafe("Projektnummer");
                    }
                    else
                    {
                        this.SetFieldPlausible("Projektnummer");
                    }

                    return returnValue;
                }
                
                // When both order numbers are present, Bestellnummer is cleared and only
                // BestellnummerAX is checked further.
                if (!string.IsNullOrWhiteSpace(purchaseOrderAvantiNumberCandidate) && !string.IsNullOrWhiteSpace(purchaseOrderAxNumberCandidate))
                {
                    this.WriteLog(string.Format("Es wurde sowohl eine Avanti als auch eine AX Bestellnummer gefunden. Avanti:{0} AX:{1}", purchaseOrderAvantiNumberCandidate, purchaseOrderAxNumberCandidate), ManagerMessage.Info);
                    base.SetFieldValue("Bestellnummer", "");
                    purchaseOrderAvantiNumberCandidate = null;
                }
                
                if (!string.IsNullOrWhiteSpace(purchaseOrderAvantiNumberCandidate))
                {
                    List<string> keyValue=null;
                    // Bestellnummer is checked again and marked plausible, and its projects are
                    // intersected with the valid project numbers. Example: the order lists P1 and
                    // P2 and the valid projects are P2 and P3, so only P2 remains; it becomes the
                    // project, and both fields are marked safe.
                    if (CheckValueList(purchaseOrderAvantiNumberCandidate, "PurchOrder", "Bestellnummer", out keyValue))
                    {
                        this.SetFieldPlausible("Bestellnummer");
                        if (projectNumbers != null && projectNumbers.Count > 0)
                        {
                            var valuesFromPurchOrderDatabase = base.GetColumnValuesFromValueList(purchaseOrderAvantiNumberCandidate, "PurchOrder", "Bestellnummer", "Project");
                            if (valuesFromPurchOrderDatabase != null && valuesFromPurchOrderDatabase.Count > 0)
                            {
                                var selectedProjects = valuesFromPurchOrderDatabase.Where(c => projectNumbers.Contains(c)).Distinct().ToList();
                                if (selectedProjects.Count == 1)
                                {
                                    projectNoSafe = true;
                                    apNoSafe = true;
                                    returnValue = apNoSafe | projectNoSafe;
                                    validProjectCandidate = selectedProjects.ElementAt(0).ToString();
                                }
                                else if (selectedProjects.Any() && !type_is_invoice) //ungleich eins und nicht Rechnung
                                {
                                    // Reached with more than one matching project on a
                                    // non-invoice: the order number stays safe but the project
                                    // does not, and the result fails.
                                    projectNoSafe = false;
                                    apNoSafe = true;
                                    returnValue = false;
                                    this.WriteLog("Es wurde mehrere gültige Projekte gefunden", ManagerMessage.Error);
                                }
                                else if (selectedProjects.Count > 0 & type_is_invoice)
                                {
                                    // More than one matching project on an invoice: the project
                                    // flag is set, but Bestellnummer is emptied and not marked
                                    // safe.
                                    projectNoSafe = true;
                                    apNoSafe = false;
                                    this.SetFieldValue("Bestellnummer", "");
                                    purchaseOrderAvantiNumberCandidate = null;
                                    returnValue = apNoSafe | projectNoSafe;
                                    this.WriteLog(string.Format("Mehr als ein gültiges Projekt aber Typ Rechnung"), ManagerMessage.Success);
                                }
                                else
                                {
                                    // No valid project belongs to this order, so the result fails.
                                    projectNoSafe = true;
                                    apNoSafe = false;
                                    returnValue = false;
                                    this.WriteLog(string.Format("Das Projekt ist für die Avanti Bestellnummer ungültig. Projektnummer(n): '{0}' Bestellnummer: '{1}'", string.Join(" ", projectNumbers), purchaseOrderAvantiNumberCandidate), ManagerMessage.Error);
                                }
                            }
                            else
                            {
                                // When the order has no project rows, returnValue keeps its
                                // earlier value and nothing else changes.
                                this.WriteLog(string.Format("Für die Avanti Bestellnummer konnte kein Projekt ermittelt werden. Nummer:{0}", purchaseOrderAvantiNumberCandidate), ManagerMessage.Error);
                            }
                        }
                    }
                }

                if (!string.IsNullOrWhiteSpace(purchaseOrderAxNumberCandidate))
                {
                    List<string> keyValue=null;
                    if (CheckValueList(purchaseOrderAxNumberCandidate, "PurchNum", "BestellnummerAX", out keyValue))
                    {
                        // A found BestellnummerAX is replaced by the first key returned from the
                        // PurchNum value list, so later reads see the stored form of the number.
                        this.SetFieldValue("BestellnummerAX", keyValue.ElementAt(0));
                        this.SetFieldPlausible("BestellnummerAX");
                        if (projectNumbers != null && projectNumbers.Count > 0)
                        {
                            var valuesFromPurchOrderDatabase = base.GetColumnValuesFromValueList(purchaseOrderAxNumberCandidate, "PurchNum", "BestellnummerAX", "Project");
                            if (valuesFromPurchOrderDatabase != null && valuesFromPurchOrderDatabase.Count > 0)
                            {
                                var selectedProjects = valuesFromPurchOrderDatabase.Where(c => projectNumbers.Contains(c)).Distinct().ToList();
                                // Projects are intersected as for Bestellnummer. Every branch
                                // below marks the AX number safe, but the supplier check further
                                // down may still take that back.
                                if (selectedProjects.Count == 1)
                                {
                                    validProjectCandidate = selectedProjects.ElementAt(0).ToString();
                                    projectNoSafe = true;
                                    purchaseOrderAxNumberIsSafe = true;
                                    returnValue = true;
                                }
                                else if (selectedProjects.Count > 1 && !type_is_invoice) //ungleich eins und nicht Rechnung
                                {
                                    projectNoSafe = false;
                                    purchaseOrderAxNumberIsSafe = true;
                                    returnValue = false;
                                    this.WriteLog("Es wurde mehrere gültige Projekte gefunden", ManagerMessage.Error);
                                }
                                else if (selectedProjects.Count > 1 & type_is_invoice)
                                {
                                    projectNoSafe = true;
                                    purchaseOrderAxNumberIsSafe = true;
                                    returnValue = true;
                                    this.WriteLog(string.Format("Mehr als ein gültiges Projekt aber Typ Rechnung"), ManagerMessage.Success);
                                }
                                else
                                {
                                    projectNoSafe = false;
                                    purchaseOrderAxNumberIsSafe = true;
                                    returnValue = true;
                                    this.WriteLog(string.Format("Das Projekt ist für die AX Bestellnummer ungültig. Projektnummer:{0} Bestellnummer: {1}", string.Join(";", projectNumbers), purchaseOrderAxNumberCandidate), ManagerMessage.Error);
                                }
                            }
                            else
                            {
                                this.WriteLog(string.Format("Für die AX Bestellnummer konnte kein Projekt ermittelt werden. Nummer:{0}", purchaseOrderAxNumberCandidate), ManagerMessage.Error);
                            }
                        }

                        //Prüfen ob die AXBestellnummer-Kreditor Kombi in den AX-Daten vorhanden ist
                        var kreditorFromAxSupplier = this.GetColumnValuesFromValueList(purchaseOrderAxNumberCandidate, "PurchNum", "BestellnummerAX", "Supplier");
                        // The order's supplier rows decide whether Kreditor agrees. With exactly
                        // one supplier, the Kreditor field is overwritten and set to a database
                        // source, which ValidateSupplier later accepts as safe.
                        if (kreditorFromAxSupplier != null && kreditorFromAxSupplier.Count > 0)
                        {
                            IFieldService fieldService = Kernel.Instance.Get<IFieldService>();
                            Field kreditorField = fieldService.GetField("Kreditor");
                            RecognitionResult resultKreditor = this._document.GetOrCreateFinalResult(kreditorField);

                            if (kreditorFromAxSupplier.Count == 1)
                            {
                                var kreditor = kreditorFromAxSupplier.FirstOrDefault();
                                if (resultKreditor.Text != kreditor)
                                {
                                    resultKreditor.Set(kreditor);
                                    this.WriteLog(string.Format("Absender wird durch Wert aus AX '{0}' überschrieben!", resultKreditor.Text), ManagerMessage.Info);
                                }

                                resultKreditor.RecognitionSource = RecognitionSource.Database;
                            }

                            // The Kreditor text must be one of the order's suppliers; otherwise
                            // the AX number and the project both lose their safe flags, overriding
                            // the project branches above. With several suppliers, Kreditor is not
                            // overwritten.
                            if (!string.IsNullOrWhiteSpace(resultKreditor.Text) && kreditorFromAxSupplier.Contains(resultKreditor.Text))
                            {
                                purchaseOrderAxNumberIsSafe = true;
                                projectNoSafe = true;
                                resultKreditor.RecognitionSource = RecognitionSource.Database;
                                this.WriteLog(string.Format("Absender '{0}' durch AX validiert!", resultKreditor.Text), ManagerMessage.Success);
                            }
                            else
                            {
                                purchaseOrderAxNumberIsSafe = false;
                                projectNoSafe = false;
                                this.WriteLog(string.Format("Der Kreditor ist für die AX Bestellnummer ungültig. Projektnummer:{0} Bestellnummer: {1}", string.Join(";", projectNumbers), purchaseOrderAxNumberCandidate), ManagerMessage.Error);
                            }
                        }
                        else
                        {
                            this.WriteLog(string.Format("Für die AX Bestellnummer konnte kein Kreditor ermittelt werden. Nummer:{0}", purchaseOrderAxNumberCandidate), ManagerMessage.Error);
                        }
                    }
                    else
                    {
                        this.WriteLog(string.Format("Die AX Bestellnummer {0} wurde nicht gefunden", purchaseOrderAxNumberCandidate), ManagerMessage.Error);
                        // A BestellnummerAX that is missing from PurchNum is cleared, marked
                        // plausible and left unsafe.
                        this.SetFieldValue("BestellnummerAX", "");
                        this.SetFieldPlausible("BestellnummerAX");
                        purchaseOrderAxNumberIsSafe = false;

                        this.WriteLog(string.Format("Die AX Bestellnummer {0} wird gelöscht", purchaseOrderAxNumberCandidate), ManagerMessage.Info);
                    }
                }

                // The chosen project is written back only when it is not empty, and it is marked
                // safe or plausible. Both order numbers are then marked safe according to their
                // own flags.
                if (!string.IsNullOrEmpty(validProjectCandidate))
                {
                    this.SetFieldValue("Projektnummer", validProjectCandidate);
                    if (projectNoSafe)
                    {
                        this.SetFieldToSafe("Projektnummer");
                    }
                    else
                    {
                        this.SetFieldPlausible("Projektnummer");
                    }
                }
                if (apNoSafe) this.SetFieldToSafe("Bestellnummer");
                if (purchaseOrderAxNumberIsSafe) this.SetFieldToSafe("BestellnummerAX");
            }
            catch (Exception e)
            {
                // Exceptions are logged, and the method returns whatever returnValue held when the
                // exception was thrown.
                this.WriteLog(e.ToString(), ManagerMessage.Error);
            }

            return returnValue;
        }

        /// <summary>
        /// Validiert ob Rechnungsdatum im Zeitrahmen liegt und setzt es in diesem Fall auf sicher
        /// </summary>
        /// <returns>True, wenn Rechnungsdatum gültig ist</returns>
        private bool ValidateInvoiceDate()
        {
            RecognitionResult rechnungsDatum = this._document.GetFinalResult("Belegdatum");

            // A missing result or internal value fails, and the date must come from SenderTraining
            // or Script.
            if (rechnungsDatum != null && rechnungsDatum.InternalValue != null)
            {
                if (rechnungsDatum.RecognitionSource == RecognitionSource.SenderTraining || rechnungsDatum.RecognitionSource == RecognitionSource.Script)
                {
                    int days_allowed = this._profile.GetCustomSettingValue(valreza.CaptureThis.Common.Profiles.ProfileCustomSettingConstants.MAX_INVOICEDATE_AGE_IN_DAYS, 90);
                    // The date plus the allowed age, 90 days by default, must lie after now.
                    // Example: a date 100 days old plus 90 lies 10 days in the past and fails,
                    // while a future date always passes. The cast throws when the value is not a
                    // DateTime, and that exception reaches Process.
                    DateTime rdatum = ((DateTime)rechnungsDatum.InternalValue).AddDays(days_allowed);
                    if (rdatum > DateTime.Now)
                    {
                        rechnungsDatum.Validity = valreza.CaptureThis.Common.Recognition.ValidityContainer.SafeByCompletion;
                        this.WriteLog(string.Format("Rechnungsdatum sicher {0}", rechnungsDatum.InternalValue.ToString()), ManagerMessage.Success);
                        return true;
                    }
                    else
                    {
                        this.WriteLog(string.Format("Rechnungsdatum liegt mehr als {0} Tage in der Vergangenheit {1}", days_allowed, rechnungsDatum.InternalValue.ToString()), ManagerMessage.Error);
                    }
                }
                else
                {
                    this.WriteLog(string.Format("Rechnungsdatum {0} stammt aus der falschen Quelle", rechnungsDatum.InternalValue.ToString()), ManagerMessage.Error);
                }
            }
            else
            {
                this.WriteLog(string.Format("Rechnungsdatum nicht gefunden"), ManagerMessage.Error);
            }

            return false;
        }

        /// <summary>
        /// Validiert "Rechnungsnummer" auf Herkunft und Duplikate
        /// </summary>
        /// <returns>True, wenn Rechnungsnummer gültig ist</returns>
        private bool ValidateInvoiceNumber()
        {
            RecognitionResult invoiceNumberField = this._document.GetFinalResult("Belegnummer");
            // Only a null result or an empty Text counts as missing. When no internal value was
            // parsed, the text itself is used.
            if ((invoiceNumberField != null) && (invoiceNumberField.Text != ""))
            {
                if (invoiceNumberField.InternalValue == null)
                {
                    invoiceNumberField.InternalValue = invoiceNumberField.Text;
                }

                // This passes for the sources Learning, Script and Completion only.
                if (!(invoiceNumberField.RecognitionSource != RecognitionSource.SenderTraining && invoiceNumberField.RecognitionSource != RecognitionSource.Script) || invoiceNumberField.RecognitionSource == RecognitionSource.Completion)
                {
                    var kreditorField = this._document.GetFinalResult("Kreditor");
                    // The duplicate check runs only with a safe Kreditor, which is one of its key
                    // fields. An unsafe or missing Kreditor returns false without any log entry.
                    if (kreditorField != null && kreditorField.Safe)
                    {
                        bool onlySafeDocuments = true;
                        DuplicateChecker duplicateChecker = new DuplicateChecker();
                        duplicateChecker.Intialize(null, this);
                        DuplicateRecordAction duplicateCheckingResult;
                        var barcode = this.GetBarcode();
                        // GetDuplicate returns a non-empty string, logged as the barcode of the
                        // duplicate, when a match exists. The comparison uses Belegnummer,
                        // Kreditor, Belegdatum and Bruttobetrag, and onlySafeDocuments is set.
                        string checkResult = duplicateChecker.GetDuplicate(false, barcode, this._document.ArchiveId, Environment.UserName, onlySafeDocuments, false, "Belegnummer", "Kreditor", "Belegdatum", "Bruttobetrag", out duplicateCheckingResult, false, true);

                        if (string.IsNullOrEmpty(checkResult))
                        {
                            bool logResult = this._profile.CustomSettings.ContainsKey(valreza.CaptureThis.Common.Profiles.ProfileCustomSettingConstants.LOG_VERBOSE) && this._profile.CustomSettings[valreza.CaptureThis.Common.Profiles.ProfileCustomSettingConstants.LOG_VERBOSE].ToLower().Contains("duplicatecheck");
                            // The second call differs only in its sixth argument and in its
                            // logging flag. That flag is on when the profile's LOG_VERBOSE setting
                            // contains duplicatecheck in any case. Both calls must return empty
                            // for the number to count as unique.
                            checkResult = duplicateChecker.GetDuplicate(false, barcode, this._document.ArchiveId, Environment.UserName, onlySafeDocuments, true, "Belegnummer", "Kreditor", "Belegdatum", "Bruttobetrag", out duplicateCheckingResult, logResult, true);

                            if (string.IsNullOrEmpty(checkResult))
                            {
                                this.WriteLog("Rechnungsnummer ist eindeutig", ManagerMessage.Info);
                                return true;
                            }
                        }

                        // Reached when either call found a match; checkResult holds that call's
                        // result.
                        this.WriteLog(string.Format("Für diese Rechnungsnummer existiert bereits ein Eintrag. Barcode: {0}", (checkResult ?? "")), ManagerMessage.Error);
                    }
                }
                else
                {
                    this.WriteLog(string.Format("Rechnungsnummer {0} stammt aus der falschen Quelle", invoiceNumberField.Text), ManagerMessage.Error);
                }
            }
            else
            {
                this.WriteLog("Rechnungsnummer nicht gefunden", ManagerMessage.Error);
            }

            return false;
        }

        /// <summary>
        /// Only certain paths return true: the zero-amount path, a trained net amount under reverse
        /// charge, the Abschlagsrechnung key, or a settled key with a trained net amount or with
        /// safe Script or NotSet amounts.
        /// </summary>
        private bool ValidateTaxRateAndAmount(bool isReverseCharge,bool foundAXSafe)
        {
            // An unsafe gross amount above MAXAMOUNT is treated as misread, and both amounts are
            // reset. Example: an unsafe gross of 150000 clears net and gross, while 99000 is kept.
            int MAXAMOUNT = 100000;
            try
            {
                // With a safe AX order in the profile named "Drasanor", all amounts become zero
                // and safe. The tax key comes from the client-specific setting, with "19" as the
                // default. The checks below are skipped.
                if (foundAXSafe && this._profile.Name=="Drasanor")
                {
                    //NetAmount
                    var vatKey = this._profile.GetCustomSettingValue<string>(
                        "Drasanor_default_vat_key_" + this.ClientId.ToString(), "19" );

                    // The key is added to SteuersatzSchluessel with Steuersatz1 as source and made
                    // safe. Net and gross become 0,00 and safe, and the Net, VAT, Gross, Net2 and
                    // VAT2 fields get default validity, with VAT and the second pair left empty.
                    this.AddResult("SteuersatzSchluessel", vatKey, "Steuersatz1");
                    this.SetFieldToSafe("SteuersatzSchluessel");

                    this.SetFieldValue("Nettobetrag", "0,00");
                    this.SetFieldToSafe("Nettobetrag");

                    this.SetFieldValue("Bruttobetrag", "0,00");
                    this.SetFieldToSafe("Bruttobetrag");
                    try
                    {
                        IFieldService fieldService = Kernel.Instance.Get<IFieldService>();
                        this.SetFieldValue(fieldService.GetFieldByInternalName("Net"), "0,00", 0, false, ValidityContainer.Default);
                        this.SetFieldValue(fieldService.GetFieldByInternalName("VAT"), "", null, false, ValidityContainer.Default);
                        this.SetFieldValue(fieldService.GetFieldByInternalName("Gross"), "0,00", 0, false, ValidityContainer.Default);
                        this.SetFieldValue(fieldService.GetFieldByInternalName("Net2"), "", null, false, ValidityContainer.Default);
                        this.SetFieldValue(fieldService.GetFieldByInternalName("VAT2"), "", null, false, ValidityContainer.Default);
                    }
                    catch (Exception ex)
                    {
                        // Failures while setting the extra amount fields go to the engine log
                        // only, and the method still returns true.
                        _log.Error(ex);
                    }

                    this.WriteLog("Es wurde eine sichere AX Bestellnummer ermittelt. Beträge werden auf 0 gesetzt und sind sicher", ManagerMessage.Success);

                    return true;
                }

                // NetAmount
                var netAmountField = this._document.GetFinalResult("Nettobetrag");

                if (netAmountField != null && (netAmountField.InternalValue != null))
                {
                    // Net and gross are made positive in both text and value. Example: text
                    // -119,00 with value -119 becomes 119,00 and 119.
                    if (netAmountField.Text != null) netAmountField.Text = netAmountField.Text.Replace("-", "");
                    netAmountField.InternalValue = Math.Abs((decimal)netAmountField.InternalValue);
                }

                // Gross Amount
                var brutoAmountField = this._document.GetFinalResult("Bruttobetrag");
                if (brutoAmountField != null && (brutoAmountField.InternalValue != null))
                {
                    if (brutoAmountField.Text != null) brutoAmountField.Text = brutoAmountField.Text.Replace("-", "");
                    brutoAmountField.InternalValue = Math.Abs((decimal)brutoAmountField.InternalValue);
                }

                try
                {
                    // The comparison is false when the value is not a decimal, so such a value is
                    // never reset.
                    if (brutoAmountField != null && !brutoAmountField.Safe && (brutoAmountField.InternalValue as decimal? > MAXAMOUNT))
                    {
                        if (netAmountField != null) netAmountField.Reset();
                        brutoAmountField.Reset();
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }

                // SetSteuersatzOne derives Steuersatz1 from the adjusted amounts, so it must run
                // after the sign and limit handling and before Steuersatz1 is read below.
                SetSteuersatzOne();
                if (isReverseCharge)
                {
                    // The reverse-charge key depends on the client: the VDE constant applies to
                    // every client except the three with their own constant.
                    string taxRateKey = Constants.VDE_ReverseChargeTaxRate;

                    if (base.ClientId == Constants.VAT_ClientId)
                    {
                        taxRateKey = Constants.VAT_ReverseChargeTaxRate;
                    }
                    else if (base.ClientId == Constants.VCH_ClientId)
                    {
                        taxRateKey = Constants.VCH_ReverseChargeTaxRate;
                    }
                    else if (base.ClientId == Constants.VPL_ClientId)
                    {
                        taxRateKey = Constants.VPL_ReverseChargeTaxRate;
                    }

                    this.AddResult("TaxRateKey", taxRateKey, "Steuersatz1");
                    this.WriteLog(string.Format("Feld '{0}' auf Wert '{1}' gesetzt", "TaxRateKey", taxRateKey), ManagerMessage.Info);

                    // TaxRateKey is only marked plausible here. Only the early return below marks
                    // SteuersatzSchluessel safe.
                    this.SetFieldPlausible("TaxRateKey");

                    this.WriteLog(string.Format("Feld '{0}' ist plausibel", "TaxRateKey"), ManagerMessage.Info);

                    if (netAmountField != null && netAmountField.Text != "")
                    {
                        // A trained net amount under reverse charge makes gross equal to net, sets
                        // VAT to zero by calculation, marks SteuersatzSchluessel safe and ends the
                        // check successfully. An untrained one falls through to the Steuersatz1
                        // checks.
                        if (netAmountField.RecognitionSource == RecognitionSource.SenderTraining)
                        {
                            // Wenn 13B aus dem Training stammt, dann Brutto = Netto setzen (13B fällt ja bei gutschriftspositionen nicht an)
                            this.SetFieldValue("Bruttobetrag", netAmountField.Text);
                            this.WriteLog("Rechnungsbeträge sind sicher", ManagerMessage.Success);
                            this.SetFieldToSafe("SteuersatzSchluessel");
                            this.WriteLog("Nettobetrag wurde trainiert und 13B/19A/K-Aus wurde ermittelt. Brutto wird = Netto gesetzt. Beträge sind sicher!", ManagerMessage.Success);

                            Field umsatzSteuerBetrag = Kernel.Instance.Get<IFieldService>().GetFieldByInternalName("VAT");
                            this.SetFieldValue(umsatzSteuerBetrag, "0,00", 0, false, ValidityContainer.SafeByCalculation);
                            return true;
                        }
                        else
                        {
                            this.WriteLog("Nettobetrag wurde nicht trainiert und 13B/19A/K-Aus wurde ermittelt. Beträge sind nicht sicher!", ManagerMessage.Warning);
                        }
                    }
                }

                RecognitionResult steuersatzField = this._document.GetFinalResult("Steuersatz1");

                if (steuersatzField != null)
                {
                    // Steuersatz1 must be safe, as SetSteuersatzOne makes it when net and gross
                    // are both safe and positive, and no safe Steuersatz2 may exist.
                    if (steuersatzField.Safe)
                    {
                        RecognitionResult steuersatzFieldTwo = this._document.GetFinalResult("Steuersatz2");
                        if (steuersatzFieldTwo == null || !steuersatzFieldTwo.Safe)
                        {
                            this.WriteLog(string.Format("Umsatzsteuer sicher {0}", steuersatzField.Text), ManagerMessage.Success);
                            var doctype = GetFieldResult("Dokumenttyp");
                            // For Abschlagsrechnung the fixed key is used, and the method returns
                            // true without checking where the amounts came from.
                            if (doctype != null && doctype.Text == "Abschlagsrechnung")
                            {
                                this.AddResult("SteuersatzSchluessel", Constants.VatKey_ANZ19, "Steuersatz1");
                                this.SetFieldPlausible("SteuersatzSchluessel");
                                this.WriteLog(string.Format("Für die Umsatzsteuer wurde folgender Umsatzsteuerschlüssel ermittelt: {0}", Constants.VatKey_ANZ19), ManagerMessage.Success);
                                return true;
                            }
                            else
                            {
                                var res = this._document.GetFinalResult("SteuersatzSchluessel");
                                // A key already set by a completion rule is kept, and under
                                // reverse charge the existing key is only logged. In any other
                                // case the key is looked up from the rate.
                                if (res != null && res.RecognitionSource == RecognitionSource.Completion)
                                {
                                    this.WriteLog(string.Format("Steuersatz wurde durch Kontierungsregel auf {0} gesetzt.", res.Text), ManagerMessage.Success);
                                }
                                else if (isReverseCharge)
                                {
                                    string reason = "Umkehr der Steuerschuld festgestellt."
                                        + string.Format("{0} auf {1} gesetzt", "SteuersatzSchluessel", res.Text);
                                    this.WriteLog(reason, ManagerMessage.Success);
                                }
                                else
                                {
                                    // LAN:2155 Durch den Steuersatz ist der Steuerschlüssel eindeutig bestimmt
                                    decimal umsatzSteuerBetrag = (decimal)steuersatzField.InternalValue;
                                    // The rate is formatted without decimals for the TAXITEMGROUP
                                    // lookup. Example: 19.00 becomes 19, and the first key found
                                    // is added as plausible; if no key is found, the check fails.
                                    string umst = umsatzSteuerBetrag.ToString("0");
                                    var steuersatzSchluessel = GetColumnValuesFromValueList(umst, "TAXITEMGROUP", "SteuersatzSchluessel", "TAXITEMGROUP");

                                    if (steuersatzSchluessel != null && steuersatzSchluessel.Count > 0)
                                    {
                                        this.AddResult("SteuersatzSchluessel", steuersatzSchluessel.ElementAt(0).ToString(), "Steuersatz1");
                                        this.SetFieldPlausible("SteuersatzSchluessel");
                                        this.WriteLog(string.Format("Für die Umsatzsteuer wurde folgender Umsatzsteuerschlüssel ermittelt: {0}", steuersatzSchluessel.ElementAt(0)), ManagerMessage.Success);
                                    }
                                    else
                                    {
                                        this.WriteLog(string.Format("Für die Umsatzsteuer {0} wurde kein Umsatzsteuerschlüssel ermittelt", umst), ManagerMessage.Error);
                                        return false;
                                    }
                                }

                                if (netAmountField != null && (netAmountField.InternalValue != null))
                                {
                                    // Once the key is settled, a trained net amount passes. Under
                                    // reverse charge, its text is also copied into Bruttobetrag.
                                    if (netAmountField.RecognitionSource == RecognitionSource.SenderTraining)
                                    {
                                        this.WriteLog(string.Format("Der Wert {0} für {1} stammt aus dem Training.", netAmountField.Text, "Nettobetrag"), ManagerMessage.Info);
                                        if (isReverseCharge)
                                        {
                                            this.SetFieldValue("Bruttobetrag", netAmountField.Text);
                                            this.WriteLog(string.Format("Feld '{0}' auf Wert '{1}' gesetzt", "Bruttobetrag", netAmountField.Text), ManagerMessage.Info);
                                        }

                                        this.WriteLog("Rechnungsbeträge sind sicher", ManagerMessage.Success);
                                        return true;
                                    }

                                    // A Script or NotSet net amount passes only without reverse
                                    // charge, and only when net and gross are both safe.
                                    if ((netAmountField.RecognitionSource == RecognitionSource.Script || netAmountField.RecognitionSource == RecognitionSource.NotSet) && !isReverseCharge && netAmountField.Safe && brutoAmountField != null && brutoAmountField.Safe)
                                    {
                                        return true;
                                    }

                                    // Any other source fails, and so do Script or NotSet amounts
                                    // that are not both safe or that come with reverse charge.
                                    this.WriteLog(string.Format("{0} stammt aus der falschen Quelle", "Nettobetrag"), ManagerMessage.Error);
                                }
                            }
                        }
                        else
                        {
                            // A safe second rate means two tax rates on the document, which fails.
                            this.WriteLog(string.Format("Mehr als ein Umsatzsteuersatz gefunden! {0}", steuersatzFieldTwo.Text), ManagerMessage.Error);
                        }
                    }
                    else
                    {
                        this.WriteLog(string.Format("Umsatzsteuer nicht sicher: {0}", steuersatzField.Text), ManagerMessage.Error);
                    }
                }
                else
                {
                    this.WriteLog("Umsatzsteuer nicht gefunden", ManagerMessage.Error);
                }

                return false;
            }
            catch (Exception ex)
            {
                // Exceptions go to the engine log only, and the method returns false.
                _log.Error(ex);
            }

            return false;
        }

        /// <summary>
        /// The field service is resolved from the kernel on every call, and the field is looked up
        /// by its internal name.
        /// </summary>
        private Field GetFieldByInternalName(string internalNameOfField)
        {
            IFieldService service = Kernel.Instance.Get<IFieldService>();
            return service.GetFieldByInternalName(internalNameOfField);
        }

        /// <summary>
        /// Derives Steuersatz1 as a percentage from net and gross and marks it safe. Nothing is
        /// derived when either amount is missing, not positive or not safe.
        /// </summary>
        private void SetSteuersatzOne()
        {
            int repldifference = (int)1;
            // These two constants turn the ratio of gross to net into a percentage: rate = (gross
            // / net - 1) * 100.
            int multiplyer = 100;

            // UmsatzsteuerBetrag wird berechnet.
            decimal? netAmount = 0, grossAmount = 0;

            RecognitionResult netAmountItem = this._document.GetFinalResult("Nettobetrag");
            if (netAmountItem != null &&
            netAmountItem.InternalValue != null)
            {
                // Amounts are taken as absolute values. A result without an internal value leaves
                // 0, which the positive check below rejects.
                netAmount = Math.Abs((decimal)netAmountItem.InternalValue);
            }

            RecognitionResult grossAmountItem = this._document.GetFinalResult("Bruttobetrag");
            if (grossAmountItem != null &&
            grossAmountItem.InternalValue != null)
            {
                grossAmount = Math.Abs((decimal)grossAmountItem.InternalValue);
            }

            if (netAmountItem == null || grossAmountItem == null) // Wenn Beträge nicht vorhanden
            {
                return; // Berechnung abbrechen
            }

            // When both amounts come from learning and are equal, both become safe by calculation
            // and VAT is set to 0,00. The calculation below still runs if both amounts count as
            // safe.
            if (netAmountItem.RecognitionSource.IsLearning() && grossAmountItem.RecognitionSource.IsLearning())
            {
                // Betragsfelder wurden aus dem Training befüllt. UmstRate 0 annehmen. (<=> UmstBetrag = 0)
                if (netAmount == grossAmount)
                {
                    netAmountItem.Validity = valreza.CaptureThis.Common.Recognition.ValidityContainer.SafeByCalculation;
                    grossAmountItem.Validity = valreza.CaptureThis.Common.Recognition.ValidityContainer.SafeByCalculation;

                    Field umsatzSteuerBetragField = Kernel.Instance.Get<IFieldService>().GetFieldByInternalName("VAT");
                    this.SetFieldValue(umsatzSteuerBetragField, "0,00", 0, false, ValidityContainer.SafeByCalculation);
                }
            }

            if (netAmount <= 0 || grossAmount <= 0)
            {
                return;
            }

            if (!netAmountItem.Safe)
            {
                return;
            }

            if (!grossAmountItem.Safe)
            {
                return;
            }

            // Steuersatz hat den Wert bezogen auf 100
            // Testbeispiel: Nettobetrag= 100.00, MWST = 15.00, Gesamt = 115.00, Steuersatz = 15
            var umsatzSteuerBetrag = (((grossAmount / netAmount) - repldifference) * multiplyer).Round(2).Value;

            // Example: net 100.00 and gross 119.00 give 119 / 100 = 1.19, minus 1 is 0.19, and
            // times 100 is 19.00 after rounding to two places. The internal value is set to the
            // decimal because the amount check casts it to decimal.
            this.AddResult("Steuersatz1", umsatzSteuerBetrag.ToString(), "Steuersatz1");
            RecognitionResult steuersatzField = this._document.GetFinalResult("Steuersatz1");
            steuersatzField.InternalValue = umsatzSteuerBetrag;

            this.SetFieldToSafe("Steuersatz1");
        }

        /// <summary>
        /// Validiert ob Ansprechpartner gesetzt werden kann und setezt den Wert falls true
        /// </summary>
        /// <returns>True, wenn Ansprechpartner gesetzt werden kann</returns>
        private bool ValidateContact()
        {
            ContactIdentifier contactIdentifier = new ContactIdentifier();
            // ContactIdentifier is initialized with this instance, so it reads this document's
            // fields.
            contactIdentifier.Intialize(null, this);
            var barcode = ((object)GetFieldValueUnsafe("Barcode")).ToString();
            var recognitionModeName = LogServiceStationNames.GetStationNameByManagerMode(this._document.Mode);
            // Suggestion values are exported only in Completion mode, and the station name passed
            // is derived from the document's mode.
            bool exportSuggestionValues = _document.Mode == ManagerMode.Completion;
            string contactResult = contactIdentifier.GetContact(exportSuggestionValues, barcode, _document.ArchiveId, recognitionModeName, Environment.UserName);

            if (!string.IsNullOrWhiteSpace(contactResult))
            {
                // Ansprechpartner is written only when the result differs from the contact
                // currently stored for the receiver key, but any non-blank result returns true.
                if (contactIdentifier.GetCurrentContactPersonAtReceiverKey() != contactResult)
                {
                    this.WriteLog(string.Format("Ansprechpartner gefunden: {0}", contactResult), ManagerMessage.Success);
                    this.SetFieldValue("Ansprechpartner", contactResult);
                }

                return true;
            }
            else
            {
                this.WriteLog(string.Format("Ansprechpartner konnte nicht ermittelt werden"), ManagerMessage.Error);
            }

            return false;
        }

        /// <summary>
        /// Validiert den Steuerschlüssel bzw. erkennt Steuergruppe 13B
        /// </summary>
        /// <returns>True, wenn die Validierung erfolgreich war</returns>
        /// <remarks>
        /// geändert für LV-3433
        /// </remarks>
        private bool ValidateTaxGroup(out bool isReverseCharge)
        {
            bool validateSuccessful = false;
            isReverseCharge = false;
            // The client id selects the key and the variant: K13b, K19a through the AT variant,
            // K-Aus through the CH variant, an empty key, or OB followed by the other codes of
            // TaxIrrelevantFieldsPL. Any other client returns false without reverse charge.
            if (Document.ClientId == Constants.VDE_ClientId)
            {
                validateSuccessful = this.ValidateTaxGroup(out isReverseCharge, "K13b");
            }
            else if (Document.ClientId == Constants.VAT_ClientId)
            {
                validateSuccessful = this.ValidateTaxGroupAT(out isReverseCharge, "K19a");
            }
            else if (Document.ClientId == Constants.VCH_ClientId)
            {
                validateSuccessful = this.ValidateTaxGroupCH(out isReverseCharge, "K-Aus");
            }
            else if (Document.ClientId == Constants.VGB_ClientId)
            {
                // With the empty key, the supplier group can match only when
                // DisableTaxGroupFromSupplier leaves it empty, since otherwise it falls back to
                // K-Inl.
                validateSuccessful = this.ValidateTaxGroup(out isReverseCharge, string.Empty);
            }
            else if (Document.ClientId == Constants.VPL_ClientId)
            {
                validateSuccessful = this.ValidateTaxGroup(out isReverseCharge, "OB");
                // When OB is not reverse charge, every other code in TaxIrrelevantFieldsPL is
                // checked in turn. The first code that gives reverse charge ends the loop;
                // otherwise the result and the flag of the last code checked win.
                if (!isReverseCharge)
                {
                    foreach (string taxCode in Constants.TaxIrrelevantFieldsPL)
                    {
                        if (!taxCode.Equals("OB"))
                        {
                            validateSuccessful = this.ValidateTaxGroup(out isReverseCharge, taxCode);
                            if (isReverseCharge)
                            {
                                break;
                            }
                        }
                    }
                }
            }

            return validateSuccessful;
        }

        /// <summary>
        /// Steuergruppe auslesen + prüfen, wie von 13b-Validierung gemacht
        /// </summary>
        /// <returns>true wenn validierung apsast, sonst false</returns>
        private bool ValidateTaxGroup(out bool isReverseCharge, string reverseChargeTaxGroupKey)
        {
            try
            {
                // This shared check serves the VDE, VGB and VPL client ids, with the
                // reverse-charge key passed in. The flag is reset first, so each call in the
                // dispatcher's loop starts clean.
                isReverseCharge = false;
                string wertFuer_13B = reverseChargeTaxGroupKey;
                DocumentField wert13B = this.GetFieldResult("13b");
                // A 13b value set by a completion rule takes precedence. Reverse charge is set
                // when its value row key equals the key, ignoring case, and the method returns
                // true without looking at the supplier or the document; for example, key K13b with
                // a rule value keyed k13b counts as reverse charge.
                if (wert13B != null && wert13B.RecognitionSource == RecognitionSource.Completion)
                {
                    string wert = "";
                    var wert2 = wert13B.InternalValue as IValueRow;
                    if (wert2 != null) wert = wert2.Key ?? "";
                    if(string.Equals(wert, wertFuer_13B, StringComparison.InvariantCultureIgnoreCase))
                    {
                        isReverseCharge = true;
                    }
                    string msg = string.Format("§19a/13b wurde durch die Kontierungsregeln auf {0} gesetzt! Eine weitere Validierung wird nicht ausgeführt!", wert13B.Text);
                    this.WriteLog(msg, ManagerMessage.Success);
                    return true;
                }

                // MWST-Gruppe aus Kreditorendatensatz aus AX erhalten
                var settingFor_DisableTaxGroupFromSupplierSetting = "DisableTaxGroupFromSupplier";
                // DisableTaxGroupFromSupplier is read for the client or globally and is false by
                // default; when it is set, the supplier group is empty.
                bool disableTaxGroupFromSupplier = this._profile.GetCustomSettingValueForClientOrGlobal<bool>(settingFor_DisableTaxGroupFromSupplierSetting, false, base.ExternalClientNumber);
                string taxGroupFromSupplier;
                if (disableTaxGroupFromSupplier)
                {
                    this.WriteLog(string.Format("Steuergruppe des Absenders wird nicht verwendet! ({0} = true)", settingFor_DisableTaxGroupFromSupplierSetting), ManagerMessage.Debug);
                    taxGroupFromSupplier = "";
                }
                else
                {
                    taxGroupFromSupplier = this.GetTaxGroupFromSupplier();
                    // An empty supplier group falls back to K-Inl.
                    if (string.IsNullOrWhiteSpace(taxGroupFromSupplier))
                    {
                        taxGroupFromSupplier = "K-Inl";
                        this.WriteLog(string.Format("Steuergruppe des Absenders ist leer. Standardwert '{0}' wird verwendet!", taxGroupFromSupplier), ManagerMessage.Warning);
                    }
                    else
                    {
                        this.WriteLog(string.Format("Steuergruppe des Absenders ist: '{0}'", taxGroupFromSupplier), ManagerMessage.Info);
                    }
                }

                // MWST-Gruppe überschreiben FF LAN-1989, wenn MWST-Gruppe 0% im Dokument gefunden wurde
                //MWST-Gruppe von FF erhalten
                string taxGroupFromFreeFormTable = this.GetFieldValueAsString("13b_Suche");
                // A document mark of K-Inl, compared with current-culture case, counts as no mark
                // and forces the supplier group to K-Inl.
                if (!string.IsNullOrWhiteSpace(taxGroupFromFreeFormTable) && string.Equals(taxGroupFromFreeFormTable, "K-Inl", StringComparison.CurrentCultureIgnoreCase))
                {
                    taxGroupFromFreeFormTable = null;
                    taxGroupFromSupplier = "K-Inl";
                    this.WriteLog(string.Format("Steuergruppe K-Inl durch FF erkannt! Steuergruppe des Absenders wird auf Standardwert {0} gesetzt!", taxGroupFromSupplier), ManagerMessage.Info);
                }

                // Any other document mark writes the key into 13b with 13b_Suche as source and
                // sets reverse charge. Without a mark, 13b receives the supplier group.
                if (!string.IsNullOrWhiteSpace(taxGroupFromFreeFormTable))
                {
                    this.WriteLog(string.Format("Auf dem Dokument wurde ein {0} Kennzeichen ermittelt ({1})", wertFuer_13B, taxGroupFromFreeFormTable), ManagerMessage.Info);
                    this.AddResult("13b", wertFuer_13B, "13b_Suche");
                    isReverseCharge = true;
                }
                else
                {
                    this.AddResult("13b", taxGroupFromSupplier);
                }

                if (!disableTaxGroupFromSupplier)
                {
                    if (string.IsNullOrWhiteSpace(taxGroupFromSupplier))
                    {
                        this.WriteLog(string.Format("In der Datenbank ist keine MWST-Gruppe hinterlegt."), ManagerMessage.Error);
                        return false;
                    }
                    else
                    {
                        this.WriteLog(string.Format("Aus der Kreditorendatenbank wurde folgender Wert ermittelt: {0}", taxGroupFromSupplier), ManagerMessage.Info);
                    }
                }

                // From here, the outcome depends on the document mark and on whether the supplier
                // group equals the key. A mark with a match is safe and true. A mark without a
                // match is plausible and true only when the supplier group is disabled, with the
                // reverse-charge flag still set in both cases. A match without a mark depends on
                // the ignore setting, and neither one is safe and true.
                bool addressTaxGroupIsReverse_TG = string.Equals(taxGroupFromSupplier, wertFuer_13B, StringComparison.InvariantCultureIgnoreCase);
                if (!string.IsNullOrWhiteSpace(taxGroupFromFreeFormTable))
                {
                    if (!addressTaxGroupIsReverse_TG)
                    {
                        if (disableTaxGroupFromSupplier)
                        {
                            this.WriteLog(string.Format("MWST-Gruppe für Kreditor und vom Dokument ermittelt sind nicht gleich (Kreditor: {0}, Dokument: {1})", taxGroupFromSupplier, taxGroupFromFreeFormTable), ManagerMessage.Warning);
                            this.SetFieldPlausible("13b");
                            return true;
                        }
                        else
                        {
                            this.WriteLog(string.Format("MWST-Gruppe für Kreditor und vom Dokument ermittelt sind nicht gleich (Kreditor: {0}, Dokument: {1})", taxGroupFromSupplier, taxGroupFromFreeFormTable), ManagerMessage.Error);
                            this.SetFieldPlausible("13b");
                            return false;
                        }
                    }
                    else
                    {
                        if (addressTaxGroupIsReverse_TG)
                        {
                            isReverseCharge = true;
                            this.WriteLog(string.Format("MWST-Gruppe für Kreditor und vom Dokument ermittelt sind gleich ({0})", taxGroupFromSupplier), ManagerMessage.Success);
                            this.SetFieldToSafe("13b");
                            return true;
                        }
                    }
                }
                else
                { 
                    if (addressTaxGroupIsReverse_TG)
                    {
                        // The ignore setting defaults to true: 13b is replaced by K-Inl as
                        // plausible, and reverse charge stays false. Example: key K13b, supplier
                        // group K13b and no mark on the document give K-Inl and true.
                        if (this._profile.GetCustomSettingValueForClientOrGlobal<bool>("IgnoreTaxGroupFromSupplierIfK19aAndNotOnDocument", true, ExternalClientNumber))
                        {
                            this.WriteLog(string.Format("MWST-Gruppe für Kreditor und vom Dokument ermittelt sind nicht gleich (Kreditor: {0}, Dokument: {1})", taxGroupFromSupplier, taxGroupFromFreeFormTable), ManagerMessage.Warning);
                            this.WriteLog(string.Format("Steuergruppe aus AX wird ignoriert! ({0} = true)", "IgnoreTaxGroupFromSupplierIfK19aAndNotOnDocument"), ManagerMessage.Debug);
                            this.AddResult("13b", "K-Inl");
                            this.SetFieldPlausible("13b");
                            return true;
                        }
                        else
                        {
                            this.WriteLog(string.Format("MWST-Gruppe für Kreditor und vom Dokument ermittelt sind nicht gleich (Kreditor: {0}, Dokument: {1})", taxGroupFromSupplier, taxGroupFromFreeFormTable), ManagerMessage.Error);
                            // With the ignore setting false, a reverse-charge group that comes
                            // only from the supplier fails.
                            return false;
                        }
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(taxGroupFromFreeFormTable))
                        {
                            this.WriteLog(string.Format("Auf dem Dokument wurde kein {0} Kennzeichen ermittelt.", wertFuer_13B), ManagerMessage.Info);
                        }
                        else if (taxGroupFromFreeFormTable.Equals(taxGroupFromSupplier))
                        {
                            this.WriteLog(string.Format("MWST-Gruppe für Kreditor und vom Dokument ermittelt sind gleich ({0})", taxGroupFromSupplier), ManagerMessage.Success);
                        }
                        else if (!(taxGroupFromFreeFormTable.Equals(taxGroupFromSupplier)))
                        {
                            this.WriteLog(string.Format("MWST-Gruppe für Kreditor und vom Dokument ermittelt sind nicht gleich (Kreditor: {0}, Dokument: {1})", taxGroupFromSupplier, wertFuer_13B), ManagerMessage.Info);
                        }

                        // With no mark and no match, the supplier group stays in 13b, is marked
                        // safe, and the check passes without reverse charge.
                        this.SetFieldToSafe("13b");
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception resets reverse charge and fails.
                isReverseCharge = false;
                this.WriteLog(ex.ToString(), ManagerMessage.Error);
            }

            return false;
        }


        /// <summary>
        /// Steuergruppe auslesen + prüfen, wie von 19a-Validierung gemacht
        /// </summary>
        /// <returns>true wenn validierung apsast, sonst false</returns>
        private bool ValidateTaxGroupAT(out bool isReverseCharge, string reverseChargeTaxGroupKey)
        {
            try
            {
                // This follows the same steps as ValidateTaxGroup with the K19a key: a completion
                // rule value takes precedence, the supplier group defaults to K-Inl, and a
                // document mark other than K-Inl sets reverse charge. Only the final no-mark,
                // no-match branch differs.
                isReverseCharge = false;
                string wertFuer_19A = reverseChargeTaxGroupKey;
                DocumentField wert19A = this.GetFieldResult("13b");
                // It reads the same 13b field as the shared check, so here a rule value keyed K19a
                // marks reverse charge.
                if (wert19A != null && wert19A.RecognitionSource == RecognitionSource.Completion)
                {
                    string wert = "";
                    var wert2 = wert19A.InternalValue as IValueRow;
                    if (wert2 != null) wert = wert2.Key ?? "";
                    if (string.Equals(wert, wertFuer_19A, StringComparison.InvariantCultureIgnoreCase))
                    {
                        isReverseCharge = true;
                    }
                    string msg = string.Format("§19a/13b wurde durch die Kontierungsregeln auf {0} gesetzt! Eine weitere Validierung wird nicht ausgeführt!", wert19A.Text);
                    this.WriteLog(msg, ManagerMessage.Success);
                    return true;
                }

                // MWST-Gruppe aus Kreditorendatensatz aus AX erhalten
                var settingFor_DisableTaxGroupFromSupplierSetting = "DisableTaxGroupFromSupplier";
                bool disableTaxGroupFromSupplier = this._profile.GetCustomSettingValueForClientOrGlobal<bool>(settingFor_DisableTaxGroupFromSupplierSetting, false, base.ExternalClientNumber);
                string taxGroupFromSupplier;
                if (disableTaxGroupFromSupplier)
                {
                    this.WriteLog(string.Format("Steuergruppe des Absenders wird nicht verwendet! ({0} = true)", settingFor_DisableTaxGroupFromSupplierSetting), ManagerMessage.Debug);
                    taxGroupFromSupplier = "";
                }
                else
                {
                    taxGroupFromSupplier = this.GetTaxGroupFromSupplier();
                    if (string.IsNullOrWhiteSpace(taxGroupFromSupplier))
                    {
                        taxGroupFromSupplier = "K-Inl";
                        this.WriteLog(string.Format("Steuergruppe des Absenders ist leer. Standardwert '{0}' wird verwendet!", taxGroupFromSupplier), ManagerMessage.Warning);
                    }
                    else
                    {
                        this.WriteLog(string.Format("Steuergruppe des Absenders ist: '{0}'", taxGroupFromSupplier), ManagerMessage.Info);
                    }
                }

                // MWST-Gruppe überschreiben FF LAN-1989, wenn MWST-Gruppe 0% im Dokument gefunden wurde
                //MWST-Gruppe von FF erhalten
                string taxGroupFromFreeFormTable = this.GetFieldValueAsString("13b_Suche");
                if (!string.IsNullOrWhiteSpace(taxGroupFromFreeFormTable) && string.Equals(taxGroupFromFreeFormTable, "K-Inl", StringComparison.CurrentCultureIgnoreCase))
                {
                    taxGroupFromFreeFormTable = null;
                    taxGroupFromSupplier = "K-Inl";
                    this.WriteLog(string.Format("Steuergruppe K-Inl durch FF erkannt! Steuergruppe des Absenders wird auf Standardwert {0} gesetzt!", taxGroupFromSupplier), ManagerMessage.Info);
                }

                if (!string.IsNullOrWhiteSpace(taxGroupFromFreeFormTable))
                {
                    this.WriteLog(string.Format("Auf dem Dokument wurde ein {0} Kennzeichen ermittelt ({1})", wertFuer_19A, taxGroupFromFreeFormTable), ManagerMessage.Info);
                    this.AddResult("13b", wertFuer_19A, "13b_Suche");
                    isReverseCharge = true;
                }
                else
                {
                    this.AddResult("13b", taxGroupFromSupplier);
                }

                if (!disableTaxGroupFromSupplier)
                {
                    if (string.IsNullOrWhiteSpace(taxGroupFromSupplier))
                    {
                        this.WriteLog(string.Format("In der Datenbank ist keine MWST-Gruppe hinterlegt."), ManagerMessage.Error);
                        return false;
                    }
                    else
                    {
                        this.WriteLog(string.Format("Aus der Kreditorendatenbank wurde folgender Wert ermittelt: {0}", taxGroupFromSupplier), ManagerMessage.Info);
                    }
                }

                // The outcomes match the shared check: a mark with a match is safe, a mark without
                // a match is plausible, and a match without a mark follows the ignore setting.
                bool addressTaxGroupIsReverse_TG = string.Equals(taxGroupFromSupplier, wertFuer_19A, StringComparison.InvariantCultureIgnoreCase);
                if (!string.IsNullOrWhiteSpace(taxGroupFromFreeFormTable))
                {
                    if (!addressTaxGroupIsReverse_TG)
                    {
                        if (disableTaxGroupFromSupplier)
                        {
                            this.WriteLog(string.Format("MWST-Gruppe für Kreditor und vom Dokument ermittelt sind nicht gleich (Kreditor: {0}, Dokument: {1})", taxGroupFromSupplier, taxGroupFromFreeFormTable), ManagerMessage.Warning);
                            this.SetFieldPlausible("13b");
                            return true;
                        }
                        else
                        {
                            this.WriteLog(string.Format("MWST-Gruppe für Kreditor und vom Dokument ermittelt sind nicht gleich (Kreditor: {0}, Dokument: {1})", taxGroupFromSupplier, taxGroupFromFreeFormTable), ManagerMessage.Error);
                            this.SetFieldPlausible("13b");
                            return false;
                        }
                    }
                    else
                    {
                        if (addressTaxGroupIsReverse_TG)
                        {
                            isReverseCharge = true;
                            this.WriteLog(string.Format("MWST-Gruppe für Kreditor und vom Dokument ermittelt sind gleich ({0})", taxGroupFromSupplier), ManagerMessage.Success);
                            this.SetFieldToSafe("13b");
                            return true;
                        }
                    }
                }
                else
                {
                    if (addressTaxGroupIsReverse_TG)
                    {
                        // Example: supplier group K19a with no mark on the document gives 13b as
                        // K-Inl, marked plausible, while the setting is at its default.
                        if (this._profile.GetCustomSettingValueForClientOrGlobal<bool>("IgnoreTaxGroupFromSupplierIfK19aAndNotOnDocument", true, ExternalClientNumber))
                        {
                            this.WriteLog(string.Format("MWST-Gruppe für Kreditor und vom Dokument ermittelt sind nicht gleich (Kreditor: {0}, Dokument: {1})", taxGroupFromSupplier, taxGroupFromFreeFormTable), ManagerMessage.Warning);
                            this.WriteLog(string.Format("Steuergruppe aus AX wird ignoriert! ({0} = true)", "IgnoreTaxGroupFromSupplierIfK19aAndNotOnDocument"), ManagerMessage.Debug);
                            this.AddResult("13b", "K-Inl");
                            this.SetFieldPlausible("13b");
                            return true;
                        }
                        else
                        {
                            this.WriteLog(string.Format("MWST-Gruppe für Kreditor und vom Dokument ermittelt sind nicht gleich (Kreditor: {0}, Dokument: {1})", taxGroupFromSupplier, taxGroupFromFreeFormTable), ManagerMessage.Error);
                            return false;
                        }
                    }
                    else
                    {
                        if (!addressTaxGroupIsReverse_TG)
                        {
                            // The no-mark, no-match case logs the groups as equal without
                            // comparing them, marks the supplier group in 13b safe and passes.
                            this.WriteLog(string.Format("MWST-Gruppe für Kreditor und vom Dokument ermittelt sind gleich ({0})", taxGroupFromSupplier), ManagerMessage.Success);
                            this.SetFieldToSafe("13b");
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception resets reverse charge and fails.
                isReverseCharge = false;
                this.WriteLog(ex.ToString(), ManagerMessage.Error);
            }

            return false;
        }

         /// <summary>
        /// Steuergruppe auslesen + prüfen, wie von 13b-Validierung gemacht
        /// </summary>
        /// <returns>true wenn validierung apsast, sonst false</returns>
        /// <remarks>
        /// Geändert für LV-3433
        /// </remarks>
        private bool ValidateTaxGroupCH(out bool isReverseCharge, string reverseChargeTaxGroupKey)
        {
            try
            {
                // This follows the same steps as the shared check, with the K-Aus key passed by
                // the dispatcher. Its final branch behaves like the AT variant.
                isReverseCharge = false;
                string wertFuer_13B = reverseChargeTaxGroupKey;
                DocumentField wert13B = this.GetFieldResult("13b");
                if (wert13B != null && wert13B.RecognitionSource == RecognitionSource.Completion)
                {
                    string wert = "";
                    var wert2 = wert13B.InternalValue as IValueRow;
                    if (wert2 != null) wert = wert2.Key ?? "";
                    if (string.Equals(wert, wertFuer_13B, StringComparison.InvariantCultureIgnoreCase))
                    {
                        isReverseCharge = true;
                    }
                    string msg = string.Format("§19a/13b wurde durch die Kontierungsregeln auf {0} gesetzt! Eine weitere Validierung wird nicht ausgeführt!", wert13B.Text);
                    this.WriteLog(msg, ManagerMessage.Success);
                    return true;
                }

                // MWST-Gruppe aus Kreditorendatensatz aus AX erhalten
                var settingFor_DisableTaxGroupFromSupplierSetting = "DisableTaxGroupFromSupplier";
                bool disableTaxGroupFromSupplier = this._profile.GetCustomSettingValueForClientOrGlobal<bool>(settingFor_DisableTaxGroupFromSupplierSetting, false, base.ExternalClientNumber);
                string taxGroupFromSupplier;
                if (disableTaxGroupFromSupplier)
                {
                    this.WriteLog(string.Format("Steuergruppe des Absenders wird nicht verwendet! ({0} = true)", settingFor_DisableTaxGroupFromSupplierSetting), ManagerMessage.Debug);
                    taxGroupFromSupplier = "";
                }
                else
                {
                    taxGroupFromSupplier = this.GetTaxGroupFromSupplier();
                    if (string.IsNullOrWhiteSpace(taxGroupFromSupplier))
                    {
                        taxGroupFromSupplier = "K-Inl";
                        this.WriteLog(string.Format("Steuergruppe des Absenders ist leer. Standardwert '{0}' wird verwendet!", taxGroupFromSupplier), ManagerMessage.Warning);
                    }
                    else
                    {
                        this.WriteLog(string.Format("Steuergruppe des Absenders ist: '{0}'", taxGroupFromSupplier), ManagerMessage.Info);
                    }
                }

                // MWST-Gruppe überschreiben FF LAN-1989, wenn MWST-Gruppe 0% im Dokument gefunden wurde
                //MWST-Gruppe von FF erhalten
                string taxGroupFromFreeFormTable = this.GetFieldValueAsString("13b_Suche");
                if (!string.IsNullOrWhiteSpace(taxGroupFromFreeFormTable) && string.Equals(taxGroupFromFreeFormTable, "K-Inl", StringComparison.CurrentCultureIgnoreCase))
                {
                    taxGroupFromFreeFormTable = null;
                    taxGroupFromSupplier = "K-Inl";
                    this.WriteLog(string.Format("Steuergruppe K-Inl durch FF erkannt! Steuergruppe des Absenders wird auf Standardwert {0} gesetzt!", taxGroupFromSupplier), ManagerMessage.Info);
                }

                if (!string.IsNullOrWhiteSpace(taxGroupFromFreeFormTable))
                {
                    this.WriteLog(string.Format("Auf dem Dokument wurde ein {0} Kennzeichen ermittelt ({1})", wertFuer_13B, taxGroupFromFreeFormTable), ManagerMessage.Info);
                    this.AddResult("13b", wertFuer_13B, "13b_Suche");
                    isReverseCharge = true;
                }
                else
                {
                    this.AddResult("13b", taxGroupFromSupplier);
                }

                if (!disableTaxGroupFromSupplier)
                {
                    if (string.IsNullOrWhiteSpace(taxGroupFromSupplier))
                    {
                        this.WriteLog(string.Format("In der Datenbank ist keine MWST-Gruppe hinterlegt."), ManagerMessage.Error);
                        return false;
                    }
                    else
                    {
                        this.WriteLog(string.Format("Aus der Kreditorendatenbank wurde folgender Wert ermittelt: {0}", taxGroupFromSupplier), ManagerMessage.Info);
                    }
                }

                // Example: supplier group K-Aus together with a document mark gives a safe 13b and
                // reverse charge.
                bool addressTaxGroupIsReverse_TG = string.Equals(taxGroupFromSupplier, wertFuer_13B, StringComparison.InvariantCultureIgnoreCase);
                if (!string.IsNullOrWhiteSpace(taxGroupFromFreeFormTable))
                {
                    if (!addressTaxGroupIsReverse_TG)
                    {
                        if (disableTaxGroupFromSupplier)
                        {
                            this.WriteLog(string.Format("MWST-Gruppe für Kreditor und vom Dokument ermittelt sind nicht gleich (Kreditor: {0}, Dokument: {1})", taxGroupFromSupplier, taxGroupFromFreeFormTable), ManagerMessage.Warning);
                            this.SetFieldPlausible("13b");
                            return true;
                        }
                        else
                        {
                            this.WriteLog(string.Format("MWST-Gruppe für Kreditor und vom Dokument ermittelt sind nicht gleich (Kreditor: {0}, Dokument: {1})", taxGroupFromSupplier, taxGroupFromFreeFormTable), ManagerMessage.Error);
                            this.SetFieldPlausible("13b");
                            return false;
                        }
                    }
                    else
                    {
                        if (addressTaxGroupIsReverse_TG)
                        {
                            isReverseCharge = true;
                            this.WriteLog(string.Format("MWST-Gruppe für Kreditor und vom Dokument ermittelt sind gleich ({0})", taxGroupFromSupplier), ManagerMessage.Success);
                            this.SetFieldToSafe("13b");
                            return true;
                        }
                    }
                }
                else
                {
                    if (addressTaxGroupIsReverse_TG)
                    {
                        if (this._profile.GetCustomSettingValueForClientOrGlobal<bool>("IgnoreTaxGroupFromSupplierIfK19aAndNotOnDocument", true, ExternalClientNumber))
                        {
                            this.WriteLog(string.Format("MWST-Gruppe für Kreditor und vom Dokument ermittelt sind nicht gleich (Kreditor: {0}, Dokument: {1})", taxGroupFromSupplier, taxGroupFromFreeFormTable), ManagerMessage.Warning);
                            this.WriteLog(string.Format("Steuergruppe aus AX wird ignoriert! ({0} = true)", "IgnoreTaxGroupFromSupplierIfK19aAndNotOnDocument"), ManagerMessage.Debug);
                            this.AddResult("13b", "K-Inl");
                            this.SetFieldPlausible("13b");
                            return true;
                        }
                        else
                        {
                            this.WriteLog(string.Format("MWST-Gruppe für Kreditor und vom Dokument ermittelt sind nicht gleich (Kreditor: {0}, Dokument: {1})", taxGroupFromSupplier, taxGroupFromFreeFormTable), ManagerMessage.Error);
                            return false;
                        }
                    }
                    else
                    {
                        if (!addressTaxGroupIsReverse_TG)
                        {
                            this.WriteLog(string.Format("MWST-Gruppe für Kreditor und vom Dokument ermittelt sind gleich ({0})", taxGroupFromSupplier), ManagerMessage.Success);
                            this.SetFieldToSafe("13b");
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception resets reverse charge and fails.
                isReverseCharge = false;
                this.WriteLog(ex.ToString(), ManagerMessage.Error);
            }

            return false;
        }

        /// <summary>
        /// Kreditoren zur AX- bzw. Avanti-Bestellnummer holen.
        /// </summary>
        /// <returns>Kreditor</returns>
        private List<string> GetSuppliersFromPo()
        {
            // BestellnummerAX takes precedence, so when it has a value Bestellnummer is not looked
            // at. Supplier values are converted to strings, and with neither number an empty list
            // is returned.
            object val = GetFieldValue("BestellnummerAX");
            if ((val != null) && (!string.IsNullOrEmpty(val.ToString())))
            {
                return GetColumnValuesFromValueList(val.ToString(), "PurchNum", "BestellnummerAX", "Supplier").ConvertAll(v => v?.ToString());
            }

            object bestellnummerVal = GetFieldValue("Bestellnummer");
            if ((bestellnummerVal != null) && (!string.IsNullOrEmpty(bestellnummerVal.ToString())))
            {
                return GetColumnValuesFromValueList(bestellnummerVal.ToString(), "PurchOrder", "Bestellnummer", "Supplier").ConvertAll(v => v?.ToString());
            }

            return new List<string>();
        }

        private string GetSupplierFromReceiverSearch()
        {
            object val = GetFieldValue("Kreditor_Suche");
            if (val != null)
            {
                // Spaces are removed, and the first run of seven digits is taken. Example: Nr. 100
                // 0002 becomes Nr.1000002 and yields 1000002, and an eight-digit 12345678 yields
                // 1234567. No value or no match gives null.
                Match m = Regex.Match(val.ToString().Replace(" ", ""), @"\d{7}");
                if (m.Success)
                {
                    return m.Value;
                }
            }

            return null;
        }

        private string GetTaxGroupFromSupplier()
        {
            string taxGroupCode = "";
            string taxGroupFromSupplier = GetFieldValueAsString("Kreditor");
            if (!string.IsNullOrEmpty(taxGroupFromSupplier))
            {
                // The Kreditor value is looked up in v_Supplier by ACCOUNTNUM, and the first
                // TAXGROUP is returned. No Kreditor or no row gives an empty string.
                var val3 = GetColumnValuesFromValueList(taxGroupFromSupplier, "ACCOUNTNUM", "v_Supplier", "TAXGROUP");
                if (val3 != null && val3.Count > 0)
                {
                    taxGroupCode = val3.ElementAt(0)?.ToString();
                }
            }

            return taxGroupCode;
        }

        private string GetSupplierName(string supplierNo)
        {
            if (!string.IsNullOrEmpty(supplierNo))
            {
                // The name is looked up in v_Supplier by ACCOUNTNUM. ValidateSupplier's
                // alternative filter uses it, and an empty name keeps the alternative.
                var names = GetColumnValuesFromValueList(supplierNo, "ACCOUNTNUM", "v_Supplier", "NAME");
                if (names?.Count>0)
                {
                    return names.ElementAt(0)?.ToString();
                }
            }

            return "";
        }

        private void SetDefaultCurrency()
        {
            try
            {
                // Nothing happens without a receiver number or when Währung already has a value.
                // The query runs only to fill an empty currency.
                var receiverNumber = GetFieldValueAsString("DebitorNumber");
                if (string.IsNullOrWhiteSpace(receiverNumber))
                {
                    return;
                }

                string fieldKey = "Währung";
                var currency = GetFieldValueAsString(fieldKey);
                if (!string.IsNullOrWhiteSpace(currency))
                {
                    WriteLog($"Währung ist bereits auf {currency} gesetzt!", ManagerMessage.Debug);
                    return;
                }

                var connectionFactory = Kernel.Instance.Get<IDBConnectionFactory>();
                using (IDBConnection connection = connectionFactory.Create())
                {
                    connection.Open();
                    WriteLog($"Prüfe Währung für {receiverNumber} Empfänger", ManagerMessage.Debug);
                    var sql = "SELECT Currencycode FROM v_mandant WHERE DATAAREAID = @number";
                    using (var command = new SqlCommand(sql, (SqlConnection)connection.Connection))
                    {
                        // The receiver number is passed as a command parameter rather than joined
                        // into the SQL text.
                        command.Parameters.Add("number", receiverNumber);
                        using (SqlDataReader sqlDataReader = command.ExecuteReader())
                        {
                            // Rows are read until the first non-blank currency, which is set and
                            // marked safe by database. Blank rows are skipped, and with no row
                            // Währung stays empty.
                            while (sqlDataReader.Read())
                            {
                                string curr = sqlDataReader[0].ToString();
                                if (!string.IsNullOrWhiteSpace(curr))
                                {
                                    SetFieldValue(fieldKey, curr);
                                    SetFieldToSafeByDatabase(fieldKey);
                                    WriteLog($"Währung durch Datenbank auf {curr} gesetzt!", ManagerMessage.Success);
                                    break;
                                }
                            }
                        }
                    }

                    connection.Close();
                }
            }
            catch (Exception ex)
            {
                // Errors go to both logs and are not rethrown, so Process continues without a
                // default currency.
                _log.ErrorFormat("{0}:{1}", ex.Message, ex);
                this.WriteLog(ex.ToString(), ManagerMessage.Error);
            }
        }

        #endregion
    }
}
