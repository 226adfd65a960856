/*
 * Sets up and refreshes product-specific defaults on the default profile during a version update.
 * Run reads the product type from the profile. It does one-time creation when the updater session
 * reports an empty database, then runs the matching update step, adds a training tab control entry
 * and saves the profile once at the end. For the post distributor product, creation rewrites
 * paths, switches off a group of custom settings, ensures a fixed set of fields and gives each
 * "ValueList_" field a word finder value list. Run keeps its log delegate in a field that the
 * private helpers share, so they must only run after Run has stored it.
 */
using System;
using System.Linq;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Lookup;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.Services;
using valreza.Learning.Domain.Entities;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.VersionUpdates;

namespace valreza.VersionUpdater
{
    public class DefaultSetting4ProductService
    {
        public void Run(IServiceFactory serviceFactory, WriteLog writeLog)
        {
            // Both arguments are required; a null throws before any service is resolved or the
            // profile is touched.
            if (serviceFactory == null) throw new ArgumentNullException("serviceFactory");
            if (writeLog == null) throw new ArgumentNullException("writeLog");

            // This must be stored before any helper runs, because CreatePostdistributor,
            // UpdateBookingProduct and InitDefaultValueList log through this field rather than
            // through a parameter.
            _writeLog = writeLog;

            var profileService = serviceFactory.Get<IProfileService>();
            var profile = profileService.GetDefaultProfile();

            // Creation only happens on a freshly set up database; on an existing one the flow goes
            // straight to the update step below.
            if (UpdaterSession.Instance.IsDatabaseEmpty)
            {
                _writeLog("Neue Datenbank wird eingerichtet...");
                // A profile that is neither a post distributor nor a booking product skips both
                // creation and update, but still gets the training control entry and is saved.
                if (profile.IsPostDistributorProduct())
                {
                    CreatePostdistributor(serviceFactory, profile);
                }
                else if (profile.IsBookingProduct())
                {
                    CreateBookingProduct(serviceFactory, profile);
                }
            }

            _writeLog("Standards werden aktualisiert...");
            // This runs on every pass, including right after the creation step, so a new database
            // receives both the created and the updated defaults.
            if (profile.IsPostDistributorProduct())
            {
                UpdatePostdistributor(serviceFactory, profile);
            }
            else if (profile.IsBookingProduct())
            {
                UpdateBookingProduct(serviceFactory, profile);
            }

            // +Version 4.5.2 Toleranzdatum
            const string toleranceDayTrainingControl =
                "valreza.Learning.WinForms.Training.DocumentIssueInTrainingControl, valreza.Learning.WinForms, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";

            // The Contains check keeps repeated runs from adding the same entry twice; it compares
            // the whole assembly-qualified type string, so any difference in the version or token
            // text counts as a separate entry.
            if (!profile.TrainingTabControls.Contains(toleranceDayTrainingControl))
            {
                _writeLog("Update TrainingTabControls Add " + toleranceDayTrainingControl);
                profile.TrainingTabControls.Add(toleranceDayTrainingControl);
            }
            // -Version 4.5.2 Toleranzdatum

            profileService.Update(profile);
            // Changes that the create and update helpers make to the profile object, such as
            // rewritten paths and custom setting values, reach storage only through the
            // profileService.Update call just before this log line.
            _writeLog("Standards wurden aktualisiert");
        }

        private void UpdateBookingProduct(IServiceFactory serviceFactory, Profile profile)
        {
            // Booking defaults are handed entirely to StandardBookingSettings, which receives the
            // same log delegate that Run stored.
            var standardBookingSettings = new StandardBookingSettings();
            standardBookingSettings.Run(serviceFactory, _writeLog);
        }

        private void CreateBookingProduct(IServiceFactory serviceFactory, Profile profile)
        {
            
        }

        private void UpdatePostdistributor(IServiceFactory serviceFactory, Profile profile)
        {
        }

