/*
 * Builds the ValidationInputContainer for the document that is current in the CompletionSession,
 * and caches it per document id. On a cache hit the container is reset instead of rebuilt. Create
 * reads single fields through ValidationInputContainerMapper, starting with "SenderNumber2", then
 * the doctype's fields, then "Doctype". It then refills the profile-driven IBAN, account, tax and
 * VAT lists and replaces display names from the field service. Last, it maps each
 * CompletionDataGridView in the current layout through ValidationInputContainerTableMapper.
 * ResetCache forces the next Create to rebuild the container.
 */
using System;
using System.Diagnostics;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Presentation;
using valreza.CaptureThis.Common;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.CompletionV2.Services;
using valreza.CompletionV2.WinForm.BaseControls;
using valreza.CompletionV2.WinForm.Tools;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Validation;
using valreza.Validation.Core.Helper;
using valreza.Workflow.Core;
using Ninject;

namespace valreza.CompletionV2.WinForm.Factories
{
    public class ValidationInputContainerFactory
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(ValidationInputContainerFactory));

        /// <summary>
        /// The cached container and the document id it was built for; together they decide whether
        /// Create reuses or rebuilds.
        /// </summary>
        private ValidationInputContainer _validationInput = null;
        private Guid _cachedArchiveId;


        public ValidationInputContainer ValidationInput { get { return _validationInput; } }

        /// <summary>
        /// Returns the same instance on repeated calls for one document, so callers that keep the
        /// reference see the refreshed values.
        /// </summary>
        public ValidationInputContainer Create(CompletionControlContainer completionControlContainer)
        {
            var _session = CompletionSession.Instance;
            var document = _session.CurrentDocument;
            if (document == null)
            {
                _log.Error("Create ValidationInputContainer failed -> DocumentContainer is null");
                // With no current document this returns whatever is cached, which is null before
                // the first successful Create or after ResetCache.
                return _validationInput;
            }

            var sw = new Stopwatch();
            sw.Start();

            // The local function below always yields addMeasure = false, so each guarded
            // AddTotalEntry and the final SaveToDisk run only if that value changes.
            PerformanceLogger(out Boolean addPerformanceMeasure, out IPerformanceLogger _perfLogger);

            if (addPerformanceMeasure) _perfLogger.AddTotalEntry("", "Init", "", sw.ElapsedMilliseconds);

            // Example: opening document A builds a container and stores A's id. Calling again for
            // A takes the else branch. Switching to B replaces the container.
            if (_validationInput == null || _cachedArchiveId != document.Header.DocumentId)
            {
                // The id is stored before the fields are filled, so the next call's comparison
                // uses this document even if a later step throws.
                _cachedArchiveId = document.Header.DocumentId;

                _validationInput = new ValidationInputContainer();

                _validationInput.Mode = ManagerMode.Completion;
                _validationInput.FieldSource = valreza.CaptureThis.Common.Recognition.RecognitionSource.Manual;
                _validationInput.ClientId = document.Header.ClientId;

                _validationInput.DocumentId = document.Header.DocumentId;
                _validationInput.Barcode = document.Barcode;
                _validationInput.CreationDate = document.PropCreationTime;
            }
            else
            {
                // Reuse path: only the amount validity states and the field list are reset. Id,
                // Barcode and CreationDate stay as they were set for this same document id.
                // ClientId is re-read in case the header changed.
                _validationInput.ResetAmountValidityStates();
                _validationInput.ResetValidationInputFieldList();
                _validationInput.ClientId = document.Header.ClientId;
            }

            // Programmability is initialised with the document and control container before any
            // field value is mapped.
            _session.CompletionProgrammability.Initialize(document, completionControlContainer, _session);

            var _validationInputContainerMapperInstance = new ValidationInputContainerMapper(_validationInput, completionControlContainer);

            var _validationInputContainerTableMapperInstance = new ValidationInputContainerTableMapper(_validationInput);


            if (addPerformanceMeasure) _perfLogger.AddTotalEntry("", "SetInputValueForField4All", "", sw.ElapsedMilliseconds);

            // "SenderNumber2" is mapped by name before the doctype's field list, and "Doctype"
            // after it, so both are in the container even if the list does not name them.
            _validationInputContainerMapperInstance.SetInputValueForField("SenderNumber2");


            var fields = _session.CurrentFieldsForDoctype;
            foreach (var field in fields)
            {
                _validationInputContainerMapperInstance.SetInputValueForField(field.InternalName);
            }

            _validationInputContainerMapperInstance.SetInputValueForField("Doctype");

            var profile = _session.ChosenProfile;
            // The additional lists are filled after single-field mapping, and display names are
            // updated after both.
            LoadAdditionalInputFields(profile, document);

            UpdateDisplayNames(_validationInput);

            if (addPerformanceMeasure) _perfLogger.AddTotalEntry("", "ILineItemCompletionControl4Validation", "", sw.ElapsedMilliseconds);

            var listOfControls = ControlTools.GetListOfControls<CompletionDataGridView>(_session.CurrentLayout);
            // Each data grid in the current layout is mapped into the container's tables, one
            // table per grid via its LinkedTable.
            foreach (var control in listOfControls)
            {
                if (addPerformanceMeasure) _perfLogger.AddTotalEntry("", control.LinkedTable.TableName, "start", sw.ElapsedMilliseconds);
                _validationInputContainerTableMapperInstance.UiToValidation(control);
                if (addPerformanceMeasure) _perfLogger.AddTotalEntry("", control.LinkedTable.TableName, "end", sw.ElapsedMilliseconds);
            }

            sw.Stop();

            if (addPerformanceMeasure)
            {
                _perfLogger.AddTotalEntry("", "ILineItemCompletionControl4Validation", "end", sw.ElapsedMilliseconds);
                new PerformanceLoggerFactory().SaveToDisk(_perfLogger);
            }

            return _validationInput;


            // Local function so Create can get the flag and logger in one call; the logger is
            // always created with measuring off.
            void PerformanceLogger(out bool addMeasure, out IPerformanceLogger perfLogger)
            {
                addMeasure = false;
                perfLogger =
                    new PerformanceLoggerFactory().Create("Completion",
                        addMeasure);
            }
        }

        /// <summary>
        /// Sets each field's DisplayName from the field service, looked up by internal name.
        /// Example: if the service has no field named "SenderNumber2", the display name becomes
        /// "SenderNumber2" itself. "Doctype" is skipped and keeps whatever display name it already
        /// had.
        /// </summary>
        private static void UpdateDisplayNames(ValidationInputContainer input)
        {
            var inputFields = input.GetAllFields();
            // The field service comes from the Ninject kernel on each call rather than being held
            // by the factory.
            var fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            foreach (var inputField in inputFields)
            {
                var inputFieldName = inputField.Name;
                if (inputFieldName == "Doctype") continue;
                var field = fieldService.GetFieldByInternalName(inputFieldName);
                if (field != null)
                {
                    inputField.DisplayName = field.DisplayName;
                }
                else
                {
                    inputField.DisplayName = inputFieldName;
                }
            }
        }

        /// <summary>
        /// First empties all seven document and database lists, so a reused container holds no
        /// values from the previous Create. It then fills them according to two profile settings. A
        /// setting that is missing defaults to DISABLED, and any value other than DISABLED turns
        /// its block on.
        /// </summary>
        private void LoadAdditionalInputFields(Profile profile, DocumentContainer document)
        {
            #region Ibans

            _validationInput.IbansFromDocument.Clear();

            #endregion

            #region BankAccounts

            _validationInput.BankAccountsFromDocument.Clear();

            #endregion

            #region TaxIds

            _validationInput.TaxIdsFromDocument.Clear();

            #endregion

            #region VATIds

            _validationInput.VatIdsFromDocument.Clear();

            #endregion

            #region SenderIbansFromDatabase

            _validationInput.SenderIbansFromDatabase.Clear();

            #endregion

            #region SenderBankAccountsFromDatabase

            _validationInput.SenderBankAccountsFromDatabase.Clear();

            #endregion

            _validationInput.SenderBankDataFoundOnDocument.Clear();

            #region SenderDatabaseValidation

            // Sender block: IBANs come from the bill field and the five sender IBAN fields.
            // Account, tax and VAT numbers come from their document fields, and the database IBAN,
            // account, tax id and VAT id come from fields by name.
            var senderDatabaseValidationType = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.SENDER_DATABASE_VALIDATION_TYPE,
                ProfileCustomSettingConstants.DISABLED);

            if (!senderDatabaseValidationType.Equals(ProfileCustomSettingConstants.DISABLED))
            {
                #region IBANs

                ValidationInputFieldHelper.AddFieldList(document, "BillIban", _validationInput.IbansFromDocument, true);

                ValidationInputFieldHelper.AddFieldList(document, "SenderIban1Document", _validationInput.IbansFromDocument, true);

                ValidationInputFieldHelper.AddFieldList(document, "SenderIban2Document", _validationInput.IbansFromDocument, true);

                ValidationInputFieldHelper.AddFieldList(document, "SenderIban3Document", _validationInput.IbansFromDocument, true);

                ValidationInputFieldHelper.AddFieldList(document, "SenderIban4Document", _validationInput.IbansFromDocument, true);

                ValidationInputFieldHelper.AddFieldList(document, "SenderIban5Document", _validationInput.IbansFromDocument, true);

                #endregion

                #region BankAccounts

                ValidationInputFieldHelper.AddFieldList(document, "AccountNo", _validationInput.BankAccountsFromDocument, true);

                #endregion

                #region SenderIbanFromDatabase

                ValidationInputFieldHelper.AddFieldList(document, "SenderIbanFromDatabase", _validationInput.SenderIbansFromDatabase, true);

                #endregion

                #region SenderBankAccountFromDatabase

                ValidationInputFieldHelper.AddFieldList(document, "SenderBankAccountFromDatabase", _validationInput.SenderBankAccountsFromDatabase, true);

                #endregion

                #region TaxIds

                ValidationInputFieldHelper.AddFieldList(document, "TaxNo", _validationInput.TaxIdsFromDocument, true);
                _validationInput.SenderTaxIdFromDatabase = ValidationInputFieldHelper.CreateValidationInputFieldByFieldName(document,
                    "SenderTaxIdFromDatabase");

                #endregion

                #region VATIds

                ValidationInputFieldHelper.AddFieldList(document, "SalesTaxNo", _validationInput.VatIdsFromDocument, true);
                ValidationInputFieldHelper.AddFieldList(document, "SenderVatIdDocument", _validationInput.VatIdsFromDocument, true);
                _validationInput.SenderVatIdFromDatabase = ValidationInputFieldHelper.CreateValidationInputFieldByFieldName(document,
                    "SenderVatIdFromDatabase");

                #endregion
            }

            #endregion

            #region ReceiverDatabaseValidation

            var receiverDatabaseValidationType = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.RECEIVER_DATABASE_VALIDATION_TYPE_VATID,
                ProfileCustomSettingConstants.DISABLED);

            // Receiver block: this adds "SalesTaxNo" and "ReceiverVatId" to the same
            // VatIdsFromDocument list the sender block fills, and sets the receiver VAT id from
            // its database field.
            if (!receiverDatabaseValidationType.Equals(ProfileCustomSettingConstants.DISABLED))
            {
                #region VATIds

                ValidationInputFieldHelper.AddFieldList(document, "SalesTaxNo", _validationInput.VatIdsFromDocument, true);

                ValidationInputFieldHelper.AddFieldList(document, "ReceiverVatId", _validationInput.VatIdsFromDocument, true);
                _validationInput.ReceiverVatIdFromDatabase = ValidationInputFieldHelper.CreateValidationInputFieldByFieldName(document,
                    "ReceiverVatIdFromDatabase");

                #endregion
            }
            #endregion
        }

        /// <summary>
        /// Clearing only the container is enough: Create checks for null before the cached id, so
        /// the next call rebuilds even for the same document.
        /// </summary>
        public void ResetCache()
        {
            _validationInput = null;
        }
    }
}
