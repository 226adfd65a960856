/*
 * Sets up the invoice-receiver fields used in recognition, then switches the system into
 * maintenance mode. ExecuteUpdate first copies the field type, field, value list and translation
 * services into instance fields. It then runs a stored procedure script, and only after that calls
 * CreateFieldsForReceiverOfInvoice and ActivateMainteneceMode, which both read those fields.
 * Fields are created through the StandardBookingSettings helpers. The value list of the main
 * ReceiverOfInvoice field is built by InitReceiverOfInvoiceValueList, which is handed to the
 * helper as a callback and also reads the instance services. The maintenance step inserts an entry
 * that blocks user login for a year.
 */
using System;
using System.Linq;
using Ninject;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Translation;
using valreza.Translation.Service;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates._4._11._18
{
    /// <summary>
    /// Hinweise zum Update:
    /// 
    ///   - Feld 'ReceiverOfInvoice' und zugehörige Felder für die Erkennung und Zuordnung erstellen
    ///   - Wartungsmodus aktivieren, bis ein Stammdatenimport ausgeführt wurde
    ///   
    /// Release 4.11.18 vom 05.10.2023
    /// 
    /// --------------
    /// BAF-4488 (Erkennung von Rechnungsadressen für Bestellungen)
    /// 
    /// Delete Felder: Keine 
    /// New Fields: Ja
    /// Tablestructure Changes ?: Nein
    /// New Tables ?: Nein
    /// </summary>
    [Version(4, 11, 18, 0, 0, false, false)]
    [VersionDescription("Erkennung von Rechnungsadressen für Bestellungen")]
    public class UpdateV_4_11_18 : VersionUpdaterBase
    {

        /// <summary>
        /// Static logger; in this class it is written only by the catch block of
        /// ActivateMainteneceMode.
        /// </summary>
        private readonly static ILog _log = LogManager.GetLogger(typeof(UpdateV_4_11_18));

        /// <summary>
        /// These services stay null until ExecuteUpdate assigns them, so the private methods and
        /// the value-list callback must only run after that assignment.
        /// </summary>
        private IServiceFactory _serviceFactory;
        private IFieldTypeService _fieldTypeService;
        private IFieldService _fieldService;
        private IValueListService _valueListService;
        private ITranslationService _translationService;

        /// <summary>
        /// Module name under which the version updater files this update.
        /// </summary>
        public override string Module { get { return "CaptureThis.Core"; } }

        /// <summary>
        /// The services are resolved before any other step. The SQL script runs before the field
        /// work, and maintenance mode is switched on last, once the new fields exist.
        /// </summary>
        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            //Context Initialisierung
            _serviceFactory = serviceFactory;
            _fieldTypeService = serviceFactory.Get<IFieldTypeService>();
            _fieldService = serviceFactory.Get<IFieldService>();
            _valueListService = serviceFactory.Get<IValueListService>();
            // The translation service comes from the global Ninject kernel rather than from the
            // passed service factory.
            _translationService = Kernel.Instance.Get<ITranslationService>();

            // SP_MoveDocumentsToRecognition
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_11_00_SP_MoveDocumentsToRecognition, false, true);

            // Creates the value-list field and twelve single-value detail fields, all typed as
            // Text.
            CreateFieldsForReceiverOfInvoice();

            // Failures here are caught and logged inside the method, so they never stop the
            // update.
            ActivateMainteneceMode();

            // Success is reported whenever the method gets this far; exceptions from the script or
            // the field creation escape before this line.
            return new StandardVersionUpdateResult() { Success = true };
        }

        private void ActivateMainteneceMode()
        {
            // The caption is used in the UI messages and in the check for an existing entry.
            var messageCaption = "Update 4.11.18";
            // German notice stored as the entry message, telling users that a master data import
            // must run before the application is used again.
            var message = @"Bevor CaptureThis! wieder in Betrieb genommen wird, muss ein Stammdatenimport ausgeführt werden, damit Personenkonten und Empfängerdaten erstellt werden.";
            // Any exception in this block is only logged, so a failed maintenance entry still
            // leaves the update successful.
            try
            {
                WriteInfoToUI($"Wartungsmodus für '{messageCaption}' aktivieren ...");

                // Resolved from the global kernel, like the translation service.
                var maintenanceService = Kernel.Instance.Get<IMaintenanceService>();
                var updateEntriesCount = maintenanceService.List().Where(x => x.Message.StartsWith(messageCaption)).Select(x => x.Message).Count();
                // When a matching entry is found, nothing is inserted, so the update can run again
                // without adding a second entry.
                if (updateEntriesCount >= 1)
                {
                    WriteInfoToUI($"Eintrag für Wartungsmodus '{messageCaption}' existiert bereits. Keine erneute aktivierung.");
                    return;
                }

                var maintenanceEntry = new Learning.Domain.MaintenanceEntry();
                maintenanceEntry.Active = true;
                maintenanceEntry.Message = message;
                // Active from midnight of the current day, so the entry applies at once.
                maintenanceEntry.ActiveFromTime = DateTime.Today;

                // Expiry is 365 days after the moment of the run, not after midnight, e.g. a run
                // at 14:00 expires at 14:00 one year later.
                maintenanceEntry.ExpireTime = DateTime.Now.AddDays(365);
                // Blocks user login while the entry is active.
                maintenanceEntry.AllowUserLogin = false;
                maintenanceService.InsertOrUpdate(maintenanceEntry);

                WriteInfoToUI($"Eintrag für Wartungsmodus '{messageCaption}' erstellt.");

            }
            catch (Exception e)
            {
                // Only the exception message is logged; the stack trace is dropped.
                _log.Error(e.Message);
            }

        }

        private void CreateFieldsForReceiverOfInvoice()
        {
            // One Text field type is shared by every field created below.
            var textFieldType = _fieldTypeService.GetFieldTypeByInternalName("Text");

            // InitReceiverOfInvoiceValueList is passed in as the value-list initializer, with
            // ValueList as the value type, so this field is linked to a table of receiver records.
            StandardBookingSettings.CreateFieldAndValueListIfNotExitsWithTranslation(WriteInfoToUI, _serviceFactory, _fieldService, _translationService, textFieldType, "ReceiverOfInvoice",
                TranslationKeys.Rechnungsempfaenger, FieldValueType.Value.ValueList, InitReceiverOfInvoiceValueList);

            // Region is the only detail field that passes true as the boolean argument; the eleven
            // fields that follow all pass false.
            StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, textFieldType, "ReceiverOfInvoiceRegion", TranslationKeys.Rechnungsempfaengerregion, FieldValueType.Value.SingleValue, true, null);
            StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, textFieldType, "ReceiverOfInvoiceDescription", TranslationKeys.RechnungsempfaengerBeschriftung, FieldValueType.Value.SingleValue, false, null);
            StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, textFieldType, "ReceiverOfInvoiceCompany", TranslationKeys.RechnungsempfaengerFirma, FieldValueType.Value.SingleValue, false, null);
            StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, textFieldType, "ReceiverOfInvoiceSalutation", TranslationKeys.RechnungsempfaengerAnrede, FieldValueType.Value.SingleValue, false, null);
            StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, textFieldType, "ReceiverOfInvoiceTitle", TranslationKeys.RechnungsempfaengerTitel, FieldValueType.Value.SingleValue, false, null);
            StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, textFieldType, "ReceiverOfInvoiceFirstName", TranslationKeys.RechnungsempfaengerVorname, FieldValueType.Value.SingleValue, false, null);
            StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, textFieldType, "ReceiverOfInvoiceSurname", TranslationKeys.RechnungsempfaengerNachname, FieldValueType.Value.SingleValue, false, null);
            StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, textFieldType, "ReceiverOfInvoiceDepartment", TranslationKeys.RechnungsempfaengerAbteilung, FieldValueType.Value.SingleValue, false, null);
            StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, textFieldType, "ReceiverOfInvoiceStreet", TranslationKeys.RechnungsempfaengerStrasse, FieldValueType.Value.SingleValue, false, null);
            StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, textFieldType, "ReceiverOfInvoiceZip", TranslationKeys.RechnungsempfaengerPlz, FieldValueType.Value.SingleValue, false, null);
            StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, textFieldType, "ReceiverOfInvoiceCity", TranslationKeys.RechnungsempfaengerOrt, FieldValueType.Value.SingleValue, false, null);
            StandardBookingSettings.CreateFieldWithTranslation(_fieldService, _translationService, textFieldType, "ReceiverOfInvoiceCountry", TranslationKeys.RechnungsempfaengerLand, FieldValueType.Value.SingleValue, false, null);
        }

        /// <summary>
        /// Builds or reuses the ReceiverContract value list for the given field, defines its
        /// columns and attaches it to the field. The returned list is the same instance that was
        /// saved.
        /// </summary>
        private IValueList InitReceiverOfInvoiceValueList(Field fieldForValueList, IServiceFactory serviceFactory, IFieldService fieldService)
        {
            // Each column below is tied to the field type looked up here by internal name. If a
            // lookup yields null, the later .Id read throws.
            var fieldTypeDescription = _fieldTypeService.GetFieldTypeByInternalName("Description");
            var fieldTypeCompany = _fieldTypeService.GetFieldTypeByInternalName("Company");
            var fieldTypeSalutation = _fieldTypeService.GetFieldTypeByInternalName("Salutation");
            var fieldTypeTitle = _fieldTypeService.GetFieldTypeByInternalName("Title");
            var fieldTypeFirstName = _fieldTypeService.GetFieldTypeByInternalName("Firstname");
            var fieldTypeSurname = _fieldTypeService.GetFieldTypeByInternalName("Surname");
            var fieldTypeDepartment = _fieldTypeService.GetFieldTypeByInternalName("Department");
            var fieldTypeStreet = _fieldTypeService.GetFieldTypeByInternalName("Street");
            var fieldTypeZip = _fieldTypeService.GetFieldTypeByInternalName("ZipCode");
            var fieldTypeCity = _fieldTypeService.GetFieldTypeByInternalName("City");
            var fieldTypeCountry = _fieldTypeService.GetFieldTypeByInternalName("Country");


            // The list is fetched or created with type ReceiverContract before any columns are
            // added to it.
            var valueList = ValueListHelper.GetOrCreateValueList(fieldService, fieldForValueList, _valueListService, ValueListType.Value.ReceiverContract, true);
            // Number is the key column. It has no field type (id 0) and passes false as the last
            // flag, whereas every Reference column passes true there. Number and Company are the
            // only columns with true as the first flag.
            ValueListHelper.AddOrUpdateValueListColumnWithTranslation(_translationService, valueList, "Number", TranslationKeys.Nummer,
                true, true, true, ValueListColumnType.Key, 0, false, false);
            ValueListHelper.AddOrUpdateValueListColumnWithTranslation(_translationService, valueList, "Company", TranslationKeys.Firma,
                true, true, true, ValueListColumnType.Reference, fieldTypeCompany.Id, false, true);
            ValueListHelper.AddOrUpdateValueListColumnWithTranslation(_translationService, valueList, "Description", TranslationKeys.Beschriftung,
                false, true, true, ValueListColumnType.Reference, fieldTypeDescription.Id, false, true);
            ValueListHelper.AddOrUpdateValueListColumnWithTranslation(_translationService, valueList, "Department", TranslationKeys.Abteilung,
                false, true, true, ValueListColumnType.Reference, fieldTypeDepartment.Id, false, true);
            ValueListHelper.AddOrUpdateValueListColumnWithTranslation(_translationService, valueList, "Title", TranslationKeys.Titel,
                false, true, true, ValueListColumnType.Reference, fieldTypeTitle.Id, false, true);
            ValueListHelper.AddOrUpdateValueListColumnWithTranslation(_translationService, valueList, "Salutation", TranslationKeys.Anrede,
                false, true, true, ValueListColumnType.Reference, fieldTypeSalutation.Id, false, true);
            ValueListHelper.AddOrUpdateValueListColumnWithTranslation(_translationService, valueList, "FirstName", TranslationKeys.Vorname,
                false, true, true, ValueListColumnType.Reference, fieldTypeFirstName.Id, false, true);
            ValueListHelper.AddOrUpdateValueListColumnWithTranslation(_translationService, valueList, "Surname", TranslationKeys.Nachname,
                false, true, true, ValueListColumnType.Reference, fieldTypeSurname.Id, false, true);
            ValueListHelper.AddOrUpdateValueListColumnWithTranslation(_translationService, valueList, "Street", TranslationKeys.Straße,
                false, true, true, ValueListColumnType.Reference, fieldTypeStreet.Id, false, true);
            ValueListHelper.AddOrUpdateValueListColumnWithTranslation(_translationService, valueList, "Zipcode", TranslationKeys.Plz,
                false, true, true, ValueListColumnType.Reference, fieldTypeZip.Id, false, true);
            ValueListHelper.AddOrUpdateValueListColumnWithTranslation(_translationService, valueList, "City", TranslationKeys.Ort,
                false, true, true, ValueListColumnType.Reference, fieldTypeCity.Id, false, true);
            ValueListHelper.AddOrUpdateValueListColumnWithTranslation(_translationService, valueList, "Country", TranslationKeys.Land,
                false, true, true, ValueListColumnType.Reference, fieldTypeCountry.Id, false, true);
            // This organisational-unit column has no field type (id 0) and both trailing flags set
            // to false, like the key column.
            ValueListHelper.AddOrUpdateValueListColumnWithTranslation(_translationService, valueList, "CompanyOrganizationalUnit3", TranslationKeys.CompanyOrganizationalUnit3,
                false, true, true, ValueListColumnType.AddressOrganizationalUnit, 0, false, false);

            // The list is saved with all its columns before it is attached to the field.
            _valueListService.InsertOrUpdate(valueList);

            // The list is added only when the field has none. This avoids duplicates on a rerun,
            // but it also means a field that already has a different list keeps that list.
            if (fieldForValueList.ValueLists.Count == 0)
            {
                fieldForValueList.ValueLists.Add(valueList);
            }

            // The field is saved in every case, including when no list was added.
            fieldService.Update(fieldForValueList);

            return valueList;
        }


    }
}