        /// <summary>
        /// Profile changes made here exist only in memory until Run saves the profile; value lists,
        /// by contrast, are saved through their own service inside InitDefaultValueList.
        /// </summary>
        private void CreatePostdistributor(IServiceFactory serviceFactory, Profile profile)
        {
            #region Pfade

            // SharedLibrary/Input --> Buchhaltung in Postverteiler abändern

            profile.SetInputPath(profile.GetInputPath().Replace("Buchhaltung", "Postverteiler"));
            // As with the input path, Replace swaps every case-sensitive occurrence of
            // "Buchhaltung"; for example "D:\Data\Buchhaltung\Backup" becomes
            // "D:\Data\Postverteiler\Backup", and a path without that word is left unchanged.
            profile.SetBackupPath(profile.GetBackupPath().Replace("Buchhaltung", "Postverteiler"));
            profile.SetExportPath(profile.GetExportPath().Replace("Buchhaltung", "Postverteiler"));

            #endregion

            #region Dunkelverarbeitung

            // Each flag is written as false regardless of its previous value, so the whole group
            // is disabled on a new post distributor database.
            profile.SetCustomSettingValue(
                ProfileCustomSettingConstants.ACCOUNTING_DARKPROCESSING_HEADER_TRAINED, false);
            profile.SetCustomSettingValue(
                ProfileCustomSettingConstants.ACCOUNTING_DARKPROCESSING_HEADER_P14, false);
            profile.SetCustomSettingValue(
                ProfileCustomSettingConstants.ACCOUNTING_DARKPROCESSING_HEADER_P14_CHECK_ALLWAYS, false);
            profile.SetCustomSettingValue(
                ProfileCustomSettingConstants.ACCOUNTING_DARKPROCESSING_HEADER_ACCOUNTS, false);
            profile.SetCustomSettingValue(
                ProfileCustomSettingConstants.ACCOUNTING_DARKPROCESSING_HEADER_COSTCENTRES, false);
            profile.SetCustomSettingValue(
                ProfileCustomSettingConstants.ACCOUNTING_DARKPROCESSING_LINEITEMS_ACCOUNTS, false);
            profile.SetCustomSettingValue(
                ProfileCustomSettingConstants.ACCOUNTING_DARKPROCESSING_LINEITEMS_COSTCENTRES, false);

            #endregion

            #region Felder

            var fieldTypeService = serviceFactory.Get<IFieldTypeService>();
            var fieldService = serviceFactory.Get<IFieldService>();


            var textFieldType = fieldTypeService.GetFieldTypeByInternalName("Text");
            var currencyFieldType = fieldTypeService.GetFieldTypeByInternalName("Currency");
            var dateFieldType = fieldTypeService.GetFieldTypeByInternalName("Date");
            var numberFieldType = fieldTypeService.GetFieldTypeByInternalName("Number");

            // This call passes one string fewer than the numbered fields below and sets both
            // boolean flags to true, while every other field passes false for both.
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFieldType, fieldService,
                "ExternalArchiveKey",
                "ExternalArchiveKey",
                true, true, FieldValueType.Value.NOVALUE);

            // Date_XX
            CreateFieldHelper.GetOrCreateFieldByInternalName(dateFieldType, fieldService,
                "Date_01",
                "Date_01",
                "Datum 01", false, false, FieldValueType.Value.NOVALUE);

            CreateFieldHelper.GetOrCreateFieldByInternalName(dateFieldType, fieldService,
                "Date_02",
                "Date_02",
                "Datum 02", false, false, FieldValueType.Value.NOVALUE);

            CreateFieldHelper.GetOrCreateFieldByInternalName(dateFieldType, fieldService,
                "Date_03",
                "Date_03",
                "Datum 03", false, false, FieldValueType.Value.NOVALUE);

            CreateFieldHelper.GetOrCreateFieldByInternalName(dateFieldType, fieldService,
                "Date_04",
                "Date_04",
                "Datum 04", false, false, FieldValueType.Value.NOVALUE);

            CreateFieldHelper.GetOrCreateFieldByInternalName(dateFieldType, fieldService,
                "Date_05",
                "Date_05",
                "Datum 05", false, false, FieldValueType.Value.NOVALUE);
            // End Date_XX

