#region NameSpaces

using System;
using System.Collections.Generic;
using System.Windows.Forms;

using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Profiles;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.Controls;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Addresses;
using valreza.Learning.Domain.Entities.Addresses;
using valreza.Learning.Domain.Entities.Addresses.AddressConnections;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.Workflow.Core;

using Ninject;

#endregion

namespace valreza.CompletionV2.WinForm.Validations
{
    /// <summary>
    /// Helperklasse für die erweiterte Validierung
    /// </summary>
    public class SenderDatabaseValidationHelper
    {
        #region Fields

        /// <summary>
        /// One logger shared by all instances; used for both failure and success messages of the
        /// check.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(SenderDatabaseValidationHelper));
        private ITranslationService _translationService;
        private readonly string _validationName;

        private readonly string _captionPruefungErfolgreich;
        private readonly string _captionPruefungNichtErfolgreich;
        private string _formName = "frmSenderIbanValidation";

        #endregion

        #region Events

        public event EventHandler ValidationInCheckFormSuccessful;

        protected virtual void OnValidationInCheckFormSuccessful()
        {
            EventHandler handler = ValidationInCheckFormSuccessful;
            handler?.Invoke(this, EventArgs.Empty);
        }


        #endregion

        #region Public

        /// <summary>
        /// Helperklasse für die erweiterte Validierung
        /// </summary>
        public SenderDatabaseValidationHelper()
        {
            // The translation service is resolved from the global kernel here, so the kernel must
            // be set up before this helper is constructed.
            _translationService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<ITranslationService>();


            _validationName = _translationService.Translate(TranslationKeys.Absenderbankdatenvalidierung);

            // Captions are built once per instance; every message below is caption plus text with
            // no separator, e.g. "<name>:<failed><reason>".
            _captionPruefungNichtErfolgreich = _validationName + ":" + _translationService.Translate(TranslationKeys.Pruefung_NichtErfolgreich);
            _captionPruefungErfolgreich = _validationName + ":" + _translationService.Translate(TranslationKeys.Erfolgreich);
        }

        /// <summary>
        /// Prüft ob die Validierung durch manuelle eingabe benötigt wird
        /// </summary>
        /// <param name="container"></param>
        /// <param name="profile"></param>
        /// <returns></returns>
        public bool ManualInputIsNecessary(DocumentContainer container, Profile profile)
        {
            // Ist die Prüfung De/Aktiviert
            string senderDatabaseValidationType = profile.GetCustomSettingValue(ProfileCustomSettingConstants.SENDER_DATABASE_VALIDATION_TYPE, ProfileCustomSettingConstants.DISABLED);
            // Unless the profile setting is explicitly set to something other than DISABLED, the
            // check never asks for manual input.
            if (senderDatabaseValidationType == ProfileCustomSettingConstants.DISABLED)
            {
                return false;
            }

            // wurde ein valider Akt-Iban Text auf dem Dokument erkannt, so muss die Prüfung nicht manuell durchgeführt werden
            // Da es aber potenziell mehrere Iban's pro Kreditor in der DB gibt, kann der Text der erkannt wird aber nicht mit der DB matchen.
            // Die Prüfung muss dagegen nur gezeigt werden wenn der Kreditor im Dokument erkannt wurde. also die SenderDbAvailable für das Dok. gesetzt ist
            bool ibansFromDocumentFound = container.IsDocumentFieldTrue("SenderBankDataFromDbFoundOnDocument");
            // If the document already matched a stored account, no manual confirmation is needed
            // even when other stored accounts exist.
            if (ibansFromDocumentFound)
            {
                return false;
            }

            // Wenn aus der DB kein IBAN zurückgeliefert wird, kann die Prüfung auch nicht manuell durchgeführt werden.
            DocumentField ibansFromDatabase = container.GetResult("SenderIbansFromDatabase");
            // A missing field means the database values were never filled in for this document,
            // which is logged as an error rather than shown to the user.
            if (ibansFromDatabase == null)
            {
                _log.ErrorFormat("SENDER_DATABASE_VALIDATION_TYPE is {0} but no IBAN set", senderDatabaseValidationType);
                return false;
            }

            // An empty text means no supplier is chosen yet, or the supplier has no stored
            // accounts; the dialog stays hidden in both cases.
            if (string.IsNullOrEmpty(ibansFromDatabase.Text))
            {
                // Es ist noch gar kein Kreditor ausgewählt, kein IBAN-Text - daher DIE Prüfung nicht anzeigen
                return false;
            }

            #region Check Profile Settings
            // Letzte Ziffern die von der IBAN geprüft werden sollen
            int checkLastCharsCount = profile.GetCustomSettingValue(ProfileCustomSettingConstants.SENDER_DATABASE_VALIDATION_IBAN_LASTCHARS_TO_CHECK, 0);
            // Zero or a negative count turns the check off, because there would be no digits to
            // confirm.
            if (checkLastCharsCount <= 0)
            {
                return false;
            }

            // Profil Einstellung ob die Prüfung erst bei einem Betrag größer x gestartet werden soll
            int amountThreshold = profile.GetCustomSettingValue(ProfileCustomSettingConstants.SENDER_DATABASE_VALIDATION_AMOUNT_THRESHOLD, 0);
            if (amountThreshold > 0)
            {
                //// If activated, threshold is respected
                DocumentField netTotalField = container.GetResultByInternalName("NetTotal");
                // The threshold is only applied when the net total is a decimal; with no net
                // total, or one of another type, the check is still required.
                if (netTotalField != null && netTotalField.InternalValue != null && netTotalField.InternalValue is decimal)
                {
                    decimal netTotal = Math.Abs((decimal)netTotalField.InternalValue);
                    // Both sides are compared as absolute values, so a credit note of -600 against
                    // a threshold of 500 still needs the check.
                    if (netTotal < Math.Abs(amountThreshold))
                    {
                        return false;
                    }
                }
            }
            #endregion

            return true;
        }

