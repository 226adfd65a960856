/*
 * Works out the sender (supplier) of one recognition document, writes it as the final sender field
 * result and sets it on the container. Recognize first stores the container, profile and sender
 * fields in instance fields, which WriteLog, GetResult and the other helpers read. It then gathers
 * candidates from learning, manual completion, import, a statistic run and free-form page results,
 * and lets PriorizeAndGetSupplierFromRecognitionResults pick one. Database lookups by IBAN, VAT
 * ID, tax number, e-mail and zip/name/street may then replace it, followed by a debitor filter and
 * a free-form merge. FinalizeSenderRecognition resolves sender groups and conflicting
 * alternatives, and Recognize always returns null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Core.Services.SupplierFinder;
using valreza.Learning.Core.ServiceBase;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Suppliers;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Translation.Service;
using valreza.CaptureThis.Common.Addresses;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Enums;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;

namespace valreza.Learning.Core.Services.Addresses.Recognition
{
    /// <summary>
    /// Service entry point for sender recognition; its collaborators come from the IoC kernel or
    /// ServiceFactory. Each Recognize call overwrites the instance fields below, so one instance
    /// handles one document at a time.
    /// </summary>
    public class SenderMainRecognitionService : Learning.Core.ServiceBase.ServiceBase, ISenderMainRecognitionService
    {
        /// <summary>
        /// Technical log for exceptions and debug traces. Messages meant for the document's own log
        /// go through WriteLog and _logService instead.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(SenderMainRecognitionService));
        /// <summary>
        /// Resolved once per instance from the IoC kernel; WriteLog is its only user.
        /// </summary>
        private readonly ILogService _logService = IoC_Kernel.Kernel.Instance.Get<ILogService>();
        /// <summary>
        /// Only used to translate the warning written when the profile has no sender field.
        /// </summary>
        private readonly Translation.Service.ITranslationService _translationService = IoC_Kernel.Kernel.Instance.Get<ITranslationService>();

        /// <summary>
        /// Profile of the document being recognized; Recognize sets it before any helper reads
        /// custom settings from it.
        /// </summary>
        private Profile _currentProfile;
        /// <summary>
        /// Target field for the sender number, taken from the client service per profile; Recognize
        /// stops early when it is null, so later helpers may rely on it.
        /// </summary>
        private Field _senderField;
        /// <summary>
        /// Only assigned when the profile allows sender groups and a field with internal name
        /// SenderGroup exists; Recognize does not clear it beforehand. Null means sender-group
        /// handling in CreateSenderResultFromDocumentTableForStatisticRun and
        /// FinalizeSenderRecognition is skipped or refused.
        /// </summary>
        private Field _senderGroupField;
        /// <summary>
        /// Container of the current call, read by WriteLog and GetResult; it must be set before
        /// either is called.
        /// </summary>
        private RecognitionContainer _recognitionContainer;

        /// <summary>
        /// Runs the whole sender pipeline and works only through side effects on
        /// recognitionContainer: Supplier and the document's final results. Order matters:
        /// candidates are prioritized first, database research can then override, the debitor
        /// filter and free-form merge follow, and FinalizeSenderRecognition checks the end state.
        /// The return value is null on both exit paths.
        /// </summary>
        public AddressResultContainer Recognize(RecognitionContainer recognitionContainer, List<OrganizationvalreZaAddressType> recognitionAddressTypes)
        {
            if (recognitionContainer == null) throw new ArgumentNullException("recognitionContainer");
            // Stored before anything else, because WriteLog, used in the very next failure branch,
            // reads the document and mode from this field.
            _recognitionContainer = recognitionContainer;

            _currentProfile = recognitionContainer.Profile;

            var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();
            // Without this field no result can be written, so it is resolved before any recognizer
            // runs.
            _senderField = clientService.GetSupplierNumberField(_currentProfile.Id);

            // Missing sender field: a translated warning is logged and the method returns without
            // running any recognizer or changing the container.
            if (_senderField == null)
            {
                WriteLog(string.Format(_translationService.Translate(Translation.TranslationKeys.Kein_Absenderfeld_vorhaden, "Kein Absenderfeld vorhanden! Absendererkennung wird nicht durchgeführt!")), "Warning");
                return null;
            }

            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            // Sender groups are opt-in; the setting defaults to false, so by default
            // _senderGroupField is not looked up here.
            if (_currentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.Training_CanUseSenderGroups, false))
            {
                // The group field is looked up globally by internal name, not through the profile
                // like the sender field.
                _senderGroupField = fieldService.GetFieldByInternalName("SenderGroup");

                if (_senderGroupField == null)
                {
                    WriteLog("Kein Absendergruppenfeld vorhanden! Absendergruppenerkennung wird nicht durchgeführt!", "Warning");  // hier lasse ich mal ein Log zu, da es sich nur um ein Profileinstellung handelt, die nichts mit den Absendern zu tun hat.
                }
            }

            // Debug trace of the supplier that is already preset on the container, if any.
            DebugCTTools.WriteLine4Debug("SenderMainRecognitionService.Recognize (" + recognitionContainer.Supplier?.FullName + ")", true);

            var supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();

            // Candidate built from the preset statistic number; only filled on the statistic
            // branch below.
            RecognitionResult senderResultFromDocumentForStatistic = null;
            // First free-form page result for SupplierRefId; only filled on the non-statistic
            // branch.
            RecognitionResult senderResult = null;
            // A manually completed sender final result; despite the name it comes from
            // GetCompletedSenderResult, not from a script.
            RecognitionResult senderResultFromScripting = null;

            // Supplier numbers collected from the fingerprint and page results; duplicates are
            // removed before they are handed to the prioritization.
            var alternativeSupplierNumbers = new List<string>();
            // Narrows or replaces the requested address types using the document; the result is
            // reused by every later lookup service.
            recognitionAddressTypes = SupplierFinderTools.GetAddressTypesToRecognize(recognitionContainer.RecognitionDocument, recognitionAddressTypes);

            var senderFingerprintRecognitionService = ServiceFactory.Get<ISenderLearningRecognitionService>();
            // Learning/fingerprint recognition runs first because both its sender and sender-group
            // results feed the prioritization and later decide whether the debitor filter applies.
            var fingerprintResult = senderFingerprintRecognitionService.Recognize(recognitionContainer, recognitionAddressTypes);

            // Uses GetResult with conflicts treated as errors: when the learning results disagree,
            // the returned result has its data cleared and an ABS-class error is logged.
            var senderRefIdResultFreform = GetResult(fingerprintResult, "SupplierRefId");
            // Same extraction for the sender-group field; an empty text here means no group
            // candidate.
            var senderGroupResultFreform = GetResult(fingerprintResult, "SenderGroup");

            // Only a non-blank learning text counts as a classification hit worth logging.
            if (senderRefIdResultFreform != null && !string.IsNullOrWhiteSpace(senderRefIdResultFreform.Text))
            {
                this.WriteLog(Translation.TranslationKeys.Absender_durch_Klassifizierung_erkannt, "Info", new[] { senderRefIdResultFreform.Text });
            }

            // A preset statistic number means the sender is already known. That number becomes the
            // candidate, and page results and manual completion are not consulted.
            if (!string.IsNullOrWhiteSpace(recognitionContainer.CustomerSupplierNumberForStatistic))
            {
                // The preset supplier is created only when the container has none yet. In COMPANY
                // mode with an explicit address type that type is used; otherwise the supplier is
                // created as a sender.
                if (recognitionContainer.Supplier == null)
                {
                    if (recognitionContainer.Mode == ManagerMode.COMPANY && recognitionContainer.AddressType != 0)
                    {
                        recognitionContainer.Supplier = supplierService.GetOrCreateSupplier(recognitionContainer.CustomerSupplierNumberForStatistic, recognitionContainer.Profile.Id, recognitionContainer.ClientId, recognitionContainer.AddressType);
                    }
                    else
                    {
                        recognitionContainer.Supplier = supplierService.GetOrCreateSupplier(recognitionContainer.CustomerSupplierNumberForStatistic, recognitionContainer.Profile.Id, recognitionContainer.ClientId, AddressType.Sender);
                    }
                }

                // This call runs outside any try block, so an exception thrown inside it, for
                // example for a disabled sender-group field, leaves Recognize.
                senderResultFromDocumentForStatistic = CreateSenderResultFromDocumentTableForStatisticRun(recognitionContainer, senderRefIdResultFreform);
            }
            else
            {
                // Only a final SupplierRefId result with Manual source is returned here; anything
                // else yields null.
                senderResultFromScripting = GetCompletedSenderResult(recognitionContainer);
                // The learning number and its alternatives go first into the alternative list.
                if (senderRefIdResultFreform != null)
                {
                    if (!string.IsNullOrWhiteSpace(senderRefIdResultFreform.Text))
                    {
                        alternativeSupplierNumbers.Add(senderRefIdResultFreform.Text);
                    }
                    if (senderRefIdResultFreform.Alternatives != null)
                    {
                        alternativeSupplierNumbers.AddRange(senderRefIdResultFreform.Alternatives);
                    }
                }

                // Walks the page result dictionaries in their enumeration order and stops at the
                // first one that holds a SupplierRefId entry.
                foreach (var dictionary in recognitionContainer.RecognitionDocument.FreeFormResults.PageResults.Values)
                {
                    // Entries are sorted by page so the lowest page wins within one dictionary.
                    // When nothing matches, FirstOrDefault yields a default pair whose Value is
                    // null, which the following check catches.
                    var pageSenderResult = dictionary.OrderBy(result1 => result1.Value.Page).FirstOrDefault(result => result.Value.InternalFieldName == "SupplierRefId").Value;
                    if (pageSenderResult != null)
                    {
                        senderResult = pageSenderResult;
                        break;
                    }
                }
                // Page-result numbers are added only when learning produced no text. For example,
                // learning "K1" plus page result "K2" gives the list {K1}, not {K1, K2}.
                if (senderResult != null && (senderRefIdResultFreform == null || string.IsNullOrWhiteSpace(senderRefIdResultFreform.Text)))
                {
                    alternativeSupplierNumbers.Add(senderResult.Text);
                    if (senderResult.Alternatives != null)
                    {
                        alternativeSupplierNumbers.AddRange(senderResult.Alternatives);
                    }
                }
            }

            // Candidate passed in from outside: the first result on the sender field whose source
            // is Import or CheckDocument.
            var senderFromImportResult = GetSenderFromImport(recognitionContainer);

            // Out value of the prioritization; when true, the IBAN, VAT ID and tax number lookups
            // may replace a supplier that is already set.
            bool canOverrideByIbanVatIdOrTaxId = false;
            try
            {
                // Arguments map by position: the manual completion is checked first, then the
                // learning sender group, the learning sender, the import result, the statistic
                // result and last the first page result. The alternatives list is deduplicated
                // here.
                Supplier recognizedSupplier = PriorizeAndGetSupplierFromRecognitionResults(
                    senderGroupResultFreform, senderFromImportResult, senderResultFromDocumentForStatistic,
                    senderResultFromScripting, senderResult, senderRefIdResultFreform,
                    alternativeSupplierNumbers.Distinct().ToList(), recognitionContainer.RecognitionDocument,
                    out canOverrideByIbanVatIdOrTaxId);

                // Nothing changes when the chosen supplier has the same Id as the preset one (both
                // null also counts as equal).
                if (recognitionContainer?.Supplier?.Id != recognizedSupplier?.Id)
                {
                    // On statistic runs a mismatch is reported as a document issue, unless the
                    // chosen supplier is the preset supplier's parent sender group. Example:
                    // preset K100 with parent group Id 7 and chosen supplier Id 7 gives no error.
                    if (!string.IsNullOrWhiteSpace(recognitionContainer.CustomerSupplierNumberForStatistic))
                    {
                        try
                        {
                            if (recognizedSupplier == null || recognizedSupplier.CustomerSupplierNumber != recognitionContainer.CustomerSupplierNumberForStatistic)
                            {
                                if (recognizedSupplier?.Id != recognitionContainer.Supplier?.ParentSendergroupId)
                                {
                                    WriteLog(Translation.TranslationKeys.Absender_nicht_von_Erkennung_bestaetigt, "Error", new[] { recognitionContainer.CustomerSupplierNumberForStatistic }, "ABS", ResolveAction.KON_MehrereAbsender);
                                    if (recognizedSupplier != null)
                                    {
                                        // Second entry naming both suppliers, written only when
                                        // one was actually chosen.
                                        var logText = string.Format("{0} != {1}", recognitionContainer?.Supplier?.FullName, recognizedSupplier.FullName);
                                        WriteLog(logText, "Error");
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure while logging the mismatch does not stop the assignment
                            // that follows.
                            _log.Error(ex);
                        }
                    }
                    // The chosen supplier replaces the preset one even when it is null, so an
                    // empty prioritization clears a preset supplier.
                    recognitionContainer.Supplier = recognizedSupplier;
                }
            }
            catch (Exception ex)
            {
                // Any exception in prioritization leaves the container supplier as it was before.
                _log.Error(ex);
            }

            // Database research runs only when the setting is on (default true), when free-form
            // recognition is enabled or the file is XML, and never in COMPANY mode.
            if (_currentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.Recognition_UseSenderDatabaseResearch, true) &&
                (_currentProfile.EnableFreeFormRecognition || recognitionContainer.RecognitionDocument.FileType.IsXmlFileType()) && recognitionContainer.Mode != ManagerMode.COMPANY)
            {
                // IBAN
                try
                {
                    var supplierByIbanService = IoC_Kernel.Kernel.Instance.Get<IIbanSupplierService>();
                    // A lookup result may only be used when no supplier is set yet or when the
                    // prioritization allowed an override.
                    bool @bool = (recognitionContainer.Supplier == null || canOverrideByIbanVatIdOrTaxId);
                    int clientId = recognitionContainer.ClientId;
                    // The lookup gets the permission flag as well; the result is checked against
                    // the same flag below.
                    string supplierNumber = supplierByIbanService.GetSupplierNoByIBAN(
                        recognitionContainer.MultiPageResultReader,
                        recognitionContainer.Profile,
                        recognitionContainer.RecognitionDocument,
                        recognitionAddressTypes,
                        clientId,
                        @bool,
                        false,
                        DateTime.MinValue);

                    // A number found while overriding is not allowed is only traced at debug level
                    // and is not applied.
                    if (!string.IsNullOrWhiteSpace(supplierNumber) && @bool)
                    {
                        string recognizedCustomerSupplierNumber = supplierNumber;
                        // Every document result whose key starts with BillIban contributes its
                        // text, comma-joined, to the log parameters.
                        var sourceResult = recognitionContainer.RecognitionDocument.Results.Where(x => x.Key.StartsWith("BillIban")).Select(x => x.Value.Text).ToList();
                        string ibanNumber = string.Join(", ", sourceResult);
                        this.WriteLog(Translation.TranslationKeys.Absender_p0_erkannt_durch_p1_p2, null, new[] { recognizedCustomerSupplierNumber, Translation.TranslationKeys.Iban, ibanNumber });
                        // Sets the container supplier (or its sender group) from the number; the
                        // sender final result itself is not changed by this call.
                        WriteFreeformResultsToDocument(recognitionContainer, supplierService, recognizedCustomerSupplierNumber);
                    }
                    else
                    {
                        if (!string.IsNullOrWhiteSpace(supplierNumber))
                        {
                            _log.DebugFormat("Absender zwar durch IBAN erkannt aber nicht verwendet!");
                        }
                        else
                        {
                            _log.DebugFormat("Absender nicht durch IBAN erkannt!");
                        }
                    }

                    // Starts empty so that, with the VAT/tax setting off, the tax and zip steps
                    // treat VAT as not found.
                    var vatIdResult = "";
                    if (recognitionContainer.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.Recognition_UseSenderVatIdAndTax, true))
                    {
                        var vatIdSupplierService = IoC_Kernel.Kernel.Instance.Get<IVatIdSupplierService>();

                        // VAT ID is only allowed when IBAN returned nothing and the supplier may
                        // be set or overridden.
                        bool @bool2 =
                            string.IsNullOrEmpty(supplierNumber) && (recognitionContainer.Supplier == null || canOverrideByIbanVatIdOrTaxId);

                        vatIdResult = vatIdSupplierService.GetSupplierNoByVatId(
                            recognitionContainer.MultiPageResultReader,
                            recognitionContainer.Profile,
                            recognitionContainer.RecognitionDocument,
                            recognitionAddressTypes,
                            recognitionContainer.ClientId,
                            @bool2);

                        if (!string.IsNullOrWhiteSpace(vatIdResult) && @bool2)
                        {
                            string recognizedCustomerSupplierNumber = vatIdResult;
                            // The log entry names the SalesTaxNo value, but is skipped when that
                            // field has no final result; the supplier is set either way.
                            var vatIDresult = recognitionContainer.RecognitionDocument.GetFinalResultByInternalNameOrFieldName("SalesTaxNo");
                            if (vatIDresult != null)
                            {
                                this.WriteLog(Translation.TranslationKeys.Absender_p0_erkannt_durch_p1_p2, null, new[] { recognizedCustomerSupplierNumber, Translation.TranslationKeys.Umsatzsteueridentifikationsnummer, vatIDresult.Text });
                            }
                            WriteFreeformResultsToDocument(recognitionContainer, supplierService, recognizedCustomerSupplierNumber);
                        }
                        else
                        {
                            if (!string.IsNullOrWhiteSpace(vatIdResult))
                            {
                                _log.DebugFormat("Absender zwar durch UmsatzsteuerId erkannt aber nicht verwendet!");
                            }
                            else
                            {
                                _log.DebugFormat("Absender nicht durch UmsatzsteuerId erkannt!");
                            }
                        }
                    }

                    var taxNoResult = "";
                    // Tax number shares the VAT setting, so both are enabled or disabled together.
                    if (recognitionContainer.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.Recognition_UseSenderVatIdAndTax, true))
                    {
                        var taxNoSupplierService = IoC_Kernel.Kernel.Instance.Get<ITaxNoSupplierService>();

                        // The tax number step checks the VAT result only, not the IBAN result,
                        // plus the same supplier/override condition.
                        bool @bool3 =
                            string.IsNullOrWhiteSpace(vatIdResult) && (recognitionContainer.Supplier == null || canOverrideByIbanVatIdOrTaxId);

                        taxNoResult = taxNoSupplierService.GetSupplierNoByTaxNo(
                            recognitionContainer.MultiPageResultReader,
                            recognitionContainer.Profile,
                            recognitionContainer.RecognitionDocument,
                            recognitionAddressTypes,
                            recognitionContainer.ClientId,
                            @bool3);

                        if (!string.IsNullOrWhiteSpace(taxNoResult) && @bool3)
                        {
                            string recognizedCustomerSupplierNumber = taxNoResult;
                            // Collects all TaxNo fields for the log message only.
                            string taxNoNumbers = GetTaxNoNumbers(recognitionContainer);
                            this.WriteLog(Translation.TranslationKeys.Absender_p0_erkannt_durch_p1_p2, null, new[] { recognizedCustomerSupplierNumber, Translation.TranslationKeys.Steuernummer, taxNoNumbers });
                            WriteFreeformResultsToDocument(recognitionContainer, supplierService, recognizedCustomerSupplierNumber);
                        }
                        else
                        {
                            if (!string.IsNullOrWhiteSpace(taxNoResult))
                            {
                                _log.DebugFormat("Absender zwar durch Steuernummer erkannt aber nicht verwendet!");
                            }
                            else
                            {
                                _log.DebugFormat("Absender nicht durch Steuernummer erkannt!");
                            }
                        }
                    }

                    // The e-mail step has its own try block, so a failure here does not skip the
                    // zip/name/street step.
                    try
                    {
                        var useEmailSenderRecognition = recognitionContainer.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.Enable_SenderRecognitionByEmail, false);
                        if (useEmailSenderRecognition)
                        {
                            // Unlike the steps above, the override flag is ignored here: e-mail is
                            // only tried when the tax number step found nothing and no supplier is
                            // set.
                            bool onlyWhenOkResult = string.IsNullOrWhiteSpace(taxNoResult) && recognitionContainer.Supplier == null;
                            if (onlyWhenOkResult)
                            {
                                var emailSenderService = IoC_Kernel.Kernel.Instance.Get<IEmailSenderService>();
                                // The flag passed on is always true at this point, because the
                                // call is inside the matching if.
                                string supplierByEmail = emailSenderService.GetSenderByEmail(recognitionContainer, recognitionAddressTypes, fieldService, onlyWhenOkResult);
                                if (!string.IsNullOrWhiteSpace(supplierByEmail))
                                {
                                    // The log entry is written only when EmailFrom has a final
                                    // result. The e-mail sender is written either way.
                                    var resultByEmail = recognitionContainer.RecognitionDocument.GetFinalResultByInternalNameOrFieldName("EmailFrom");
                                    if (resultByEmail != null)
                                    {
                                        this.WriteLog(Translation.TranslationKeys.Absender_p0_erkannt_durch_p1_p2, null, new[] { supplierByEmail, "EmailFrom", resultByEmail.Text });
                                    }
                                    WriteFreeformResultsToDocument(recognitionContainer, supplierService, supplierByEmail);
                                }
                                else
                                {
                                    _log.DebugFormat("Absender nicht durch Emailadresse erkannt!");
                                }
                            }
                            else
                            {
                                _log.DebugFormat("Absender nicht durch Emailadresse erkannt!");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _log.Error(ex);
                    }

                    // Zip, name and street matching is opt-in (default false) and is the last
                    // resort: it needs IBAN, VAT ID and tax number all empty and no supplier.
                    if (recognitionContainer.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.Recognition_UseSenderZipNameAndStreet, false))
                    {
                        bool onlyWhenOkResult = (string.IsNullOrWhiteSpace(vatIdResult) && string.IsNullOrWhiteSpace(taxNoResult) && string.IsNullOrWhiteSpace(supplierNumber) && recognitionContainer.Supplier == null);
                        if (onlyWhenOkResult)
                        {
                            var zipAndNameService = IoC_Kernel.Kernel.Instance.Get<IZipSupplierService>();
                            // Again the flag is always true here, since the branch only runs when
                            // it is.
                            var supplierByZipAndName = zipAndNameService.GetSupplierNoByZip(
                                recognitionContainer.MultiPageResultReader,
                                recognitionContainer.Profile,
                                recognitionContainer.RecognitionDocument,
                                recognitionAddressTypes,
                                recognitionContainer.ClientId,
                                onlyWhenOkResult);

                            if (!string.IsNullOrWhiteSpace(supplierByZipAndName))
                            {
                                string recognizedCustomerSupplierNumber = supplierByZipAndName;
                                this.WriteLog(Translation.TranslationKeys.Absender_erkannt_durch_PlzNameStraße, null, new[] { recognizedCustomerSupplierNumber });
                                WriteFreeformResultsToDocument(recognitionContainer, supplierService, recognizedCustomerSupplierNumber);
                            }
                            else
                            {
                                _log.DebugFormat("Absender nicht durch Name, Straße und PLZ erkannt");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception in any step from IBAN to zip ends the remaining steps of this
                    // block, but full-text recognition below still runs.
                    _log.Error(ex);
                }

                // Full-text recognition runs whenever enabled (default true), whether or not a
                // supplier was already found; it works on the container directly.
                if (recognitionContainer.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.Recognition_UseSenderOnFullTextRecognition, true))
                {
                    var senderOnFullTextRecognizer = ServiceFactory.Get<ISenderOnFullTextRecognizer>();
                    senderOnFullTextRecognizer.Recognize(recognitionContainer);
                }
            }

            // With this setting on (default true), a debitor found only by free-form recognition
            // is discarded.
            var disableFF_for_Debitors = this._currentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.Disable_FF_Recognition_For_Debitor, true);

            if (disableFF_for_Debitors)
            {
                // Supplier numbers starting with this configured prefix are treated as debitors.
                var debitorPrefix = (string)this._currentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.DEBITOR_PREFIX, OrganizationvalreZaAddressType.Debitor);
                if (recognitionContainer.Supplier != null)
                {
                    // The filter applies only when learning returned no sender result at all. A
                    // learning result, even with blank text, keeps the debitor.
                    if (senderRefIdResultFreform == null)
                    {
                        if (recognitionContainer.Supplier.CustomerSupplierNumber.StartsWith(debitorPrefix))
                        {
                            var lastSenderResult = recognitionContainer.RecognitionDocument.GetFinalResult(_senderField);
                            // Only a free-form final result is removed. Example: with prefix "D",
                            // supplier D1001 found by free-form is dropped, both from the
                            // container and from the document.
                            if (lastSenderResult != null && lastSenderResult.RecognitionSource == RecognitionSource.FreeForm)
                            {
                                _log.InfoFormat("Debitoren sind für die FF Erkennung deaktiviert!");
                                recognitionContainer.Supplier = null;
                                recognitionContainer.RecognitionDocument.RemoveFinalResult(_senderField);
                            }
                        }
                    }
                }
            }

            // hier die freeformementy results in das resultdokument mergen.
            MergeFreeformResultsIntoDocument(recognitionContainer.RecognitionDocument, (IFreeFormFieldMapper)recognitionContainer.FieldMapper);
            // Runs after the merge and all research, because it checks and may clear the final
            // sender result that those steps produced.
            FinalizeSenderRecognition(recognitionContainer);

            return null; //we dont need this result
        }

        /// <summary>
        /// Returns the first possible result for the field whose text parses as an address type
        /// contained in the list. A null or empty list means no result is ever returned.
        /// </summary>
        private static RecognitionResult GetReult(RecognitionContainer recognitionContainer, string fieldName, List<OrganizationvalreZaAddressType> recognitionAddressTypes)
        {
            var results = recognitionContainer.RecognitionDocument.GetPossibleResults(fieldName);

            foreach (var result in results)
            {
                if (recognitionAddressTypes != null && recognitionAddressTypes.Count > 0)
                {
                    OrganizationvalreZaAddressType recognizedAddress;
                    if (OrganizationvalreZaAddressType.TryGetAddressType(result.Text, out recognizedAddress))
                    {
                        if (recognitionAddressTypes.Contains(recognizedAddress))
                        {
                            return result;
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Builds a comma-joined list of the texts of TaxNo and TaxNo1 to TaxNo10, skipping missing
        /// or blank ones. Example: TaxNo "12/345" and TaxNo2 "67/890" give "12/345,67/890".
        /// </summary>
        private static string GetTaxNoNumbers(RecognitionContainer recognitionContainer)
        {
            List<string> taxNoNumbeList = new List<string>(10);
            var taxNoResult = recognitionContainer.RecognitionDocument.GetFinalResultByInternalNameOrFieldName("TaxNo");
            if (taxNoResult != null)
            {
                string text = taxNoResult.Text;
                if (!string.IsNullOrWhiteSpace(text))
                {
                    taxNoNumbeList.Add(text);
                }
            }
            for (int i = 1; i <= 10; i++)
            {
                taxNoResult = recognitionContainer.RecognitionDocument.GetFinalResultByInternalNameOrFieldName("TaxNo" + i);
                if (taxNoResult != null)
                {
                    string text = taxNoResult.Text;
                    if (!string.IsNullOrWhiteSpace(text))
                    {
                        taxNoNumbeList.Add(text);
                    }
                }
            }
            return string.Join(",", taxNoNumbeList);
        }

        /// <summary>
        /// Returns the final SupplierRefId result only when it was set manually, so a user's choice
        /// outranks every recognizer in the prioritization.
        /// </summary>
        private RecognitionResult GetCompletedSenderResult(RecognitionContainer recognitionContainer)
        {
            if (recognitionContainer == null) return null;
            if (recognitionContainer.RecognitionDocument == null) return null;

            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var sourceSenderField = fieldService.GetFieldByInternalName("SupplierRefId");

            var sourceResult = recognitionContainer.RecognitionDocument.GetFinalResult(sourceSenderField);

            if (sourceResult?.RecognitionSource == RecognitionSource.Manual) return sourceResult;
            return null;
        }

        /// <summary>
        /// Builds a Statistics-source candidate from the preset supplier, marked unsafe by database
        /// and not dark. The container's Supplier must be non-null here.
        /// </summary>
        private RecognitionResult CreateSenderResultFromDocumentTableForStatisticRun(RecognitionContainer recognitionContainer, RecognitionResult senderResultFromFingerprint)
        {
            var recognitionResult = new RecognitionResult(RecognitionSource.Statistics)
            {
                Validity = ValidityContainer.UnsafeByDatabase,
                Dark = false
            };

            // A sender-group supplier is written to the group field instead of the sender field.
            if (!recognitionContainer.Supplier.IsSenderGroup)
            {
                recognitionResult.FieldName = _senderField.Name;
                recognitionResult.FieldId = _senderField.Id;
            }
            else
            {
                if (this._senderGroupField == null)
                {
                    // A recognized group with group fields disabled stops recognition with this
                    // exception; Recognize does not catch it.
                    throw new OperationCanceledException("Es wurde eine Absendergruppe erkannt aber Absendergruppen sind in den Einstellungen deaktiviert (Training_CanUseSenderGroups).");
                }
                recognitionResult.FieldName = this._senderGroupField.Name;
                recognitionResult.FieldId = this._senderGroupField.Id;
            }

            // Set is called with the preset number and then with the supplier's own number; the
            // comparison below uses the resulting Text.
            recognitionResult.Set(recognitionContainer.CustomerSupplierNumberForStatistic);
            recognitionResult.Set(recognitionContainer.Supplier.CustomerSupplierNumber);

            recognitionResult.Alternatives = new List<string>();
            recognitionResult.Page = 1;
            // The result has no position: page 1 and an empty region, unless the learning result
            // below supplies a page.
            recognitionResult.Region = Rectangle.Empty;
            recognitionResult.LinkedSupplier = recognitionContainer.Supplier;

            // If learning found the same number, its source, fingerprint data and page are
            // adopted. A different learning number is only logged as a warning and the statistic
            // candidate stays.
            if (senderResultFromFingerprint != null)
            {
                if (senderResultFromFingerprint.Text == recognitionResult.Text)
                {
                    recognitionResult.RecognitionSource = senderResultFromFingerprint.RecognitionSource;
                    recognitionResult.SupplierFingerprintResult = senderResultFromFingerprint.SupplierFingerprintResult;
                    recognitionResult.Page = senderResultFromFingerprint.Page;
                }
                else
                {
                    this.WriteLog(Translation.TranslationKeys.Absender_aus_Klassifizierung_passt_nicht, "Warning", new[] { senderResultFromFingerprint.Text, recognitionResult.Text });
                }
            }
            return recognitionResult;
        }

        /// <summary>
        /// Sets the container supplier from a number found by database research; the sender field's
        /// final result is not changed here.
        /// </summary>
        private void WriteFreeformResultsToDocument(RecognitionContainer recognitionContainer,
            ISupplierService supplierService, string recognizedCustomerSupplierNumber)
        {
            // Falls back to the current container supplier when get-or-create yields null.
            Supplier supplier = supplierService.GetOrCreateSupplier(recognizedCustomerSupplierNumber, recognitionContainer.Profile.Id, recognitionContainer.ClientId, AddressType.Sender) ?? recognitionContainer.Supplier;

            Supplier senderGroup = null;
            // Group data copies validity and source from the current final sender result. A
            // supplier with a parent group is replaced by that group.
            if (CreateSenderGroupResultIfSupplierIsSenderGroup(recognitionContainer.RecognitionDocument.GetFinalResult(_senderField), recognitionContainer.RecognitionDocument, supplier, out senderGroup))
            {
                supplier = senderGroup;
            }

            recognitionContainer.Supplier = supplier;
        }

        /// <summary>
        /// Runs free-form sender recognition, reports conflicts under the KON class, and teaches
        /// high-scoring name matches as free-form proposals.
        /// </summary>
        private RecognitionResult RunSenderFreeFormRecognition(RecognitionContainer recognitionContainer,
            List<OrganizationvalreZaAddressType> recognitionAddressTypes,
            RecognitionResult senderResultFromFingerprint,
            List<string> alternativeSupplierNumbers)
        {
            var currentProfile = recognitionContainer.Profile;

            var senderRecognitionService = ServiceFactory.Get<ISenderFreeformRecognitionService>();

            var senderResult = senderRecognitionService.Recognize(recognitionContainer, recognitionAddressTypes);

            // Passing false logs an alternatives conflict under the KON class instead of ABS.
            var result = GetResult(senderResult, "SupplierRefId", false);

            if (result != null)
            {
                if (result.MatchResult != null)
                {
                    //hier die AliasNamen beibringen.
                    foreach (var resultMatch in result.MatchResult.Results)
                    {
                        // Only matches with an OCR item, a name that is not a city, zip or house
                        // field, and a score of at least 80 are written. A score of 79 is skipped.
                        if (resultMatch.OcrItem != null && !IsBadName(resultMatch.Name) && resultMatch.Treshold >= 80)
                        {
                            // Each qualifying OCR item is written separately as a single-entry
                            // dictionary.
                            Dictionary<string, List<AF.Common.PageOcr.OcrItem>> dictionaryToWrite = new Dictionary<string, List<AF.Common.PageOcr.OcrItem>>();
                            dictionaryToWrite.Add("", new List<AF.Common.PageOcr.OcrItem>() { resultMatch.OcrItem });

                            SupplierFinderTools.WriteToDocumentContainerForFreeformProposal(
                               recognitionContainer.RecognitionDocument, dictionaryToWrite);
                        }
                    }
                }
                // As in Recognize, free-form numbers only join the alternatives when learning gave
                // no text.
                if (senderResultFromFingerprint == null || string.IsNullOrWhiteSpace(senderResultFromFingerprint.Text))
                {
                    alternativeSupplierNumbers.Add(result.Text);
                    if (result.Alternatives != null)
                    {
                        alternativeSupplierNumbers.AddRange(result.Alternatives);
                    }
                }
                bool disableAtlernatives = currentProfile.GetCustomSettingValue(ProfileCustomSettingConstants.DISABLE_ALTERNATIVES, false);
                // Applies the profile's alternatives setting to the returned result.
                result.AdjustResultIfAlternativesExist(disableAtlernatives);
            }
            return result;
        }

        /// <summary>
        /// Finds a sender value supplied from outside (Import or CheckDocument source), matched by
        /// sender field name or Id. Errors are logged and give null.
        /// </summary>
        private RecognitionResult GetSenderFromImport(RecognitionContainer recognitionContainer)
        {
            try
            {
                if (this._senderField != null)
                {
                    return recognitionContainer.RecognitionDocument.Results.Values.FirstOrDefault(x => (x.RecognitionSource == RecognitionSource.Import || x.RecognitionSource == RecognitionSource.CheckDocument) && (x.FieldName == this._senderField.Name || x.FieldId == this._senderField.Id));
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
            return null;
        }

        /// <summary>
        /// Checks and settles the final sender and sender-group results. hasErrors starts true and
        /// is cleared only by a recognized group, a present container supplier, agreeing
        /// alternatives or a remaining non-blank text. If it stays true, the container supplier is
        /// discarded.
        /// </summary>
        private void FinalizeSenderRecognition(RecognitionContainer recognitionContainer)
        {
            bool hasErrors = true;

            try
            {
                if (this._senderGroupField != null)
                {
                    RecognitionResult senderGroupResult = recognitionContainer.RecognitionDocument.GetFinalResult(this._senderGroupField);
                    // A missing group result is only noted at debug level, and only when the
                    // sender is empty too.
                    if (senderGroupResult == null || string.IsNullOrWhiteSpace(senderGroupResult.Text))
                    {
                        if (this._senderField != null)
                        {
                            RecognitionResult senderResult = recognitionContainer.RecognitionDocument.GetFinalResult(this._senderField);
                            if (senderResult == null || string.IsNullOrWhiteSpace(senderResult.Text))
                            {
                                this.WriteLog("Absendergruppe wurde nicht erkannt!", "Debug");
                            }
                        }
                    }
                    else
                    {
                        var recognizedSenderGroupNumber = senderGroupResult.Text;
                        WriteLog("Absendergruppe mit der Id '" + recognizedSenderGroupNumber + "' wurde erkannt!", "Info");

                        // A recognized group number alone counts as success, even if no member
                        // supplier is resolved below.
                        hasErrors = false;

                        if (this._senderGroupField != null)
                        {
                            var clientId = recognitionContainer.ClientId;
                            // Members can only be filtered by client once the client is known;
                            // client Id 0 or less skips group resolution.
                            if (clientId > 0)
                            {
                                var clientService = IoC_Kernel.Kernel.Instance.Get<IClientService>();

                                var client = clientService.Get(clientId);
                                var supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();
                                var senderGroup = supplierService.GetSenderGroupSupplierByNumber(recognizedSenderGroupNumber);
                                if (senderGroup == null)
                                {
                                    WriteLog("Absendergruppe " + recognizedSenderGroupNumber + " wurde nicht gefunden!", "Debug");
                                }
                                else
                                {
                                    WriteLog("Absendergruppe mit den Namen '" + senderGroup.Name + "' wurde erkannt!", "Info");

                                    var senderGroupId = senderGroup.Id;
                                    var senderGroupSuppliersUnsafe = supplierService.GetSuppliersInGroup(senderGroupId);
                                    // Only non-deleted members belonging to the document's client
                                    // are considered.
                                    var senderGroupSuppliers = senderGroupSuppliersUnsafe.Where(x => x.ClientId == recognitionContainer.ClientId && !x.Deleted).ToList();
                                    Supplier recognizedSupplier = null;
                                    // One member is taken directly. Several are narrowed by the
                                    // creditor prefix (default "K"), plus the form prefix (default
                                    // "F") for post-distributor profiles.
                                    if (senderGroupSuppliers.Count == 1)
                                    {
                                        recognizedSupplier = senderGroupSuppliers.FirstOrDefault();
                                    }
                                    else if (senderGroupSuppliers.Count > 1)
                                    {
                                        string kreditorPrefix = recognitionContainer.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.CREDITOR_PREFIX, "K");
                                        List<Supplier> creditors = new List<Supplier>();
                                        creditors.AddRange(senderGroupSuppliers.Where(x => x.CustomerSupplierNumber.StartsWith(kreditorPrefix)).ToList());

                                        if (recognitionContainer.Profile.IsPostDistributorProduct())
                                        {
                                            string formularPrefix = recognitionContainer.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.FORMULAR_PREFIX, "F");
                                            creditors.AddRange(senderGroupSuppliers.Where(x => x.CustomerSupplierNumber.StartsWith(formularPrefix)).ToList());
                                        }

                                        // Example: group members K100, K200 and D300 give two
                                        // creditors, so the location filter below has to decide.
                                        if (creditors.Count == 1)
                                        {
                                            recognizedSupplier = creditors[0];
                                        }
                                        else
                                        {
                                            recognizedSupplier = null;
                                            RecognitionResult locationResult;
                                            string locationResultKey;

                                            // The location filter compares the document's location
                                            // key with each member's CompanyOrganizationalUnit4
                                            // mapping; only exactly one match is accepted.
                                            if (new SupplierFinderTools().TryGetLocationFilter(_currentProfile, recognitionContainer.RecognitionDocument, out locationResult, out locationResultKey))
                                            {
                                                if (locationResult != null && !string.IsNullOrWhiteSpace(locationResultKey))
                                                {
                                                    var suppliersByLocation =
                                                        senderGroupSuppliers
                                                            .Where(
                                                                x =>
                                                                    x.AddressMappings.Any(
                                                                        m =>
                                                                            m.CompanyOrganizationalUnit4 ==
                                                                            locationResultKey)).ToList();
                                                    if (suppliersByLocation.Count == 0)
                                                    {
                                                        WriteLog(Translation.TranslationKeys.KeinAbsender_p0p1_ermittelt, "Info", new[] { "CompanyOrganizationvalreZa4", locationResult.Text });
                                                    }
                                                    else if (suppliersByLocation.Count > 1)
                                                    {
                                                        var kndnr = string.Join(",", suppliersByLocation.Select(x => x.CustomerSupplierNumber));
                                                        WriteLog(Translation.TranslationKeys.Absender_uneindeutig_p0p1_p2p3_ermittelt, "Warning", new[] { "CompanyOrganizationvalreZa4", locationResult.Text, suppliersByLocation.Count.ToString(), kndnr });
                                                    }
                                                    else
                                                    {
                                                        recognizedSupplier = suppliersByLocation[0];
                                                        WriteLog(Translation.TranslationKeys.Absenderp1_eindeutig_p1p2, "Success", new[] { recognizedSupplier.CustomerSupplierNumber, "CompanyOrganizationvalreZa4", locationResult.Text });
                                                    }
                                                }
                                                else
                                                {
                                                    WriteLog(Translation.TranslationKeys.KeinAbsender_keinFoeWert, "Info", new[] { "CompanyOrganizationvalreZa4" });
                                                }
                                            }
                                            else
                                            {
                                                // Without a location filter the ambiguity is logged
                                                // with every member's full name, and no supplier is
                                                // chosen.
                                                string logventry = Translation.TranslationKeys.KeinAbsender_via_Absendergruppe_Geschaeftsregel + Environment.NewLine + string.Join(Environment.NewLine, senderGroupSuppliers.Select(x => x.FullName));
                                                WriteLog(logventry, "Warning");
                                                _log.WarnFormat(Translation.TranslationKeys.MehrereAbsender_Mandantp0_Absendergruppe, client.ExternalNumber,
                                                   senderGroupId);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // No member for this client: nothing is chosen and a
                                        // warning is logged.
                                        recognizedSupplier = null;
                                        _log.WarnFormat(Translation.TranslationKeys.KeinAbsender_Mandantp0_Absendergruppe, client.ExternalNumber, senderGroupId);
                                    }

                                    if (recognizedSupplier != null)
                                    {
                                        var senderResult = recognitionContainer.RecognitionDocument.GetOrCreateFinalResult(_senderField);
                                        bool hasExistingSender = !string.IsNullOrWhiteSpace(senderResult.Text);
                                        // Priority order of recognition sources comes from the
                                        // profile, with a built-in default order.
                                        var prioIndexes = recognitionContainer.Profile.GetCustomSettingValues(ProfileCustomSettingConstants.OrderedRecognitionSourcesByPriority, RecognitionSourceExtension.GetDefaultOrderedRecognitionSource());

                                        // An existing sender is kept unless its priority index is
                                        // greater than the group result's. Example: indexes 2
                                        // versus 1 replace it, equal indexes keep it.
                                        if (hasExistingSender &&
                                            !(RecognitionSourceExtension.GetPrioIndex(senderResult.RecognitionSource, prioIndexes) >
                                             RecognitionSourceExtension.GetPrioIndex(senderGroupResult.RecognitionSource, prioIndexes)))
                                        {
                                            _log.WarnFormat(Translation.TranslationKeys.Absenderkorrekt_Quelleok, senderResult.Text, senderResult.RecognitionSource);
                                        }
                                        else
                                        {
                                            if (hasExistingSender)
                                            {
                                                _log.WarnFormat(Translation.TranslationKeys.Absender_neu_aus_Quelle, senderResult.Text, senderResult.RecognitionSource,
                                                               recognizedSupplier.CustomerSupplierNumber, senderGroupResult.RecognitionSource);
                                            }
                                            // The member overwrites the sender result and takes
                                            // the group result's source.
                                            SetSenderToResult(recognitionContainer, recognizedSupplier, senderResult, senderGroupResult.RecognitionSource);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                _log.WarnFormat("Mandant wurde noch nicht erkannt!");
                            }
                        }
                    }
                }

                if (this._senderField != null)
                {
                    var senderResult = recognitionContainer.RecognitionDocument.GetFinalResult(this._senderField);
                    if (senderResult != null)
                    {
                        if (!string.IsNullOrWhiteSpace(senderResult.Text))
                        {
                            // Imported (CheckDocument) or manually set senders end finalization
                            // here, so the alternatives checks and the final error handling are
                            // skipped for them.
                            if (senderResult.RecognitionSource == RecognitionSource.CheckDocument)
                            {
                                WriteLog(string.Format("Absender '{0}' wurde durch den Import übergeben", senderResult.Text),
                                     "Info");
                                return;
                            }

                            if (senderResult.RecognitionSource == RecognitionSource.Manual)
                            {
                                WriteLog(string.Format("Absender '{0}' wurde durch Erfassung/Dokumentmonitor manuell gesetzt", senderResult.Text), "Info");
                                return;
                            }
                        }

                        // Without a container supplier, the sender result is reset.
                        if (recognitionContainer.Supplier == null)
                        {
                            senderResult.Reset();
                        }
                        else
                        {
                            // A blank result is filled with the container supplier's number,
                            // unless that supplier is a sender group.
                            if (string.IsNullOrWhiteSpace(senderResult.Text))
                            {
                                if (!recognitionContainer.Supplier.IsSenderGroup)
                                {
                                    WriteLog(string.Format("Absender wurde nicht erkannt wird aber durch die Vorbelegung mit {0} überschrieben", recognitionContainer.Supplier.CustomerSupplierNumber), "Info");
                                    senderResult.Set(recognitionContainer.Supplier.CustomerSupplierNumber);
                                }
                            }
                            else if (senderResult.Text != recognitionContainer.Supplier.CustomerSupplierNumber)
                            {
                                if (!recognitionContainer.Supplier.IsSenderGroup)
                                {
                                    WriteLog(string.Format("Absender {0} wurde durch {1} erkannt wird aber durch die Vorbelegung mit {2} überschrieben", senderResult.Text, senderResult.RecognitionSource, recognitionContainer.Supplier.CustomerSupplierNumber), "Info");
                                    senderResult.Set(recognitionContainer.Supplier.CustomerSupplierNumber);
                                }
                            }
                            else if (!string.IsNullOrWhiteSpace(senderResult.Text))
                            {
                                WriteLog(string.Format("Absender {0} wurde durch {1} erkannt", senderResult.Text, senderResult.RecognitionSource), "Info");
                            }
                            // A present container supplier counts as success here, even for a
                            // group with a blank result.
                            hasErrors = false;
                        }

                        if (!string.IsNullOrWhiteSpace(senderResult.Text))
                        {
                            try
                            {
                                if (senderResult.MatchResult != null &&
                                   senderResult.MatchResult.Results != null &&
                                   senderResult.MatchResult.Results.Any())
                                {
                                    var sb = new StringBuilder();

                                    // Match evidence is listed best score first, one line per
                                    // match, as "(name): value vs ocrtext score%".
                                    var matcheResults = senderResult.MatchResult.Results.OrderByDescending(x => x.Treshold);

                                    foreach (var result in matcheResults)
                                    {
                                        if (!string.IsNullOrWhiteSpace(result.DataValue) && result.OcrItem != null)
                                        {
                                            sb.AppendFormat("({0}): {1} vs {2} {3}%", result.Name, result.DataValue,
                                                result.OcrItem.Text, result.Treshold);
                                            sb.AppendLine();
                                        }
                                    }

                                    WriteLog(string.Format("Erkennungsmerkmale: {0}", sb.ToString()), "Debug");
                                }
                            }
                            catch (Exception ex)
                            {
                                _log.Error(ex);
                            }
                        }

                        if (senderResult.AlternativeResults != null && senderResult.AlternativeResults.Any())
                        {
                            // Conflict if the alternative results hold more than one distinct text
                            // or any text other than the result's own. Example: {K1, K1} with
                            // result K1 is cleared silently; {K1, K2} clears the result's data.
                            if (senderResult.AlternativeResults.GroupBy(x => x.Text).Count() > 1
                               || senderResult.AlternativeResults.Any(x => x.Text != senderResult.Text))
                            {
                                string text = string.Join(",", senderResult.AlternativeResults.Select(x => x.RecognitionSource).Distinct());
                                var sendersText = string.Join(",", senderResult.AlternativeResults);
                                WriteLog(string.Format("Mehrere Absender wurden durch {1} erkannt: {0}", sendersText, text), "Warning");
                                senderResult.ClearData(true);
                            }
                            else
                            {
                                hasErrors = false;
                                senderResult.AlternativeResults.Clear();
                            }
                        }

                        if (senderResult.Alternatives != null && senderResult.Alternatives.Any())
                        {
                            // Same rule for the plain string alternatives.
                            if (senderResult.Alternatives.GroupBy(x => x).Count() > 1
                               || senderResult.Alternatives.Any(x => x != senderResult.Text))
                            {
                                WriteLog(string.Format("Mehrere Absender wurden durch {1} erkannt: {0}", string.Join(",", senderResult.Alternatives), senderResult.RecognitionSource), "Warning");
                                senderResult.ClearData(true);
                            }
                            else
                            {
                                hasErrors = false;
                                senderResult.Alternatives.Clear();
                            }
                        }

                        // The profile's alternatives setting is applied after the conflict checks.
                        bool disableAtlernatives = recognitionContainer.Profile.GetCustomSettingValue(ProfileCustomSettingConstants.DISABLE_ALTERNATIVES, false);
                        senderResult.AdjustResultIfAlternativesExist(disableAtlernatives);

                        // A result that still carries text is accepted here even if nothing
                        // earlier cleared hasErrors.
                        if (hasErrors)
                        {
                            if (string.IsNullOrWhiteSpace(senderResult.Text))
                            {
                                WriteLog("Absender wurde nicht oder nicht eindeutig erkannt!", "Warning");
                            }
                            else
                            {
                                hasErrors = false;
                            }
                        }
                    }
                    else
                    {
                        WriteLog("Absender wurde nicht durch Klassifizierung erkannt!", "Debug");
                    }
                }
                else
                {
                    WriteLog("Absenderfeld ist nicht vorhanden!", "Error");
                }

                // Errors remove the container supplier and log a document issue; with no supplier
                // only a general error is logged.
                if (hasErrors)
                {
                    if (recognitionContainer.Supplier != null)
                    {
                        this.WriteLog(Translation.TranslationKeys.Absenderverworfen, "Error",
                            new[] { recognitionContainer.Supplier.ToString() }, "ABS", ResolveAction.ABS_keinAbsender);
                        DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce("senderAndSenderGroupEmpty");
                        recognitionContainer.Supplier = null;
                    }
                    else
                    {
                        this.WriteLog(Translation.TranslationKeys.Absenderkonntenichterkanntwerden, "Error");
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Overwrites the sender result with the given supplier's number, client, profile and the
        /// caller's source, and marks it safe by learning.
        /// </summary>
        private static void SetSenderToResult(RecognitionContainer recognitionContainer, Supplier sender,
            RecognitionResult senderResult, RecognitionSource recognitionSource)
        {
            _log.InfoFormat("Absender wird auf {0} gesetzt!", sender.CustomerSupplierNumber);
            // Old data is cleared before setting the new number.
            senderResult.ClearData(false);
            senderResult.Set(sender.CustomerSupplierNumber);
            senderResult.ClientId = recognitionContainer.ClientId;
            senderResult.ProfileId = recognitionContainer.Profile.Id;
            senderResult.RecognitionSource = recognitionSource;
            senderResult.Validity = ValidityContainer.SafeByLearning;
        }

        /// <summary>
        /// Case-sensitive substring test on a field name, which must not be null. Names containing
        /// City, Zip or House (e.g. BillCity) are rejected as alias sources.
        /// </summary>
        private bool IsBadName(string loadValueFrom)
        {
            if (loadValueFrom.Contains("City") || loadValueFrom.Contains("Zip"))
            {
                return true;
            }
            else if (loadValueFrom.Contains("House"))
            {
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Picks the lowest-page number result for the field, then collects the distinct texts of
        /// all matching results. A single distinct text yields a clean result; several are logged
        /// as a conflict with supplier names, and the returned result's data is cleared. Example:
        /// K1 on page 1 and K2 on page 2 give a conflict.
        /// </summary>
        private RecognitionResult GetResult(AddressResultContainer container, string internalNameOfField, bool handleConflictAsError = true)
        {
            if (container == null) return null;

            if (container.NumberResults.Any())
            {
                var results = container.NumberResults.OrderBy(x => x.Page).Where(x => x.InternalNameOfField == internalNameOfField || x.FieldName == internalNameOfField).ToList(); //sortiert die Ergebnisse bereits nach Seite
                if (!results.Any()) return null;
                // A copy is used, so the alternative lists attached below do not change the
                // container's entries.
                var result = results.First().CloneWithoutAlternatives();
                if (result != null)
                {
                    result.AlternativeResults = new List<RecognitionResult>();
                    result.Alternatives = new List<string>();

                    // The test counts all number results, including other fields'; a field with
                    // one match still ends with an empty list through the Count == 1 branch.
                    if (container.NumberResults.Count > 1)
                    {
                        foreach (var resultAlternative in results) //umd jetzt nicht alle Felder zu benutzen, mach ich hier einen Where auf results.
                        {
                            if (!result.Alternatives.Contains(resultAlternative.Text))
                            {
                                result.Alternatives.Add(resultAlternative.Text);
                                result.AlternativeResults.Add(resultAlternative);
                            }
                        }

                        if (result.Alternatives.Count == 1) //wenn nach all dem noch 1 rauskommt, wieder tilen
                        {
                            result.AlternativeResults = new List<RecognitionResult>();
                            result.Alternatives = new List<string>();
                        }
                        else if (result.Alternatives.Count > 1)//Wenn nach all dem immernoch die Anzahl da ist, wir was gelogged!
                        {
                            var infoLog = new List<string>();
                            var supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();
                            foreach (var alternative in result.Alternatives)
                            {
                                try
                                {
                                    // Names for the log come from a sender supplier first, then
                                    // from a sender group of that number; unknown numbers log an
                                    // error and appear as plain numbers.
                                    var loadedResult = supplierService.TryGetSupplier(alternative, this._recognitionContainer.Profile.Id,
                this._recognitionContainer.ClientId, AddressType.Sender);
                                    string name = "";
                                    if (loadedResult != null)
                                    {
                                        name = loadedResult.Name;
                                    }
                                    else
                                    {
                                        var loadedEntry = supplierService.GetSenderGroupSupplierByNumber(alternative);
                                        if (loadedEntry != null)
                                        {
                                            name = loadedEntry.Name;
                                        }
                                        else
                                        {
                                            WriteLog("Can not find Sender/Sendergroup " + alternative, "Error");
                                        }
                                    }

                                    if (!string.IsNullOrWhiteSpace(name))
                                    {
                                        infoLog.Add(name + " (" + alternative +")");
                                    }
                                    else
                                    {
                                        infoLog.Add(alternative);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    _log.Error(ex);
                                }
                            }

                            // One parameter holding every entry on its own line, placed after a
                            // leading line break.
                            var data = new string[] { Environment.NewLine + string.Join(Environment.NewLine, infoLog) };
                            // Both branches log at error level; only the document issue class
                            // differs, ABS or KON.
                            if (handleConflictAsError)
                            {
                                WriteLog(Translation.TranslationKeys.Klassifizierungskonflikt_Alternativen_p0, "Error", data, "ABS", ResolveAction.KON_MehrereAbsender);
                            }
                            else
                            {
                                WriteLog(Translation.TranslationKeys.Klassifizierungskonflikt_Alternativen_p0, "Error", data, "KON", ResolveAction.KON_MehrereAbsender);
                            }
                            // The debug dump covers every number result in the container, not only
                            // this field's.
                            var resultDetails = GetRecognitionDetails(container);
                            WriteLog("Results for Field " + internalNameOfField + ": " + Environment.NewLine + resultDetails, "Debug");
                            result.ClearData(true);
                        }
                    }
                    return result;
                }
                _log.Warn("Keine Ergebnisse für Absender nach dem Filtern vorhanden!");
            }

            return null;
        }

        /// <summary>
        /// Formats each number result as one line, e.g. "#1 K1 &lt;source&gt; Page:1", adding
        /// region, OCR text and fingerprint Id only when present.
        /// </summary>
        private static string GetRecognitionDetails(AddressResultContainer container)
        {
            var logStringBuilder = new StringBuilder();
            for (int i = 0; i < container.NumberResults.Count; i++)
            {
                logStringBuilder.Append(string.Format("#{0} ", i + 1));
                var recognitionResult = container.NumberResults[i];
                logStringBuilder.Append(string.Format("{0} {1} Page:{2}", recognitionResult.Text, recognitionResult.RecognitionSource, recognitionResult.Page));
                if (!recognitionResult.Region.IsEmpty)
                {
                    logStringBuilder.Append(string.Format(" Region:{0}", recognitionResult.Region));
                }
                if (recognitionResult.LinkedOcrItem != null && !string.IsNullOrWhiteSpace(recognitionResult.LinkedOcrItem.Text))
                {
                    logStringBuilder.Append(" " + recognitionResult.LinkedOcrItem.Text);
                }

                var fingerprintId = recognitionResult.SupplierFingerprintResult?.FingerprintFingerprintId;
                if (fingerprintId.HasValue)
                {
                    logStringBuilder.Append(string.Format(" FingerprintId:{0}", fingerprintId.Value));
                }
                logStringBuilder.AppendLine();
            }

            string resultString = logStringBuilder.ToString();
            return resultString;
        }

        /// <summary>
        /// Picks one candidate in fixed order: completion, sender group, learning, import,
        /// statistic, script. It adds that candidate to the document and returns its supplier.
        /// Override by IBAN, VAT ID or tax number is allowed only for the script candidate or when
        /// no supplier results.
        /// </summary>
        private Supplier PriorizeAndGetSupplierFromRecognitionResults(
          RecognitionResult senderGroupResultFromLearning, RecognitionResult resultFromInput,
          RecognitionResult resultFromStatistic, RecognitionResult resultFromCompletion,
          RecognitionResult resultFromScript, RecognitionResult resultFromLearning,
          List<string> alternatives, RecognitionDocument currentDocument, out bool canOverrideByIbanVatIdOrTaxId)
        {
            Supplier recognizedSupplier = null;
            if (!string.IsNullOrWhiteSpace(resultFromCompletion?.Text))
            {
                canOverrideByIbanVatIdOrTaxId = false;
                recognizedSupplier = AddSenderResultToDocumentAndGetSupplier(resultFromCompletion, true, alternatives, currentDocument);
            }
            else if (!string.IsNullOrWhiteSpace(senderGroupResultFromLearning?.Text)) // via Sendergruppe
            {
                //Die Absendergruppe kann erst danach ersetzt werden
                canOverrideByIbanVatIdOrTaxId = false;
                recognizedSupplier = AddSenderResultToDocumentAndGetSupplier(senderGroupResultFromLearning, true, alternatives, currentDocument);
            }
            else if (!string.IsNullOrWhiteSpace(resultFromLearning?.Text)) // free-form oder Freiform FormMap
            {
                canOverrideByIbanVatIdOrTaxId = false;
                recognizedSupplier = AddSenderResultToDocumentAndGetSupplier(resultFromLearning, true, alternatives, currentDocument);
            }
            else if (!string.IsNullOrWhiteSpace(resultFromInput?.Text))
            {
                canOverrideByIbanVatIdOrTaxId = false;
                recognizedSupplier = AddSenderResultToDocumentAndGetSupplier(resultFromInput, true, alternatives, currentDocument);
            }
            else if (!string.IsNullOrWhiteSpace(resultFromStatistic?.Text))
            {
                canOverrideByIbanVatIdOrTaxId = false;
                // Statistic and script candidates are added as not dark; the others as dark.
                recognizedSupplier = AddSenderResultToDocumentAndGetSupplier(resultFromStatistic, false, alternatives, currentDocument);
            }
            else if (!string.IsNullOrWhiteSpace(resultFromScript?.Text))
            {
                canOverrideByIbanVatIdOrTaxId = true;
                recognizedSupplier = AddSenderResultToDocumentAndGetSupplier(resultFromScript, false, alternatives, currentDocument);
            }
            else
            {
                canOverrideByIbanVatIdOrTaxId = true;
            }

            // Even a chosen candidate allows override when it yields no supplier, e.g. when
            // AddFinalResult refuses it.
            if (recognizedSupplier == null)
            {
                canOverrideByIbanVatIdOrTaxId = true;
                _log.DebugFormat("Kein Absender über MergeSupplier ausgewählt!");
            }

            return recognizedSupplier;
        }

        /// <summary>
        /// Resolves the target field from FieldId, then FieldName, then the sender field. It stamps
        /// the field identity on the result, stores the result on its page and as final result,
        /// then resolves the supplier and spreads it to every page.
        /// </summary>
        private Supplier AddSenderResultToDocumentAndGetSupplier(
            RecognitionResult result,
            bool dark,
            List<string> alternatives,
            RecognitionDocument document)
        {
            Field senderField;
            if (result.FieldId > 0)
            {
                senderField = IoC_Kernel.Kernel.Instance.Get<IFieldService>().GetField(result.FieldId);
            }
            else if (!string.IsNullOrWhiteSpace(result.FieldName))
            {
                senderField = IoC_Kernel.Kernel.Instance.Get<IFieldService>().GetField(result.FieldName);
            }
            else
            {
                senderField = this._senderField;
            }

            result.InternalNameOfField = senderField.InternalName;
            result.FieldName = senderField.Name;
            result.FieldId = senderField.Id;

            // Alternatives are attached only when the result has no text.
            if (string.IsNullOrWhiteSpace(result.Text))
            {
                result.Alternatives = alternatives;
            }
            result.Validity = result.Validity;
            result.Dark = dark;
            result.ClientId = document.ClientId;

            // Pages start at 1; a missing page number is forced to 1 with a warning.
            if (result.Page < 1)
            {
                _log.WarnFormat("Page for {0} not set", result);
                result.Page = 1;
            }

            // A missing page entry is created so the result can be stored on it.
            if (!document.Pages.ContainsKey(result.Page))
            {
                _log.WarnFormat("Create Page for {0} - Page should already exist", result.Page);
                var tmpPage = new Learning.Domain.Entities.Recognition.Results.RecognitionPage
                {
                    Page = result.Page
                };
                document.Pages[result.Page] = tmpPage;
            }

            var page = document.Pages[result.Page];
            // Results on a page are grouped per field Id; the list is created on first use.
            if (!page.Results.ContainsKey(result.FieldId))
            {
                page.Results.Add(result.FieldId, new List<RecognitionResult>());
            }

            page.Results[result.FieldId].Add(result);

            result.InternalValue = result.Text;

            // When the document does not accept the final result, no supplier is returned.
            bool returnValue = document.AddFinalResult(senderField, result);

            if (returnValue)
            {
                var uniqueFieldName = senderField.Name;
                // The final text is read back by field name, so pages receive what the document
                // actually holds.
                var senderFinalResult = document.Results.ContainsKey(uniqueFieldName) ? document.Results[uniqueFieldName].Text : null;
                var supplier = result.LinkedSupplier as Supplier;
                if (supplier == null)
                {
                    _log.WarnFormat("Kein Absender auf dem RecognitionResult verlinkt!");

                    // Without a linked supplier, one is fetched or created from the final number.
                    // This needs a profile, a client and a non-blank number; a failure only logs a
                    // warning and the supplier stays null.
                    if (document.ProfileId > 0 && document.ClientId > 0 && !string.IsNullOrWhiteSpace(senderFinalResult))
                    {
                        try
                        {
                            var supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();
                            var foundSupplier = supplierService.GetOrCreateSupplier(senderFinalResult, document.ProfileId, document.ClientId, AddressType.Sender);
                            supplier = foundSupplier;
                        }
                        catch (Exception ex)
                        {
                            _log.Warn(ex);
                        }
                    }
                }
                // Every page gets the final number and the supplier, even when the supplier is
                // null.
                foreach (var page1 in document.Pages.Values)
                {
                    page1.CustomerSupplierNumber = senderFinalResult;
                    page1.Supplier = supplier;
                }

                Supplier senderGroup = null;
                // A supplier inside a sender group is returned as the group, and a group final
                // result is written.
                if (CreateSenderGroupResultIfSupplierIsSenderGroup(result, document, supplier, out senderGroup))
                {
                    supplier = senderGroup;
                }

                return supplier;
            }
            return null;
        }

        /// <summary>
        /// For a supplier with a parent group, loads the group and writes its number as the
        /// SenderGroup final result, copying validity and source from the given result. Returns
        /// true only when both group and field exist; the out value may be set even when false is
        /// returned.
        /// </summary>
        private static bool CreateSenderGroupResultIfSupplierIsSenderGroup(RecognitionResult result, RecognitionDocument document, Supplier recognizedSupplier, out Supplier senderGroupSupplier)
        {
            senderGroupSupplier = null;
            if (recognizedSupplier != null && recognizedSupplier.ParentSendergroupId > 0)
            {
                var supplierService = IoC_Kernel.Kernel.Instance.Get<ISupplierService>();
                senderGroupSupplier = supplierService.GetSupplier(recognizedSupplier.ParentSendergroupId, true);

                var senderGroupField = IoC_Kernel.Kernel.Instance.Get<IFieldService>().GetFieldByInternalName("SenderGroup");
                if (senderGroupSupplier != null && senderGroupField != null)
                {
                    RecognitionResult senderGroupResult = document.GetOrCreateFinalResult(senderGroupField);
                    senderGroupResult.Text = senderGroupSupplier.CustomerSupplierNumber;
                    senderGroupResult.InternalValue = senderGroupResult.Text;
                    senderGroupResult.Validity = result.Validity;
                    senderGroupResult.RecognitionSource = result.RecognitionSource;
                    senderGroupResult.ProfileId = document.ProfileId;
                    senderGroupResult.ClientId = document.ClientId;
                    senderGroupResult.LinkedSupplier = senderGroupSupplier;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Copies free-form supplier results into final results under the profile's user-defined
        /// names, without overwriting existing ones. Values are marked unsafe unless the free-form
        /// sender result is safe.
        /// </summary>
        private void MergeFreeformResultsIntoDocument(RecognitionDocument document, IFreeFormFieldMapper fieldMapper)
        {
            if (document == null || document.SupplierResults == null) return;
            IFreeFormFieldMapper fieldMapperToUse = fieldMapper;

            if (document.SupplierResults != null)
            {
                foreach (var ffResult in document.SupplierResults.Fields)
                {
                    // The mapper must be non-null; Recognize casts the container's FieldMapper
                    // directly, so a mismatched type throws before this point.
                    string fieldName = fieldMapperToUse.GetUserDefinedNameByFreeFormName(ffResult.Key, _currentProfile);

                    if (!document.Results.ContainsKey(fieldName))
                    {
                        // The sender result is looked up first by SupplierRefId and then by the
                        // sender field name; it is the same on every iteration.
                        var senderResult = document.SupplierResults.GetResult("SupplierRefId");
                        if (senderResult == null)
                        {
                            senderResult = document.SupplierResults.GetResult(this._senderField.Name);
                        }
                        if (senderResult == null || !senderResult.Validity.IsSafe())
                        {
                            ffResult.Value.Validity = new ValidityContainer(ValidityState.Unsafe, ValiditySource.Recognition, MatchingValidity.Invalid, null);
                        }
                        ffResult.Value.FieldName = fieldName;

                        // Only names not already in the document are added, so earlier recognizers
                        // take precedence over free-form values.
                        document.AddFinalResult(fieldName, ffResult.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Schreibt die übergebende Nachricht ins dbLog
        /// </summary>
        /// <param name="message"></param>
        /// <param name="logtype"></param>
        private void WriteLog(string message, string logtype = "Info", string[] messageParameter = null, string documentIssueClass = "", string documentIssueResolveAction = "")
        {
            // Needs _recognitionContainer to be set, so it is only valid once Recognize has stored
            // the container. Messages go to the document log with archive Id, barcode, the mode's
            // station name and the user, under the sender recognition category, with optional
            // placeholder parameters and document issue class. Failures are only written to the
            // technical log.
            try
            {
                var barcode = _recognitionContainer.RecognitionDocument.GetBarcode();
                var stationNames = LogServiceStationNames.GetStationNameByManagerMode(_recognitionContainer.Mode);
                _logService.Insert(_recognitionContainer.RecognitionDocument.ArchiveId, message, barcode, logtype, EnvironmentTools.UserName, stationNames, messageParameter, Translation.TranslationKeys.Absendererkennung, documentIssueClass, documentIssueResolveAction);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }
    }
}