            // Text_XX
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFieldType, fieldService,
                "Text_01",
                "Text_01",
                "Text 01", false, false, FieldValueType.Value.NOVALUE);

            CreateFieldHelper.GetOrCreateFieldByInternalName(textFieldType, fieldService,
                "Text_02",
                "Text_02",
                "Text 02", false, false, FieldValueType.Value.NOVALUE);

            CreateFieldHelper.GetOrCreateFieldByInternalName(textFieldType, fieldService,
                "Text_03",
                "Text_03",
                "Text 03", false, false, FieldValueType.Value.NOVALUE);
            // End Text_XX

            // ValueList_XX
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFieldType, fieldService,
                "ValueList_01",
                "ValueList_01",
                "Werteliste 01", false, false, FieldValueType.Value.VALIDVALUE);

            // From ValueList_01 on, the fields use the text type but pass VALIDVALUE instead of
            // the NOVALUE that the date, text, number and currency fields use.
            CreateFieldHelper.GetOrCreateFieldByInternalName(textFieldType, fieldService,
                "ValueList_02",
                "ValueList_02",
                "Werteliste 02", false, false, FieldValueType.Value.VALIDVALUE);

            CreateFieldHelper.GetOrCreateFieldByInternalName(textFieldType, fieldService,
                "ValueList_03",
                "ValueList_03",
                "Werteliste 03", false, false, FieldValueType.Value.VALIDVALUE);

            CreateFieldHelper.GetOrCreateFieldByInternalName(textFieldType, fieldService,
                "ValueList_04",
                "ValueList_04",
                "Werteliste 04", false, false, FieldValueType.Value.VALIDVALUE);

            CreateFieldHelper.GetOrCreateFieldByInternalName(textFieldType, fieldService,
                "ValueList_05",
                "ValueList_05",
                "Werteliste 05", false, false, FieldValueType.Value.VALIDVALUE);

            CreateFieldHelper.GetOrCreateFieldByInternalName(textFieldType, fieldService,
                "ValueList_06",
                "ValueList_06",
                "Werteliste 06", false, false, FieldValueType.Value.VALIDVALUE);

            CreateFieldHelper.GetOrCreateFieldByInternalName(textFieldType, fieldService,
                "ValueList_07",
                "ValueList_07",
                "Werteliste 07", false, false, FieldValueType.Value.VALIDVALUE);

            CreateFieldHelper.GetOrCreateFieldByInternalName(textFieldType, fieldService,
                "ValueList_08",
                "ValueList_08",
                "Werteliste 08", false, false, FieldValueType.Value.VALIDVALUE);

            CreateFieldHelper.GetOrCreateFieldByInternalName(textFieldType, fieldService,
                "ValueList_09",
                "ValueList_09",
                "Werteliste 09", false, false, FieldValueType.Value.VALIDVALUE);

            CreateFieldHelper.GetOrCreateFieldByInternalName(textFieldType, fieldService,
                "ValueList_10",
                "ValueList_10",
                "Werteliste 10", false, false, FieldValueType.Value.VALIDVALUE);
            //End ValueList_XX

            // ValueList_XX Werteliste
            var fieldsValueList = fieldService.GetFields().Where(x => x.InternalName.StartsWith("ValueList_"));
            // The prefix filter runs over all fields the service returns, so it also picks up any
            // existing field whose internal name starts with "ValueList_", not only the ten
            // ensured above. It must run after those fields are ensured, because
            // InitDefaultValueList rejects a field without a positive Id.
            foreach (var field in fieldsValueList)
            {
                InitDefaultValueList(serviceFactory, fieldService, field);
            }
            // End ValueList_XX Werteliste

            // Decimal_XX
            CreateFieldHelper.GetOrCreateFieldByInternalName(numberFieldType, fieldService,
                "Decimal_01",
                "Decimal_01",
                "Zahl 01", false, false, FieldValueType.Value.NOVALUE);

            CreateFieldHelper.GetOrCreateFieldByInternalName(numberFieldType, fieldService,
                "Decimal_02",
                "Decimal_02",
                "Zahl 02", false, false, FieldValueType.Value.NOVALUE);

            CreateFieldHelper.GetOrCreateFieldByInternalName(numberFieldType, fieldService,
                "Decimal_03",
                "Decimal_03",
                "Zahl 03", false, false, FieldValueType.Value.NOVALUE);
            // End Decimal_XX

            // Currency_XX
            CreateFieldHelper.GetOrCreateFieldByInternalName(currencyFieldType, fieldService,
                "Currency_01",
                "Currency_01",
                "Währung 01", false, false, FieldValueType.Value.NOVALUE);

            CreateFieldHelper.GetOrCreateFieldByInternalName(currencyFieldType, fieldService,
                "Currency_02",
                "Currency_02",
                "Währung 02", false, false, FieldValueType.Value.NOVALUE);

            CreateFieldHelper.GetOrCreateFieldByInternalName(currencyFieldType, fieldService,
                "Currency_03",
                "Currency_03",
                "Währung 03", false, false, FieldValueType.Value.NOVALUE);
            // End Currency_XX

            #endregion

            _writeLog("Standard Postverteiler eingerichtet");
        }

        /// <summary>
        /// Attaches a word finder value list with key, description and synonym columns to a field
        /// that already has a database Id. The list is saved and the field updated; the list is
        /// then reloaded by its Id and saved a second time.
        /// </summary>
        private void InitDefaultValueList(IServiceFactory serviceFactory, IFieldService fieldService,
            Field fieldForValueList)
        {
            // An Id of zero or less marks a field that has not been stored yet; the
            // OperationCanceledException is thrown before any value list is touched.
            if (fieldForValueList.Id <= 0) throw new OperationCanceledException("Das Feld muss vorher gespeichert werden!");

            var valueListService = serviceFactory.Get<IValueListService>();

            // The field is passed by ref, so the helper may swap in a different Field instance;
            // everything below, including the Add and the field update, uses that returned
            // reference.
            var valueList = ValueListHelper.ClearOldValueListsAndCreateNew(fieldService, ref fieldForValueList,
                valueListService, ValueListType.Value.WORDFINDER);

            // Key is the only column that passes true as the first flag, and Synonyms is the only
            // one that passes false as the third.
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Key",
                "Schlüssel", true, true, true,
                ValueListColumnType.WORDFINDERKEYCOLUMN);
            ValueListHelper.AddOrUpdateValueListColumn(valueList,
                "Description",
                "Bezeichnung", false, true, true,
                ValueListColumnType.WORDFINDERDESCRIPTIONCOLUMN);
            ValueListHelper.AddOrUpdateValueListColumn(valueList,
                "Synonyms",
                "Synonyme", false, true, false,
                ValueListColumnType.Synonyms);

            fieldForValueList.ValueLists.Add(valueList);

            // Sichern
            valueListService.InsertOrUpdate(valueList);
            // The value list is inserted on the line before this one, ahead of the field update,
            // and the reload below looks it up by valueList.Id, so that insert must stay ahead of
            // both.
            fieldService.Update(fieldForValueList);

            // scheint nicht so gut zu funktionieren mit der obigen Speicherroutine ?
            valueList = (ValueList)valueListService.GetValueList(valueList.Id);

            // bestimmung der Spaltenindizes. Die Indizes der ValueList-Columns sind an dieser
            // Stelle nicht mehr verlässlich, weil intern bei Änderungen die Tabelle neu erzeugt wird
            var keyColumnIdx = valueList.GetColumnIndex(ValueListColumnType.WORDFINDERKEYCOLUMN);
            var descriptionColumnIdx = valueList.GetColumnIndex(ValueListColumnType.WORDFINDERDESCRIPTIONCOLUMN);
            var synonymColumnIdx = valueList.GetColumnIndex(ValueListColumnType.Synonyms);


            // Sichern
            valueListService.InsertOrUpdate(valueList);
        }

        /// <summary>
        /// This is set only at the start of Run and is null until Run has been called.
        /// </summary>
        private WriteLog _writeLog;
    }
}
