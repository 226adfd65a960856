/*
 * Runs after recognition to decide whether a document may be exported automatically ("dark"
 * processing) and to log why or why not. Process skips doctypes rejected by the booking-table
 * service, as well as delivery notes and payment or direct-debit advices. Otherwise Initialize
 * stores per-document state (profile, document, barcode, station name, booking manager) in fields
 * that the later helpers read, so it must run first. Process then optionally sets payment
 * conditions, runs the custom-setting rules through ValidateForDarkProcessing and RunValidations,
 * and persists the outcome. Under a lock named after the profile, it combines that outcome with a
 * mode-dependent duplicate check, then logs the booking rows, export warnings and elapsed time.
 */
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Lock;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.AF.Common.Tools;
using valreza.Jalretor.WebServiceClients.Completion;
using valreza.DocumentTranslation;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Booking;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Core.Services;
using valreza.Learning.Core.Services.Booking;
using valreza.Learning.Domain.Entities.DuplicateCheck;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Recognition.LearningSolution;
using valreza.Translation;
using valreza.Workflow.Core;
using Ninject;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;


namespace valreza.Jalretor.WebServiceClients.Recognition
{
    [Programmability("Buchungslogik nach der Erkennung und Prüfung auf automatischen Export", 999999)]
    [valreza.CompletionV2.WinForm.Programmability.KeyDescription("Buchungen aus Feldwerten erzeugen")]
    public class BookingPostProcessing : ProgrammabilityBase, 
        IPostProcessing, IRecognitionModule
    {
        static readonly ILog _log = LogManager.GetLogger(typeof(BookingPostProcessing));

        /// <summary>
        /// Overwritten by Initialize on every Process call, so an instance describes one document
        /// at a time.
        /// </summary>
        BookingManager _bookingManager;
        RecognitionDocument _document;
        Profile _profile;
        string _barcode;
        string _stationName;
        readonly IFieldService _fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();

        readonly LineItemDataTableFactory _lineItemDataTableFactory = new LineItemDataTableFactory();

        public void Process(RecognitionDocument recognitionDocument, Profile profile)
        {
            if (recognitionDocument == null) throw new ArgumentNullException("recognitionDocument");
            if (profile == null) throw new ArgumentNullException("profile");

            var bookingTableService = IoC_Kernel.Kernel.Instance.Get<IBookingTableRecognitionService>();
            // A rejected doctype is only written to the internal log; the document's flags are
            // left unchanged.
            if (!bookingTableService.CheckDoctype(recognitionDocument))
            {
                _log.Info("BookingPostProcessing is not valid for this Doctype.");
            }
            else if (DoctypeHelper.IsOfDoctype(recognitionDocument, "Lieferschein") ||
                     DoctypeHelper.IsOfDoctype(recognitionDocument, "Zahlungsavis", "Lastschriftavis"))
            {
                WriteLog("BookingPostProcessing is not valid for 'Delivery note' and 'Payment advice'", "Info");
            }
            else
            {
                Initialize(recognitionDocument, profile);

                // AllSafe is reset here; only the dark-processing branch below can set it back to
                // true.
                recognitionDocument.AllSafe = false;

                // SetPaymentConditions needs _bookingManager, so it must come after Initialize.
                SetPaymentConditions();

                var sw = new Stopwatch();
                sw.Start();

                var bookingTable = recognitionDocument.GetBookingTable();

                // Dark processing counts as enabled when the profile has no value for this
                // setting.
                var isDarkProcessingEnabled = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.EnableDarkProcessingFeature, true);

                // When the feature is disabled, this is false without running the custom-setting
                // rules, because ValidateForDarkProcessing short-circuits on the flag.
                var canProcessDark = ValidateForDarkProcessing(
                    recognitionDocument, bookingTable, isDarkProcessingEnabled);

                // A failure to persist the flag is logged and swallowed, so processing continues
                // with the computed value.
                try
                {
                    recognitionDocument.CustomSettingsExecuted = true;
                    var _documentService = IoC_Kernel.Kernel.Instance.Get<IDocumentService>();
                    _documentService.UpdateCanProcessDark(recognitionDocument.ArchiveId, canProcessDark);
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
                var isMigration = recognitionDocument.Mode == ManagerMode.Migration;
                var isReimport = recognitionDocument.Mode == ManagerMode.Reimport;
                var isWatchfolder = recognitionDocument.Mode == ManagerMode.Watchfolder;
                // For a profile named "Invoices" this gives
                // "valreza.capturethis.DuplicateCheck.invoices.lock". The duplicate check and the
                // duplicate-record insert below both run while it is held.
                var lockFileName = $"valreza.capturethis.DuplicateCheck.{this._profile.DisplayName.ToLower().RemoveSpecialChars(true)}.lock";
                using (var mutex = new MutexTaskLock(lockFileName))
                {
                    mutex.TrySetLock(30000, 500, true);
                    var autoExport = true;
                    // Migration and Watchfolder let the duplicate check decide, Reimport is always
                    // true, and any other mode is false. Below, autoExport is only read for
                    // Migration.
                    if (isMigration || isWatchfolder)
                    {
                        autoExport = AutoExportByDuplicateCheck(recognitionDocument);
                    }
                    else if (isReimport)
                    {
                        autoExport = true;
                    }
                    else
                    {
                        autoExport = false;
                    }
                    if (canProcessDark && isDarkProcessingEnabled)
                    {
                        // Only Migration turns off dark processing when a duplicate is found.
                        // Watchfolder stays true even if the check logged a duplicate.
                        var processingWithoutManualCheck = true;
                        if (isMigration)
                        {
                            processingWithoutManualCheck = autoExport;
                        }
                        if (isMigration || isWatchfolder)
                        {
                            // The record is inserted after the check, and only for doctypes in the
                            // duplicate-check list.
                            if (DoctypeHelper.IsOfDoctype(recognitionDocument, InternalNameDoctypeMapper.GetDocTypesForDuplicateCheck()))
                            {
                                InsertDuplicateRecord(recognitionDocument);
                            }
                        }
                        // The result is mirrored onto the container, when it is a
                        // DocumentContainer, and onto the document itself.
                        var dc = recognitionDocument.DocumentContainer as DocumentContainer;
                        if (dc != null) dc.CanProcessDark = processingWithoutManualCheck;
                        recognitionDocument.CanProcessDark = processingWithoutManualCheck;
                        recognitionDocument.AllSafe = processingWithoutManualCheck;
                    }
                    else
                    {
                        // AllSafe stays false from the reset near the start of Process.
                        recognitionDocument.CanProcessDark = false;
                    }

                }

                // Each booking row is logged separately; rows longer than 100 characters are
                // wrapped by GetRowTexts.
                if ((bookingTable != null) && bookingTable.Rows.Any())
                {
                    var rowTexts = GetRowTexts(bookingTable);
                    foreach (var rowText in rowTexts)
                    {
                        WriteLog("Info", _stationName, rowText);
                    }
                }
                else
                {
                    WriteLog("Warning", _stationName, TranslationKeys.PostProcessing_NoBookingRowsCreated2);
                }

                // Watchfolder documents get none of these messages. A warning is logged when the
                // feature is off but the document is flagged; an "AE" error is logged when the
                // feature is on but the document is not flagged.
                if (recognitionDocument.Mode != ManagerMode.Watchfolder)
                {
                    if (!isDarkProcessingEnabled)
                    {
                        if(recognitionDocument.CanProcessDark)
                        {
                            WriteLog("Warning", _stationName, TranslationKeys.AutomatischerExport_moeglich_deaktiviert);
                        }
                    }
                    else
                    {
                        if (!recognitionDocument.CanProcessDark)
                        {
                            WriteLog("Error", _stationName, TranslationKeys.AutomatischerExport_nicht_moeglich
                                , null, "AE", DocumentIssueConstants.AE_ResolveAction_2);
                        }
                    }
                }
                sw.Stop();
                // The duration covers everything from before reading the booking table up to this
                // point, including lock waits and the duplicate check.
                var humanReadableTimeDuration = HumanReadableTimeDuration.ConvertToHumanReadableTimeDuration(sw.Elapsed);
                WriteLog("Debug", _stationName, TranslationKeys.RegelnFuerAutomatischenExport_in_p0_verarbeitet, new[] { humanReadableTimeDuration });

            }
        }

        /// <summary>
        /// This setting is off by default. A value set by lookup takes precedence; the backward
        /// search over fields runs only when the lookup set nothing. Any exception is logged and
        /// swallowed.
        /// </summary>
        void SetPaymentConditions()
        {
            var isEnabled = _profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.ACCOUNTING_EnablePaymentConditions, false);
            if (isEnabled)
            {
                try
                {
                    var paymentConditionLogic = new PaymentConditionLogic(_bookingManager);
                    if (!paymentConditionLogic.SetPaymentConditionsIfSetByLookup())
                    {
                        paymentConditionLogic.BackwardSearchFromFields(calledFromCompletion: false);
                    }
                }
                catch (Exception ex)
                {
                    _log.Error(ex);
                }
            }
        }