        /// <summary>
        /// Validiert ein Document gegen das Kreditorenstammhaus.
        /// </summary>
        public bool Validate(DocumentContainer container, Profile profile,
            bool wrongInDatabaseChecked, bool missingOnDocumentChecked, string ibanChars, out string message)
        {
            // Callers always get a non-null message, even on the early returns.
            message = string.Empty;

            #region Pre-Validations

            // Im Stammhaus wurde zum Kreditor kein IBAN gefunden => KEINE Prüfung möglich => false
            DocumentField ibansFromDatabase = container.GetResult("SenderIbansFromDatabase");
            // This is checked before the user's feedback flags, so "missing on document" or "wrong
            // in database" cannot pass when no stored account exists.
            if (ibansFromDatabase == null || string.IsNullOrEmpty(ibansFromDatabase.Text))
            {
                string senderNotFoundMsg = _translationService.Translate(TranslationKeys.Keine_Pruefung_moeglich) + Environment.NewLine +
                                           _translationService.Translate(TranslationKeys.SenderDatabaseValidation_Fuer_Absender_keine_Iban_in_Db);
                string _nichtGesetzt = string.Format(_translationService.Translate(TranslationKeys.Wertp0_nicht_gesetzt), "ibanFromSender");

                message = _captionPruefungNichtErfolgreich + senderNotFoundMsg + Environment.NewLine + _nichtGesetzt;
                _log.Error(message);

                return false;
            }

            // Statt eine IBAN-Nummer einzugeben, kann der Anwender auch anderes Feedback geben. Da prüfen wir nichts weiter sondern quittieren.
            // im Anwender einen von ihm durchgeführte 'Feedback an Kreditor'
            if (missingOnDocumentChecked)
            {
                // "Missing on document" takes precedence over "wrong in database" when both are
                // set; either one counts as a successful check without comparing digits.
                message = _captionPruefungErfolgreich + _translationService.Translate(TranslationKeys.IbanOnDocumentMissing);
                _log.Info(message);
                return true;
            }
            // Statt einer IBAN-Nummer kann der Anwender auch anderes Feedback geben. Da prüfen wir nichts weiter sondern quittieren.
            // im Anwender einen von ihm durchgeführte 'Feedback an Kreditor'
            if (wrongInDatabaseChecked)
            {
                message = _captionPruefungErfolgreich + _translationService.Translate(TranslationKeys.IbanInDatabaseWrong);
                _log.Info(message);
                return true;
            }
            #endregion

            // The user has got the request to confirm the last [checkLastCharsCount] Chars of the IBAN shown by
            // a label on the document and can compare the IBAN on the document and the selected char sequence.
            if (string.IsNullOrEmpty(ibanChars))
            {
                string ibanCharsMissing = _translationService.Translate(TranslationKeys.SenderDatabaseValidation_Keine_Pruefziffern_eingegeben);
                string _nichtGesetzt = string.Format(_translationService.Translate(TranslationKeys.Wertp0_nicht_gesetzt), "ibanChars");

                message = _captionPruefungNichtErfolgreich + ibanCharsMissing + Environment.NewLine + _nichtGesetzt;
                _log.Error(message);
                return false;
            }

            // Wieviele Stellen prüfen
            int checkLastCharsCount = profile.GetCustomSettingValue(ProfileCustomSettingConstants.SENDER_DATABASE_VALIDATION_IBAN_LASTCHARS_TO_CHECK, 0);
            // The length must match the profile count exactly; with a count of 0, any non-empty
            // input fails here.
            if (ibanChars.Length != checkLastCharsCount)
            {
                string expectedMessage = _translationService.Translate(TranslationKeys.SenderDatabaseValidation_Pruefziffer_erwartet_p0);
                message = _captionPruefungNichtErfolgreich + string.Format(expectedMessage, checkLastCharsCount);
                _log.Error(message);
                return false;
            }

            // Prüfe ob eine Übereinstimmung für einen der Iban-Werte aus dem Stammhaus besteht
            string[] senderIbans = ibansFromDatabase.Text.Split(';');
            foreach (string senderIban in senderIbans)
            {
                // The comparison is ordinal and case-sensitive, and the first stored account that
                // ends with the digits wins. Example: "DE...1234;DE...5678" with input "5678"
                // matches the second one.
                if (senderIban.EndsWith(ibanChars))
                {
                    message = _captionPruefungErfolgreich + _translationService.Translate(TranslationKeys.SenderDatabaseValidation_Pruefung_erfolgreich);
                    _log.Info(message);
                    return true;
                }
            }

            message = _captionPruefungNichtErfolgreich + _translationService.Translate(TranslationKeys.SenderDatabaseValidation_Pruefziffer_falsch);
            _log.Error(message);

            return false;
        }

