/*
 * Hooks the completion form's document events to fill, check and guard invoice fields. On loading,
 * it resets the static gross-value tracker and reads the profile's duplicate-check mode into two
 * static flags. On field leaving, it picks one branch by field name: it sets tax keys, recomputes
 * net or gross, sets the contact or supplier data, checks the document date, or runs a duplicate
 * check. On saving, a duplicate check's returned action can cancel the save, and the user must
 * confirm a gross amount that differs from the tracked values. A duplicate record is then
 * inserted. The barcode, archive id and user name fields are refreshed by the handlers and used by
 * WriteLog, which writes nothing while no barcode is known.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Assemblies;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.Programmability;
using valreza.CompletionV2.WinForm.Validations;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.Services;
using valreza.Learning.Data.IRepositories;
using valreza.Learning.Data.Repositories;
using valreza.Learning.Domain.Entities.DuplicateCheck;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.VersionUpdater.VersionUpdates;
using valreza.Workflow.Core;
using Drasanor.Services;
using Drasanor.Erfassung;
using Ninject;

namespace Drasanor
{
    /// <summary>
    /// Registers the class under a programmability name and gives a key description; OnKeyPress
    /// below is the handler that reacts to a key press.
    /// </summary>
    [Programmability("Drasanor Erfassungs Schnittstelle")]
    [KeyDescription("Beleg in Nornetix öffnen")]
    public class CompletionEvents: CompletionEventBase
    {
        #region Fields

        /// <summary>
        /// One static logger for the declaring type; WriteLog checks its IsDebugEnabled to decide
        /// whether timing entries are written at all.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Resolved from the kernel when the instance is created; WriteLog inserts every entry
        /// through this service.
        /// </summary>
        private readonly ILogService _logService = Kernel.Instance.Get<ILogService>();

        /// <summary>
        /// Set from the base class's GetArchiveId when a field is left, and from the header's
        /// document id on save; it is written with each log entry.
        /// </summary>
        private string _archiveId;

        /// <summary>
        /// Starts as null and is refreshed on loading, field leaving and saving; WriteLog stays
        /// silent while it is null or empty.
        /// </summary>
        private string _barcode = null;

        /// <summary>
        /// Taken from the event arguments of the last field-leave or save, and passed to the log
        /// service.
        /// </summary>
        private string _userName;

        /// <summary>
        /// Static, so its value carries over from one document and instance to the next.
        /// OnDocumentLoading sets it from the profile, and the key-press and save duplicate checks
        /// pass it on.
        /// </summary>
        private static bool newDuplicateVersion = false;
        /// <summary>
        /// Also static. The Belegnummer branch of OnFieldLeaving overwrites both flags, so after
        /// that field is left, the values used on key press and save come from that branch and not
        /// from the profile.
        /// </summary>
        private static bool storedProc = false;
        // Diese Werte sind nur für die Überprüfung während der Erfassung
        private static readonly GrossValueObserver _grossValueObserver = new GrossValueObserver();

        /// <summary>
        /// Public backing field. The duplicate-check branch of OnFieldLeaving reads it directly,
        /// which works because OnFieldLeaving fills it through the property first.
        /// </summary>
        public TranslationService _translationService;
        /// <summary>
        /// Resolves ITranslationService from the kernel on first read and casts it to the concrete
        /// TranslationService; the explicit cast throws InvalidCastException if the kernel returns
        /// another implementation.
        /// </summary>
        public TranslationService TranslationService
        {
            get
            {
                if (this._translationService == null)
                {
                    this._translationService = (TranslationService)Kernel.Instance.Get<ITranslationService>();
                }
                return this._translationService;
            }
            set
            {
                this._translationService = value;
            }
        }
        #endregion Fields

        #region Methods

        /// <summary>
        /// Runs in this order: reset the per-document state, rebind the duplicate services, resolve
        /// translations, run the updater, read the profile's duplicate-check mode, capture the
        /// barcode, then call the base handler.
        /// </summary>
        public override void OnDocumentLoading(object sender, PreDocumentLoadingEventArgs e)
        {
            _grossValueObserver.Reset();
            // Clearing the last checked supplier means the first supplier validation of the new
            // document runs, even for the same supplier number as the previous document.
            DrasanorStatics.LastCheckedSupplierNumber = string.Empty;
            
            // Rebind replaces any earlier binding, so the Get<IDuplicateRecordService> in
            // OnDocumentSaving returns these types.
            Kernel.Instance.Rebind<IDuplicateRecordService>().To<DuplicateRecordService>();
            Kernel.Instance.Rebind<IDuplicateRecordRepository>().To<DuplicateRecordRepository>();
            TranslationService = (global::valreza.Translation.Service.TranslationService)Kernel.Instance.Get<ITranslationService>();

            // The updater runs on every document load, before the profile settings are read.
            DrasanorUpdater updater = new DrasanorUpdater();
            updater.ExecuteUpdate();

            // When there is no session or no chosen profile, the static flags are not touched and
            // keep whatever values the previous document left.
            if (Session != null)
            {
                if (Session.ChosenProfile != null)
                {
                    // The flags are static, so they are cleared before this profile's setting applies.
                    newDuplicateVersion = false;
                    storedProc = false;
                    if (Session.ChosenProfile.CustomSettings.ContainsKey("DUPLICATE_CHECK"))
                    {
                        // ToUpper makes the match case-insensitive. "true" sets only
                        // newDuplicateVersion. "Proc" sets both flags. Any other value, such as
                        // "yes", leaves both false.
                        string duplicateCheckType = Session.ChosenProfile.CustomSettings["DUPLICATE_CHECK"].ToUpper();
                        if (duplicateCheckType == "TRUE")
                        {
                            newDuplicateVersion = true;
                        }
                        else if (duplicateCheckType == "PROC")
                        {
                            storedProc = true;
                            newDuplicateVersion = true;
                        }
                    }
                }
            }
            // A missing barcode value becomes an empty string, which keeps WriteLog silent until a
            // barcode exists.
            _barcode = GetFieldValueUnsafe("Barcode")?.ToString() ?? "";

            base.OnDocumentLoading(sender, e);
        }

        /// <summary>
        /// Refreshes barcode, archive id and user name, then runs at most one branch of the else-if
        /// chain by field name. A separate SupplierRefId check follows, and the finally block logs
        /// the elapsed time. An empty amount returns early, before base.OnFieldLeaving; the timing
        /// is still logged.
        /// </summary>
        public override void OnFieldLeaving(object sender, FieldLeavingEventArgs e)
        {
            // Generell
            _barcode = GetFieldValueUnsafe("Barcode")?.ToString() ?? "";
            _archiveId = GetArchiveId();
            _userName = e.Username;
            if (this.TranslationService == null)
            {
                this.TranslationService = (TranslationService)Kernel.Instance.Get<ITranslationService>();
            }
            // Times the whole dispatch. The entry is written with the type "Zeitmessung", which
            // WriteLog drops unless debug logging is enabled.
            Stopwatch sw = new Stopwatch();
            sw.Start();
            try
            {
                // The key "ANZ19%" is one GetTaxRate handles on its own: if the key row has no
                // parseable taxValue, it maps this key to 19.
                if (e.Field.Name == "Abschlagsrechnung")
                {
                    SetFieldValue("SteuersatzSchluessel", "ANZ19%");
                }
                else if (e.Field.Name == "Dokumenttyp" || e.Field.IsDoctypeField)
                {
                    // Anzahlungs-Steuersatz wegnehmen
                    object steuersatz = GetFieldValue("SteuersatzSchluessel");
                    // Only this exact key is cleared when the document type changes; any other tax
                    // key is kept.
                    if (steuersatz != null && steuersatz.ToString() == "ANZ19%") SetFieldValue("SteuersatzSchluessel", "");
                }
                else if (e.Field.InternalName == "SupplierRefId") //Nur wenn die Gefahr besteht das die Reverse-Charge Checkbox wieder weg ist.
                {
                    // The reverse-charge check runs first, then the IBAN and sender validation
                    // with the entered supplier number. The validation skips a number it has
                    // already checked.
                    CheckReverseChargeData();

                    ValidateIbanAndSender(e.Value);
                }
                else if (e.Field.Name == "Belegdatum") // Beleg darf nicht zu alt sein
                {
                    // A null date cannot be committed. Cancel stays false, CanCommit becomes
                    // false, and the message names the field twice, once as empty and once as
                    // mandatory.
                    object belegdatum = GetFieldValue("Belegdatum");
                    if (belegdatum == null)
                    {
                        // Dieses Feld muss gefüllt sein!
                        e.Cancel = false;
                        e.CanCommit = false;

                        string msgError = string.Format(TranslationService.Translate(TranslationKeys.ERP_p0_leer), e.Field.DisplayName);
                        string msgHint = string.Format(TranslationService.Translate(TranslationKeys.Feld_ist_Pflichtfeld), e.Field.DisplayName);
                        e.Message = msgError + Environment.NewLine + msgHint;
                    }
                    else
                    {
                        // The limit is 30 days, or 365 when DebugTools.IsValrezaPC returns true.
                        // Example: a date 40 days in the past plus 30 days falls before now, so
                        // the warning appears; with 365 it does not.
                        int maxAgeInDays = 30;
                        if (DebugTools.IsValrezaPC())
                        {
                            maxAgeInDays = 365;
                        }
                        if (((DateTime)belegdatum).AddDays(maxAgeInDays) < DateTime.Now)
                        {
                            // A too-old date is only a warning. The field can still be committed,
                            // and its validity is marked ValidatedByUser, with the limit inserted
                            // into the message.
                            e.Cancel = false;
                            e.CanCommit = true;

                            string msg = TranslationService.Translate(TranslationKeys.Datum_max_p0_Tage_in_Vergangenheit);
                            e.Message = string.Format(msg, maxAgeInDays);
                            e.Validity = ValidityContainer.ValidatedByUser;
                        }
                    }
                }
               else if ((Constants._contactRelevantFields).Contains(e.Field.Name) && e.FieldLeaving)
                {
                    // Ansprechpartner ermitteln
                    ContactIdentifier contactIdentifier = new ContactIdentifier();
                    contactIdentifier.Intialize(this);

                    // The contact is looked up with the current barcode, document id, station name
                    // and user.
                    string contact = contactIdentifier.GetContact(true, _barcode, DocumentContainer.Header.DocumentId.ToString(), "Nacherfassung", _userName);
                    if (!string.IsNullOrWhiteSpace(contact))
                    {
                        // gefundenen Ansprechpartner als Ansrechpartner setzen
                        string fvAnsprechpartner = GetFieldValue("Ansprechpartner")?.ToString() ?? "";
                        ValidityContainer vcAnsprechpartner = GetValidityAndValue("Ansprechpartner", out _);
                        // The found contact replaces the current one only when it differs and the
                        // current validity is not an exact database match. A contact marked
                        // DataBaseComparisonExact is therefore never overwritten here.
                        if (fvAnsprechpartner != contact && (vcAnsprechpartner == null || vcAnsprechpartner.Source != ValiditySource.DataBaseComparisonExact))
                        {
                            SetFieldValue("Ansprechpartner", contact, ValidityContainer.UnsafeByCompletion);
                        }
                    }

                    if (e.Field.Name == "Kreditor")
                    {
                        if (CompletionSession.Instance.CustomInfoForm != null)
                            (CompletionSession.Instance.CustomInfoForm as ICustomInfoCompletion).ShowInfo();
                    }
                }
                else if (e.Field.Name == "BestellnummerAX")
                {
                    // When AXManager finds a supplier, the supplier, project and debtor fields are
                    // set as user-validated. Setting "Kreditor" goes through the SetFieldValue
                    // override below, which also runs the IBAN and sender validation.
                    AXManager axManager = new AXManager();
                    axManager.Intialize(this);
                    string kreditor = axManager.GetSuppliersFromAx();
                    if (!string.IsNullOrEmpty(kreditor))
                    {
                        SetFieldValue("Kreditor", kreditor, ValidityContainer.ValidatedByUser);
                        string project = axManager.GetProjectFromAx();
                        SetFieldValue("Projektnummer", project, ValidityContainer.ValidatedByUser);
                        string mandant = axManager.GetMandantFromAX();
                        SetFieldValue("Debitor", mandant, ValidityContainer.ValidatedByUser);
                        // Wert darf nach Tests nicht gefüllt werden weil sonst beim Update nach
                        // Änderung der Bestellnummer Saniziting fehlschlägt weil gefüllt!
                        SetFieldValue("Bestellnummer", "", ValidityContainer.ValidatedByUser);
                    }
                    // The info form is refreshed whether or not a supplier was found.
                    if (CompletionSession.Instance.CustomInfoForm != null)
                        (CompletionSession.Instance.CustomInfoForm as ICustomInfoCompletion).ShowInfo();
                }
                else if ((e.Field.Name == "Belegnummer") && (e.DocumentLoading || e.FieldLeaving))
                {
                    // Runs both when the document loads and when the field is left.
                    WriteLog(TranslationKeys.Beginne_Duplikatspruefung_Erfassung);

                    // Duplikatsprüfung nach der Neuerfassung
                    DuplicateChecker duplicateChecker = new DuplicateChecker();
                    duplicateChecker.Intialize(this);

                    DuplicateRecordAction action;

                    Profile profile = CompletionSession.Instance.ChosenProfile;

                    // Verbose logging of the duplicate-check table is on when the LOG_VERBOSE
                    // setting contains "duplicatecheck", in any letter case.
                    bool logDuplicateCheckTable = profile.CustomSettings.ContainsKey(ProfileCustomSettingConstants.LOG_VERBOSE) && profile.CustomSettings[ProfileCustomSettingConstants.LOG_VERBOSE].ToLower().Contains("duplicatecheck");

                    // Up to two passes, both with newDuplicateVersion true whatever the profile
                    // says. The first pass has storedProc false, and a second pass with storedProc
                    // true runs only if the first found nothing. The static flags keep the values
                    // of the last pass.
                    newDuplicateVersion = true;
                    storedProc = false;
                    string duplicateID = duplicateChecker.GetDuplicate(true, _barcode, DocumentContainer.Header.DocumentId.ToString(), e.Username, newDuplicateVersion, storedProc, "", "", "", "", out action, logDuplicateCheckTable, true);
                    if (string.IsNullOrEmpty(duplicateID))
                    {
                        storedProc = true;
                        duplicateID = duplicateChecker.GetDuplicate(true, _barcode, DocumentContainer.Header.DocumentId.ToString(), e.Username, newDuplicateVersion, storedProc, "", "", "", "", out action, logDuplicateCheckTable, true);
                    }
                    if (!string.IsNullOrEmpty(duplicateID))
                    {
                        string msgLog = _translationService.Translate(TranslationKeys.Duplikat_gefunden) + _translationService.Translate(TranslationKeys.Barcode) + ": " + duplicateID;

                        WriteLog(msgLog);

                        // The current stack trace is cut to at most 2000 characters before it is
                        // logged.
                        string stackTrace = Environment.StackTrace;
                        if (!string.IsNullOrEmpty(stackTrace))
                        {
                            if (stackTrace.Length > 2000) stackTrace = stackTrace.Substring(0, 2000);
                            WriteLog(stackTrace);
                        }

                        string message = string.Format(_translationService.Translate(TranslationKeys.Dokument_duplikat_p0), duplicateID);
                        string caption = _translationService.Translate(TranslationKeys.Warnung);
                        // This only warns; the field leave is neither cancelled nor blocked.
                        MessageBoxAdapter.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                    }
                }
                else if (e.Field.Name == "Bruttobetrag")
                {
                    // An empty value returns at once. A value of digits only gets ",00" appended,
                    // so "125" becomes "125,00" before it is read back.
                    if (string.IsNullOrEmpty(e.Value)) return;
                    // 1. Ist der Brutto-Betrag nur numerisch, so fehlen die Cent-Beträge und man kann sofort "nachhelfen"
                    if (Regex.IsMatch(e.Value, "^\\d*$"))
                    {
                        // Cents fehlen
                        SetFieldValue("Bruttobetrag", e.Value + ",00");
                    }

                    // 2. Setze Netto
                    decimal? value = GetFieldValue("Bruttobetrag") as decimal?;
                    // Records the gross value as it is read back after the cents fix. It becomes
                    // null when the value is not a decimal, which the later comparisons treat as
                    // "no gross yet".
                    _grossValueObserver.LastGrossValue = value;
                    if (value != null)
                    {
                        // Without a usable tax rate (GetTaxRate returns null), no net is written
                        // and the validities stay as they were. A rate of 0 comes from a
                        // tax-irrelevant 13b value.
                        decimal? steuersatz = GetTaxRate();
                        if (steuersatz != null)
                        {
                            decimal netto = value.CalcNetFromGross(steuersatz.Value).Value;
                            SetFieldValue("Nettobetrag", netto.ToString("0.00"), ValidityContainer.SafeByCalculation);
                            SetFieldValidity("Bruttobetrag", ValidityContainer.SafeByCalculation);
                            SetFieldValidity("SteuersatzSchluessel", ValidityContainer.SafeByCalculation);
                        }
                    }
                }
                else if (e.Field.Name == "Nettobetrag")
                {
                    // Same cents fix as for the gross amount: a value of digits only gets ",00"
                    // appended.
                    if (string.IsNullOrEmpty(e.Value)) return;
                    if (Regex.IsMatch(e.Value, "^\\d*$"))
                    {
                        // Cents fehlen
                        SetFieldValue("Nettobetrag", e.Value + ",00");
                    }

                    object value = GetFieldValue("Nettobetrag");
                    if (value != null)
                    {
                        decimal? steuersatz = GetTaxRate();
                        if (steuersatz != null)
                        {
                            // The computed gross is written only when no gross is tracked yet, or
                            // when IsSimilar with tolerance 0.01m says the tracked gross differs.
                            // A matching gross is kept, but the validities are still marked as
                            // calculated.
                            var brutto = ((decimal?)value).CalcGrossFromNet(steuersatz.Value).Value;
                            if (!_grossValueObserver.LastGrossValue.HasValue || !_grossValueObserver.LastGrossValue.IsSimilar(brutto, 0.01m))
                            {
                                _grossValueObserver.LastGrossValue = brutto;
                                SetFieldValue("Bruttobetrag", brutto.ToString("0.00"), ValidityContainer.SafeByCompletion);
                            }
                            SetFieldValidity("Nettobetrag", ValidityContainer.SafeByCalculation);
                            SetFieldValidity("SteuersatzSchluessel", ValidityContainer.SafeByCalculation);
                        }
                    }
                }

                else if (e.Field.Name == "SteuersatzSchluessel")
                {
                    // A changed tax key recomputes the gross from the current net. Unlike the net
                    // branch, the rewritten gross is marked SafeByCalculation.
                    object value = GetFieldValue("Nettobetrag");
                    if (value != null)
                    {
                        decimal? steuersatz = GetTaxRate();
                        if (steuersatz != null)
                        {
                            var brutto = ((decimal?)value).CalcGrossFromNet(steuersatz.Value).Value;
                            if (!_grossValueObserver.LastGrossValue.HasValue || !_grossValueObserver.LastGrossValue.IsSimilar(brutto, 0.01m))
                            {
                                _grossValueObserver.LastGrossValue = brutto;
                                SetFieldValue("Bruttobetrag", brutto.ToString("0.00"), ValidityContainer.SafeByCalculation);
                            }
                            SetFieldValidity("Nettobetrag", ValidityContainer.SafeByCalculation);
                            SetFieldValidity("SteuersatzSchluessel", ValidityContainer.SafeByCalculation);
                        }
                    }
                }
                else if ((e.Field.Name == "13b" || e.Field.InternalName == "13b"))
                {
                    // GetTaxRate depends on the 13b value (0 when it is tax-irrelevant), so the
                    // gross is recomputed from the net here. The reverse-charge expiration check
                    // follows.
                    object value = GetFieldValue("Nettobetrag");
                    if (value != null)
                    {
                        decimal? steuersatz = GetTaxRate();
                        if (steuersatz != null)
                        {
                            var brutto = ((decimal?)value).CalcGrossFromNet(steuersatz.Value).Value;
                            if (!_grossValueObserver.LastGrossValue.HasValue || !_grossValueObserver.LastGrossValue.IsSimilar(brutto, 0.01m))
                            {
                                _grossValueObserver.LastGrossValue = brutto;
                                SetFieldValue("Bruttobetrag", brutto.ToString("0.00"), ValidityContainer.SafeByCompletion);
                            }
                            SetFieldValidity("Nettobetrag", ValidityContainer.SafeByCalculation);
                            SetFieldValidity("SteuersatzSchluessel", ValidityContainer.SafeByCalculation);
                        }
                    }

                    CheckReverseChargeData();
                }
                // This check stands apart from the else-if chain, so it runs after the
                // SupplierRefId branch above. A non-empty number that ValidateAddress rejects
                // blocks the commit and is marked WrongByDatabase.
                if (e.Field.InternalName == "SupplierRefId")
                {
                    if (!string.IsNullOrEmpty(e.Value))
                    {
                        if (!ValidateAddress(e.Value))
                        {
                            e.CanCommit = false;
                            e.Message = string.Format(TranslationService.Translate(TranslationKeys.Feld_p0_konnte_nicht_validiert_werden), e.Field.DisplayName);
                            e.Validity = ValidityContainer.WrongByDatabase;
                        }
                    }
                }
            }
            finally
            {
                // The timing is logged even after an early return or an exception.
                sw.Stop();
                WriteLog("OnFieldLeaving" + e.Field.Name + " ms:" + sw.ElapsedMilliseconds, "Zeitmessung");
            }
            base.OnFieldLeaving(sender, e);
        }

        /// <summary>
        /// Every set of "Kreditor" through this override, whether from the AX lookup or elsewhere,
        /// also runs the IBAN and sender validation.
        /// </summary>
        public override void SetFieldValue(string fieldName, string text, ValidityContainer state = null)
        {
            base.SetFieldValue(fieldName, text, state);
            if (fieldName == "Kreditor")
            {
                ValidateIbanAndSender(text);
            }
        }

        /// <summary>
        /// Records the number as checked before anything else, so a repeated call with the same
        /// number returns at once, even when there was no current document. It fills the database
        /// values into the document and shows the validation form. The form is closed when no
        /// manual input is needed or the validation succeeds; otherwise it is shown again.
        /// </summary>
        private void ValidateIbanAndSender(string supplierNumber)
        {
            // Example: leaving SupplierRefId with "4711" and then setting Kreditor to "4711" runs
            // the helper only once.
            if (supplierNumber == DrasanorStatics.LastCheckedSupplierNumber) return;

            DrasanorStatics.LastCheckedSupplierNumber = supplierNumber;

            DocumentContainer same = CompletionSession.Instance.CurrentDocument;
            if (same == null) return;

            SenderDatabaseValidationHelper senderValidation = new SenderDatabaseValidationHelper();
            Profile pr = CompletionSession.Instance.ChosenProfile;
            senderValidation.FillDatabaseValuesOnDocumnent(same, supplierNumber);
            senderValidation.ShowValidationForm(same);
            string errorMsg = string.Empty;
            // Validate runs only when ManualInputIsNecessary returns true, because the || stops
            // early.
            if (!senderValidation.ManualInputIsNecessary(same, pr) || senderValidation.Validate(same, pr, out errorMsg))
            {
                senderValidation.CloseForm();
            }
            else
            {
                senderValidation.ShowValidationForm(same);
            }
        }

        /// <summary>
        /// Does anything only when the 13b value equals "K13b", ignoring case. It checks the
        /// supplier's reverse-charge data with a warning lead time taken from the profile, with 10
        /// days passed as the default. It then always writes the expiration-date field:
        /// WrongByDatabase with the translated message on failure, SafeByDatabase on success.
        /// </summary>
        private void CheckReverseChargeData()
        {
            string k13b = (GetFieldValue("13b") ?? "").ToString();
            bool reverseCharge = String.Equals(k13b, "K13b", StringComparison.InvariantCultureIgnoreCase);

            if (reverseCharge)
            {
                //get fields
                string supplierRefId = (GetFieldValueByInternalName("SupplierRefId") ?? "").ToString();

                SenderReverseChargeHelper senderReverseChargeHelper = new SenderReverseChargeHelper();
                var part = CompletionSession.Instance;
                int daysToWarnBeforeExp =
                    part.ChosenProfile.GetCustomSettingValue<int>(ProfileCustomSettingConstants
                        .SENDER_REVERSE_CHARGE_DAYS_TO_WARN_BEFORE_EXPIRATION, 10);
                SenderReverseChargeHelper.CheckResult result =
                    senderReverseChargeHelper.Check(part.ClientId, supplierRefId, daysToWarnBeforeExp);

                //filling field. Always - to overwrite previous data
                IFieldService fieldService = Kernel.Instance.Get<IFieldService>();
                Field fieldDateOfEnd = fieldService.GetFieldByInternalName("SenderReverseChargeDateOfExpiration");
                if (!result.Successful)
                {
                    var validity = ValidityContainer.WrongByDatabase;
                    validity.Message = TranslationService.Translate(result.Message);
                    SetFieldValue(fieldDateOfEnd, result.DateOfExpiration.ToString(), result.DateOfExpiration, state: validity);
                }
                else
                {
                    SetFieldValue(fieldDateOfEnd, result.DateOfExpiration.ToString(), result.DateOfExpiration, state: ValidityContainer.SafeByDatabase);
                }
            }
        }

        private bool ValidateAddress(string number)
        {
            return true;
        }

        /// <summary>
        /// Returns 0 when the 13b value is tax-irrelevant. Otherwise it returns the parsed taxValue
        /// of the selected tax-key row, or 19 for the key "anz19%" (any letter case) when taxValue
        /// does not parse. With no key or an empty key, it returns null and the callers skip the
        /// calculation.
        /// </summary>
        private decimal? GetTaxRate()
        {
            int defaultTax = 19;
            string k13bField = (GetFieldValue("13b") ?? "").ToString();
            bool taxRelevant = IsTaxRelevant(k13bField);
            if (!taxRelevant)
            {
                return 0;
            }
            else
            {
                IValueRow taxTable = (IValueRow)GetFieldValue("SteuersatzSchluessel");
                if (taxTable != null)
                {
                    if (taxTable.ToString() != "")
                    {
                        string taxValue = taxTable.RowData["taxValue"]?.ToString();
                        decimal tax;
                        // decimal.TryParse uses the current culture, so the decimal separator in
                        // taxValue must match it.
                        if (decimal.TryParse(taxValue, out tax))
                        {
                            return tax;
                        }
                        if (taxTable.ToString().ToLower() == "anz19%")
                        {
                            return defaultTax;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// An empty or whitespace 13b value counts as tax-relevant. Otherwise the lowercased value
        /// is looked up in a list of tax-irrelevant values, and the client id equal to
        /// Constants.VPL_ClientId selects the PL list.
        /// </summary>
        private bool IsTaxRelevant(string k13bField)
        {
            if (!string.IsNullOrWhiteSpace(k13bField))
            {
                var kTyp = k13bField.ToLower();

                var taxIrrelevantFields = CompletionSession.Instance.ClientId == Constants.VPL_ClientId ? Constants.TaxIrrelevantFieldsPL : Constants.TaxIrrelevantFields;

                if (taxIrrelevantFields.Contains(kTyp))
                {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// Reads the profile fresh from the profile service and acts only if it has the
        /// "NornetixWebsite" setting. It runs a duplicate check with the current static flags, and
        /// does nothing when no duplicate is found.
        /// </summary>
        public override void OnKeyPress(object sender, OnKeyPressEventArgs e)
        {
            IProfileService s = Kernel.Instance.Get<IProfileService>();
            var profile = s.GetById(e.Profile.Id);
            if (profile.CustomSettings.ContainsKey("NornetixWebsite"))
            {
                // Duplikatsprüfung nach der Neuerfassung
                DuplicateChecker duplicateChecker = new DuplicateChecker();
                duplicateChecker.Intialize(this);

                DuplicateRecordAction action;
                // The barcode is read fresh here, and verbose table logging is off for this check.
                string barcode = GetFieldValueUnsafe("Barcode")?.ToString() ?? "";
                string duplicateID = duplicateChecker.GetDuplicate(true, barcode, DocumentContainer.Header.DocumentId.ToString(), e.Username, newDuplicateVersion, storedProc, "", "", "", "", out action, false, true);
                if (!string.IsNullOrEmpty(duplicateID))
                {
                    var urlTemplate = profile.CustomSettings["NornetixWebsite"];
                    // [Barcode] in the profile's NornetixWebsite template is replaced by the found
                    // duplicate's ID, and the result is opened with the default shell handler.
                    urlTemplate = urlTemplate.Replace("[Barcode]", duplicateID);

                    System.Diagnostics.Process.Start(urlTemplate);
                }
            }
        }

        /// <summary>
        /// Resets the tracker, then seeds it from the loaded document's "Gross" field. A value that
        /// is not a decimal seeds it with null; without a document or field, it stays reset.
        /// </summary>
        public override void OnDocumentLoaded(object sender, PostDocumentLoadingEventArgs e)
        {
            // SeT Vergleichswert.
            _grossValueObserver.Reset();
            if (e.DocumentContainer != null)
            {
                DocumentField fieldGross = e.DocumentContainer.GetResultByInternalName("Gross");
                if (fieldGross != null)
                {
                    _grossValueObserver.Init(fieldGross.InternalValue as decimal?);
                }
            }
            base.OnDocumentLoaded(sender, e);
        }

        /// <summary>
        /// Runs in this order: refresh the state, duplicate check with its action, gross-amount
        /// confirmations, duplicate record insert, base handler, timing log. Every cancel returns
        /// before the insert and before base.OnDocumentSaving.
        /// </summary>
        public override void OnDocumentSaving(object sender, PreDocumentSavingEventArgs e)
        {
            var sw = new Stopwatch();
            sw.Start();

            string barcode = GetFieldValueUnsafe("Barcode")?.ToString() ?? "";
            _barcode = barcode;
            _archiveId = e.DocumentContainer.Header.DocumentId.ToString();
            _userName = e.Username;

            // Duplikatsprüfung nach der Neuerfassung
            DuplicateChecker duplicateChecker = new DuplicateChecker();
            duplicateChecker.Intialize(this);

            WriteLog(TranslationKeys.Beginne_Duplikatspruefung_nach_Erfassung);
            DuplicateRecordAction action;
            // Uses the static flags as the profile or the Belegnummer branch last left them.
            string duplicateID = duplicateChecker.GetDuplicate(true, barcode, DocumentContainer.Header.DocumentId.ToString(), e.Username, newDuplicateVersion, storedProc, "", "", "", "", out action, false, true);
            if (!string.IsNullOrEmpty(duplicateID))
            {
                WriteLog(string.Format(TranslationKeys.Dokument_duplikat_p0, duplicateID), "Warning");
                string stackTrace = Environment.StackTrace;
                if (!string.IsNullOrEmpty(stackTrace))
                {
                    if (stackTrace.Length > 2000) stackTrace = stackTrace.Substring(0, 2000);
                    WriteLog(stackTrace);
                }

                // The action sets what follows a found duplicate. None continues. ShowMessage asks
                // Yes/No and cancels on No. RequestAdminLogin cancels unless the login dialog
                // returns OK. Abort shows a message and always cancels.
                switch (action)
                {
                    case DuplicateRecordAction.None:
                        break;
                    // Freigabe
                    case DuplicateRecordAction.ShowMessage:
                        string message = string.Format(TranslationService.Translate(TranslationKeys.Dokument_duplikat_p0), barcode) + string.Format(TranslationService.Translate(TranslationKeys.p0_Dokument_absenden), Environment.NewLine);
                        string caption = TranslationService.Translate(TranslationKeys.Duplikat_gefunden);

                        // The default button is Button2, so pressing Enter answers No and cancels
                        // the save.
                        if (MessageBoxAdapter.Show(message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2, MessageBoxOptions.DefaultDesktopOnly) == DialogResult.No)
                        {
                            e.Cancel = true;
                            return;
                        }
                        break;
                    // Passwort
                    case DuplicateRecordAction.RequestAdminLogin:
                        var frmLogin = new frmLogin();
                        if (frmLogin.ShowDialog() != DialogResult.OK)
                        {
                            e.Cancel = true;
                            return;
                        }
                        break;
                    // Kann nicht absenden, es muss passend markiert werden.
                    case DuplicateRecordAction.Abort:
                        string message2 = string.Format(TranslationService.Translate(TranslationKeys.Dokument_duplikat_p0), barcode) + string.Format(TranslationService.Translate(TranslationKeys.p0_Absenden_nicht_erlaubt), Environment.NewLine);
                        string caption2 = TranslationService.Translate(TranslationKeys.Achtung);
                        MessageBoxAdapter.Show(message2, caption2, MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);

                        e.Cancel = true;
                        return;
                    default:
                        // Any other action value throws, so the save ends with an exception
                        // instead of a cancel.
                        throw new ArgumentOutOfRangeException();
                }
            }

            // Prüfe, ob alte Brutto wert unverändert und die letztne jetzige Erfassung nicht gleich ist => Es wurde geändert aber nicht "berechnet"
            decimal? grossAmount = GetFieldValue("Bruttobetrag") as decimal?;
            // Two confirmations, each cancelling unless answered Yes. The first shows when
            // EqualsLoad matches the gross and GrossValueChangedWhileInCompletion is true. The
            // second shows when EqualsLast says the gross differs from the last tracked value, and
            // the message names both values.
            if (grossAmount != null)
            {
                decimal value = (decimal)grossAmount;
                if (_grossValueObserver.EqualsLoad(value) && _grossValueObserver.GrossValueChangedWhileInCompletion) // Gleich vom Erstaufruf
                {
                    string msgPart = TranslationService.Translate(TranslationKeys.Drasanor_Wert_p0_veraendert) + Environment.NewLine + TranslationService.Translate(TranslationKeys.Drasanor_Dokument_Betrag_p0_absenden);
                    string msg = string.Format(msgPart, value);
                    string caption = TranslationService.Translate(TranslationKeys.Frage);
                    if (MessageBoxAdapter.Show(msg, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly) != DialogResult.Yes)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
                if (!_grossValueObserver.EqualsLast(value))
                {
                    string msgPart = TranslationService.Translate(TranslationKeys.Drasanor_Wert_aktueller_p0_ungleich_p1);
                    string msg = string.Format(msgPart, value, _grossValueObserver.LastGrossValue);
                    msg += Environment.NewLine + string.Format(TranslationService.Translate(TranslationKeys.Drasanor_Dokument_Betrag_p0_absenden), value);
                    string caption = TranslationService.Translate(TranslationKeys.Frage);
                    if (MessageBoxAdapter.Show(msg, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly) != DialogResult.Yes)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }

            WriteLog(string.Format(TranslationKeys.Dokument_p0_neuer_Eintrag_Duplikatspruefung, _archiveId));

            // Eintrag in Duplikat werke
            IDuplicateRecordService recordService = Kernel.Instance.Get<IDuplicateRecordService>();

            // Built from the header's document id, the "Barcode" field text and fields found by
            // internal name. Missing supplier or invoice numbers become empty strings, and a null
            // date or total leaves that property unset.
            DuplicateRecord duplicateRecord = new DuplicateRecord();
            duplicateRecord.ArchiveId = e.DocumentContainer.Header.DocumentId.ToString();
            duplicateRecord.Barcode = e.DocumentContainer.FieldCollection["Barcode"].Text;
            duplicateRecord.Kreditor = GetFieldValueByInternalName("SupplierRefId")?.ToString() ?? "";
            duplicateRecord.DocumentNumber = GetFieldValueByInternalName("InvoiceNumber")?.ToString() ?? "";
            duplicateRecord.EntryCreationDate = DateTime.Now;
            object invoiceDate = GetFieldValueByInternalName("InvoiceDate");
            if (invoiceDate != null)
            {
                duplicateRecord.DocumentDate = (DateTime)invoiceDate;
            }

            object totalAmount = GetFieldValueByInternalName("Gross");
            if (totalAmount != null)
            {
                duplicateRecord.TotalAmount = (decimal)totalAmount;
            }
            // The record is inserted before base.OnDocumentSaving runs.
            recordService.Insert(duplicateRecord);

            base.OnDocumentSaving(sender, e);

            sw.Stop();

            WriteLog("OnDocumentSaving ms:" + sw.ElapsedMilliseconds, "Zeitmessung");
        }

        /// <summary>
        /// The station defaults to "Nacherfassung" when none is given. Timing entries are dropped
        /// unless debug logging is on, and nothing is written while _barcode is empty. Each entry
        /// uses the current _archiveId and _userName, which is why the handlers refresh those
        /// fields before logging.
        /// </summary>
        private void WriteLog(string message, string logtype = "Info", string station = null, string[] messageParameter = null, string documentIssue = null, string documentIssueResolveAction = null)
        {
            if (string.IsNullOrWhiteSpace(station))
                station = "Nacherfassung";
            if (logtype == "Zeitmessung" && !_log.IsDebugEnabled) return;
            if (!string.IsNullOrEmpty(_barcode))
            {
                _logService.Insert(_archiveId, message, _barcode, logtype, _userName, station, messageParameter, documentIssue, documentIssueResolveAction);
            }
        }

        #endregion Methods
    }
}