        void Initialize(RecognitionDocument recognitionDocument, Profile profile)
        {
            // The base initialization runs first, and the barcode is read only after it. A missing
            // barcode becomes an empty string.
            Initialize(recognitionDocument);
            _profile = profile;
            _document = recognitionDocument;
            recognitionDocument.ProfileId = profile.Id;
            _barcode = (GetFieldValueUnsafe("Barcode") ?? "").ToString();
            _stationName = LogServiceStationNames.GetStationNameByManagerMode(recognitionDocument.Mode);
            _bookingManager = new BookingManager(this, recognitionDocument.ClientId, profile);

        }

        /// <summary>
        /// A missing or empty booking table does not by itself make the result false; it only logs,
        /// with error severity when the feature is off and debug/warning severity when it is on.
        /// The result is the flag ANDed with RunValidations, which is skipped when the flag is
        /// false.
        /// </summary>
        bool ValidateForDarkProcessing(RecognitionDocument recognitionDocument, LineItemDataTable bookingTable, bool isDarkProcessingEnabled)
        {
            var result = isDarkProcessingEnabled;

            if (bookingTable == null || bookingTable.Rows.Count == 0)
            {
                if (!isDarkProcessingEnabled)
                {

                    WriteLog("Error", _stationName, TranslationKeys.Anlegen_Buchungssaetze_nicht_erfolgreich);
                    WriteLog("Error", _stationName, TranslationKeys.PostProcessing_UseBookingtableByLookupFailed2, null, "BUT", ResolveAction.BUT_Check_ExportRules_TablesTraining);
                }
                else
                {
                    WriteLog("Debug", _stationName, TranslationKeys.Anlegen_Buchungssaetze_nicht_erfolgreich);
                    WriteLog("Debug", _stationName, TranslationKeys.AutomatischerExport_aktiviert);
                    WriteLog("Warning", _stationName, TranslationKeys.PostProcessing_UseBookingtableByLookupFailed2);
                }
            }

            var canProcessDarkEffective = result && RunValidations(recognitionDocument, _profile);
            return canProcessDarkEffective;
        }