        /// <summary>
        /// Validiert ein Document gegen das Kreditorenstammhaus.
        /// </summary>
        public bool Validate(DocumentContainer container, Profile profile, out string message)
        {
            // This overload reads the user's answers from document fields filled by the check
            // dialog and passes them to the full Validate.
            message = "";

            #region Pre-Validations

            string senderCheckedMissingIbanOnDocument = "SenderCheckedMissingIbanOnDocument";
            string senderCheckedWrongIbanInDatabase = "SenderCheckedWrongIbanInDatabase";
            string senderCheckedIbanChars = "SenderCheckedIbanChars";

            bool missingOnDocumentChecked = container.IsDocumentFieldTrue(senderCheckedMissingIbanOnDocument);
            bool wrongInDatabaseChecked = container.IsDocumentFieldTrue(senderCheckedWrongIbanInDatabase);
            DocumentField ibanChars = container.GetResultByInternalName(senderCheckedIbanChars);
            string ibanCharsText = string.Empty;
            // A missing or empty field becomes an empty string, which the full Validate rejects as
            // "no digits entered".
            if (ibanChars != null && !string.IsNullOrEmpty(ibanChars.Text))
            {
                ibanCharsText = ibanChars.Text;
            }

            #endregion

            bool success = Validate(container, profile, wrongInDatabaseChecked, missingOnDocumentChecked, ibanCharsText, out message);

            return success;
        }