        /// <summary>
        /// Returns true only when RunDuplicateCheck yields a blank barcode. A found duplicate is
        /// logged as an error with the "DUP" resolve action.
        /// </summary>
        bool AutoExportByDuplicateCheck(RecognitionDocument recognitionDocument)
        {
            var darkularkAllowed = false;
            var existingDuplicateBarcode = RunDuplicateCheck(recognitionDocument);
            var hasDuplicate = !string.IsNullOrWhiteSpace(existingDuplicateBarcode);
            if (hasDuplicate)
            {
                WriteLog("Error", _stationName, TranslationKeys.Duplikat_Barcode_p0_keinAutoExport,
                    new[] { existingDuplicateBarcode }, "DUP",
                    ResolveAction.DUP_Manuell_oder_Loeschen);
            }
            else
            {
                // ReSharper disable once ExplicitCallerInfoArgument
                WriteLog("Debug", _stationName, "No Duplicate found");
                darkularkAllowed = true;
            }

            return darkularkAllowed;
        }

        void InsertDuplicateRecord(RecognitionDocument document)
        {
            if (document == null) throw new ArgumentNullException("document");


            var factory = new DuplicateRecordFactory();
            var record = factory.Create(new RecognitionDocumentToDocumentContainer().Translate(document, _profile));
            var duplicateRecordService = IoC_Kernel.Kernel.Instance.Get<IDuplicateRecordService>();
            duplicateRecordService.InsertOrUpdate(record);
        }