        public void ShowValidationForm(DocumentContainer container)
        {

            // Only one dialog exists at a time; the success handler is attached only when the
            // dialog is created, so reusing a registered dialog does not attach it twice.
            if (!ActiveFormController.Instance.IsFormActive(_formName))
            {
                var frm = new frmSenderIbanValidation();
                frm.ValidationInCheckFormSuccessful += frm_ValidationSuccessful;
                ActiveFormController.Instance.RegisterForm(frm);
            }
            var frmValidation = (frmSenderIbanValidation)ActiveFormController.Instance.GetForm(_formName);

            // The dialog itself decides when it is no longer needed; in that case it is closed
            // instead of being shown again.
            bool formMustClosed = frmValidation.MustClose();
            if (formMustClosed)
            {
                ActiveFormController.Instance.CloseForm(_formName);
                return;
            }

            frmValidation.Initialize();
            frmValidation.Show();

            ActiveFormController.Instance.ShowForm(_formName);


        }

        private void frm_ValidationSuccessful(object sender, EventArgs e)
        {
            // The dialog is closed before subscribers are notified, so they see it already gone.
            ActiveFormController.Instance.CloseForm(_formName);
            OnValidationInCheckFormSuccessful();
        }

        public void CloseForm()
        {
            ActiveFormController.Instance.CloseForm(_formName);
        }


        /// <summary>
        /// Fills the stored account, tax and VAT numbers for the given supplier into document
        /// fields. Any exception is logged and swallowed, which leaves the fields unchanged.
        /// </summary>
        public void FillDatabaseValuesOnDocumnent(DocumentContainer documentContainer, string supplierNumber)
        {
            try
            {
                var addressService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IAddressService>();
                var clientId = CompletionSession.Instance.ClientId;
                AddressConfig addressConfig = addressService.GetAddressConfig(clientId, AddressType.Sender);

                // Without a creditor address config nothing is written, so fields from an earlier
                // run stay as they were.
                if (addressConfig == null)
                    return;

                var contactService = valreza.AF.Common.IoC_Kernel.Kernel.Instance.Get<IContactService>();
                Profile profile = CompletionSession.Instance.ChosenProfile;

                ContactContainer contactContainer = contactService.GetContact(clientId, AddressType.Sender, profile.Id, addressConfig.Data, supplierNumber);

                string senderTaxId = string.Empty;
                string senderVatId = string.Empty;
                string ibans = string.Empty;

                if (contactContainer != null)
                {
                    Address senderAddressFromService = contactContainer.Address;
                    if (senderAddressFromService != null)
                    {
                        var ibansList = new List<string>();
                        // Only null accounts are skipped, so an empty stored account still adds an
                        // entry (e.g. "A;;B"); an empty entry matches any digits in Validate.
                        if (senderAddressFromService.Iban != null)
                        {
                            ibansList.Add(senderAddressFromService.Iban);
                        }
                        if (senderAddressFromService.Iban2 != null)
                        {
                            ibansList.Add(senderAddressFromService.Iban2);
                        }
                        if (senderAddressFromService.Iban3 != null)
                        {
                            ibansList.Add(senderAddressFromService.Iban3);
                        }
                        if (senderAddressFromService.Iban4 != null)
                        {
                            ibansList.Add(senderAddressFromService.Iban4);
                        }
                        if (senderAddressFromService.Iban5 != null)
                        {
                            ibansList.Add(senderAddressFromService.Iban5);
                        }

                        // StNr  auf dem doc
                        senderTaxId = senderAddressFromService.TaxNo;

                        // USt-ID auf d.doc
                        senderVatId = senderAddressFromService.VatId;

                        // Halbgranulare IBAN auf dem doc
                        ibans = string.Join(";", ibansList);
                    }
                }
                // [SENT-613] SenderDatabaseValidation - [VD-75]
                documentContainer.GetOrCreateDocumentField("SenderIbansFromDatabase").Set(ibans);
                // All three fields are always written, as empty strings when no contact is found;
                // ManualInputIsNecessary then treats this as "no supplier chosen".
                documentContainer.GetOrCreateDocumentField("SenderTaxIdFromDatabase").Set(senderTaxId);
                documentContainer.GetOrCreateDocumentField("SenderVatIdFromDatabase").Set(senderVatId);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        #endregion
    }
}