        /// <summary>
        /// Returns the first duplicate's barcode, or null/blank when there is none. It also returns
        /// null without checking for Reimport, for the TrainingMigration executable (compared
        /// case-insensitively), and when the profile's duplicate check is off (it is on by
        /// default). It reads _barcode and _document, so Initialize must have run.
        /// </summary>
        string RunDuplicateCheck(RecognitionDocument document)
        {
            if (document == null) throw new ArgumentNullException("document");

            if (document.Mode == ManagerMode.Reimport)
            {
                return null;
            }

            if (Application.ExecutablePath.ToUpper().EndsWith("TRAININGMIGRATION.EXE"))
            {
                return null;
            }

            var profileService = ServiceFactory.Get<IProfileService>();
            // The profile is reloaded by the ProfileId that Initialize wrote onto the document.
            var profile = profileService.GetById(document.ProfileId);

            var isCheckActive = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.ACTIVATE_DUPLICATE_CHECK, true);
            if (!isCheckActive)
            {
                return null;
            }

            var duplicateChecker = new DuplicateChecker();
            duplicateChecker.Intialize(null, this);

            // This setting defaults to true and is passed as the last GetDuplicate argument.
            var checkingClientAlso = profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.DUPLICATE_CHECK_IGNORE_OWN_ARCHIVEID, true);

            var result = duplicateChecker.GetDuplicate(false, _barcode, _document.ArchiveId, EnvironmentTools.UserName, false, checkingClientAlso);
            var existingBarcode = result.FirstDuplicateBarcode;

            if (string.IsNullOrWhiteSpace(existingBarcode))
            {
                // Success is only logged with a debugger attached or with verbose logging enabled
                // for the profile.
                if (Debugger.IsAttached ||
                    profile.GetCustomSettingValue<bool>(ProfileCustomSettingConstants.LOG_VERBOSE, false))
                {
                    WriteLog("Info", LogServiceStationNames.GetStationNameByManagerMode(document.Mode), TranslationKeys.PostProcessing_DuplicateCheckSuccess);
                }

            }
            else
            {
                WriteLog("Error", LogServiceStationNames.GetStationNameByManagerMode(document.Mode), TranslationKeys.Duplikatspruefung_fehlgeschlagen_p0_nicht_eindeutig
                    , new[] { existingBarcode });

            }
            return existingBarcode;
        }

        #region Auto export

        /// <summary>
        /// Wraps each row's text into chunks of 100 characters joined by newlines. For example, a
        /// 250-character row becomes 100 + 100 + 50 characters on three lines, while a row of
        /// exactly 100 characters stays on one line.
        /// </summary>
        public static List<string> GetRowTexts(LineItemDataTable table)
        {
            var result = new List<string>();
            foreach (var row in table.Rows)
            {
                List<string> rowStringLines = new List<string>();

                var rowString = row.ToString();
                while (rowString.Length > 100)
                {
                    int length = 100;
                    if (rowString.Length < 100)
                    {
                        length = rowString.Length;
                    }
                    rowStringLines.Add(rowString.Substring(0, length));
                    rowString = rowString.Substring(length);
                }

                if (!string.IsNullOrEmpty(rowString))
                {
                    rowStringLines.Add(rowString);
                }

                var resultString = rowStringLines.Count > 1 ? rowStringLines.Aggregate((a, b) => a + Environment.NewLine + b) : rowStringLines.ElementAt(0);
                result.Add(resultString);

            }

            return result;
        }
        #endregion

        #region Custom Settings
        /// <summary>
        /// Translates the document into a container, attaches the booking table to all three
        /// booking-table properties, runs the PostRecognition rules and writes the results back. If
        /// an exception occurs, it is logged and the container is marked as not dark. If the
        /// exception happens before the rules ran, reaction stays null and the "no rules" warning
        /// path is taken. Returns true only when rules exist and CanProcessDark approves.
        /// </summary>
        bool RunValidations(RecognitionDocument recognitionDocument, Profile profile)
        {
            if (profile == null) throw new ArgumentNullException("profile");
            DocumentContainer documentContainer = null;
            valreza.CaptureThis.Common.CaptureIntelligence.CustomSettingReaction reaction = null;

            try
            {
                var translator = new RecognitionDocumentToDocumentContainer();

                documentContainer = translator.Translate(recognitionDocument, profile);

                var bookingTable = recognitionDocument.GetBookingTable();
                documentContainer.BookingTableFromAmounts = bookingTable;
                documentContainer.BookingTableFromLineItems = bookingTable;
                documentContainer.BookingTable = bookingTable;

                if ((bookingTable != null) && bookingTable.Rows.Any())
                {
                    WriteLog("Info", _stationName, TranslationKeys.PostProcessing_UseBookingtableByLookupSuccessful2);
                }
                else
                {
                    WriteLog("Error", _stationName, TranslationKeys.PostProcessing_UseBookingtableByLookupFailed2, null, "BUT", ResolveAction.BUT_Check_ExportRules_TablesTraining);
                    // Set in both branches, so a missing booking table still counts as executed.
                    recognitionDocument.CustomSettingsExecuted = true;
                }

                var customSettingProcessor = IoC_Kernel.Kernel.Instance.Get<ICustomSettingProcessor>();

                // RunCustomSettings rule engine
                reaction = customSettingProcessor.RunCustomSettings(
                    CustomSettingEventNameConstants.PostRecognition,
                    ProcessingStepConstants.Recognition, documentContainer);

                // Set custom fields in RecognitionDocument
                translator.WriteBackToRecognitionDocument(documentContainer, recognitionDocument);
                recognitionDocument.CustomSettingsExecuted = true;
            }
            catch (Exception ex)
            {
                _log.Error(ex);
                if(documentContainer != null)  documentContainer.CanProcessDark = false;
            }

            var stationName = LogServiceStationNames.GetStationNameByManagerMode(recognitionDocument.Mode);

            // A reaction reporting no defined rules can never allow dark processing, whatever the
            // container flag says.
            if (reaction != null && !reaction.NoCustomSettingRulesDefined)
            {
                if(documentContainer != null && CanProcessDark(documentContainer, profile))
                {
                    WriteLog("Success", stationName, TranslationKeys.PostProcessing_CanProcessDark2);
                    return true;
                }

                WriteLog("Warning", stationName, TranslationKeys.PostProcessing_CanNotProcessDark2, null, "AE", DocumentIssueConstants.AE_ResolveAction_2);
            }
            else
            {
                WriteLog("Warning", stationName, TranslationKeys.PostProcessing_CanNotProcessDark3, null, "AE", DocumentIssueConstants.AE_ResolveAction_1);
            }

            return false;
        }

        /// <summary>
        /// Returns true if the rules already set the container flag. Otherwise, a non-blank barcode
        /// may still pass the barcode run-through check, which also sets the flag on the container.
        /// </summary>
        private bool CanProcessDark(DocumentContainer documentContainer, Profile profile)
        {
            if (documentContainer.CanProcessDark) return true;

            if (!string.IsNullOrWhiteSpace(documentContainer.Barcode))
            {
                var barcodeProcessingHelper = new BarcodeProcessingHelper();
                var barcodeRunThrough = barcodeProcessingHelper.CanBarcodeRunThrough(documentContainer, profile);

                if (barcodeRunThrough)
                {
                    documentContainer.CanProcessDark = true;
                    return true;
                }
            }

            return false;
        }
        #endregion
    }
}
