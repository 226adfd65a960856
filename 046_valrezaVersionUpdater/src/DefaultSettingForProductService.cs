/*
 * Applies default product settings to the profiles during an update run. Run first moves legacy
 * doctype IDs on all active profiles, then loads the default profile. When the updater session
 * reports an empty database, Run seeds data for the detected product: fields and value lists for
 * the post distributor, nothing for booking. Run then calls that product's standard-settings
 * routine, splits and updates the application config files in the pre-update step, fixes
 * value-list key columns and registers two tab controls. It saves the default profile once at the
 * end. Progress goes through the WriteLog delegate held in _writeLog, which Run stores before any
 * instance helper uses it.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.VersionUpdater.Interfaces;
using valreza.CaptureThis.Common.Enums;
using System.Linq;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.VersionUpdater.VersionUpdates;
using valreza.CaptureThis.Common.App;
using valreza.CaptureThis.Common.Extensions;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.CaptureThis.Common.Profiles;
using valreza.VersionUpdater.Standard;
using valreza.VersionUpdater.ExecutableConfiguration;

namespace valreza.VersionUpdater
{
    public class DefaultSettingForProductService
    {
        /// <summary>
        /// Shared static logger; messages meant for the person running the update go through
        /// _writeLog instead.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(DefaultSettingForProductService));

        /// <summary>
        /// Set at the start of each Run call; the instance helpers read it instead of taking the
        /// delegate as a parameter, so they rely on Run having stored it.
        /// </summary>
        private WriteLog _writeLog;

        /// <summary>
        /// Throws ArgumentNullException for a null serviceFactory or writeLog before anything is
        /// changed. A null databaseVersion leaves the stored version setting untouched.
        /// </summary>
        public void Run(IServiceFactory serviceFactory, WriteLog writeLog, UpdateStep updateStep, System.Version databaseVersion = null)
        {
            if (serviceFactory == null) throw new System.ArgumentNullException(nameof(serviceFactory));
            if (writeLog == null) throw new System.ArgumentNullException(nameof(writeLog));

            _writeLog = writeLog;

            var profileService = serviceFactory.Get<IProfileService>();


            // Runs before the default profile is fetched, so the profile object loaded next
            // already reflects the migrated doctype IDs when it is saved at the end.
            CopyProfileDoctypeIdsToDatabase(profileService);

            Profile profile = profileService.GetDefaultProfile();
            _writeLog("Update Settings for Profile: " + profile.Name + " / " + profile.DisplayName);

            // Stored under a fixed CustomSettings key and only persisted by the profile update at
            // the end of Run.
            if (databaseVersion != null)
                profile.CustomSettings["Database_Updater_Current_Version"] = databaseVersion.ToStringByDefaultFormat();

            // Seeding happens only for a new database; the product test is repeated below, so a
            // new database gets both the creation step and the standard update for the same
            // product.
            if (UpdaterSession.Instance.IsDatabaseEmpty)
            {
                _writeLog("Neue Datenbank wird eingerichtet...");

                if (profile.IsPostDistributorProduct())
                {
                    CreatePostdistributor(serviceFactory, profile, updateStep);
                }
                else if (profile.IsBookingProduct())
                {
                    CreateBookingProduct(serviceFactory, profile, updateStep);
                }
                else
                {
                    string msg = "Achtung: Unbekannter Assistenten-Profil-Name: '" + profile.Name + "'";
                    _log.Error(msg);
                    _writeLog(msg);
                }
            }

            _writeLog("Standards werden aktualisiert...");

            // Runs on every call, new database or not; an unknown product name is logged here a
            // second time if it was already logged during seeding.
            if (profile.IsPostDistributorProduct())
            {
                UpdatePostdistributor(serviceFactory, profile, updateStep);
            }
            else if (profile.IsBookingProduct())
            {
                UpdateBookingProduct(serviceFactory, profile, updateStep);
            }
            else
            {
                string msg = "Achtung: Unbekannter Assistenten-Profil-Name: '" + profile.Name + "'";
                _log.Error(msg);
                _writeLog(msg);
            }

            // Config files are split and updated only in the pre-update step; failures are caught
            // inside and reported, so Run continues.
            if (updateStep == UpdateStep.PreUpdate)
            {
                SplittAndChangeApplicationConfigs(_writeLog);
            }

            _writeLog("Für Wertelisten ohne Schlüsselspalten die Standard-Schlüsselspalte setzten");
            // Fills in the standard key column on value lists that have none; both log channels
            // are passed through.
            StandardSettingsBase.FixKeyColumnsOnValueLists(_writeLog, _log);

            // The presence test is an exact string comparison against the full assembly-qualified
            // name, so the entry is added only when this exact text is missing, and repeated runs
            // do not add it again.
            const string trainingTabControl = "valreza.Learning.WinForms.Training.DocumentIssueInTrainingControl, valreza.Learning.WinForms, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";
            if (!profile.TrainingTabControls.Contains(trainingTabControl))
            {
                _writeLog("Update TrainingTabControls Add " + trainingTabControl);
                profile.TrainingTabControls.Add(trainingTabControl);
            }

            const string adminTabControl = "valreza.SystemReport.UI.SystemReportAdminUserControl, valreza.SystemReport, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";
            if (!profile.AdminTabControls.Contains(adminTabControl))
            {
                _writeLog("Update AdminTabControls Add " + adminTabControl);
                profile.AdminTabControls.Add(adminTabControl);
            }


            // A single save persists everything set on this profile object in Run and in
            // CreatePostdistributor, including the version setting, the changed paths and the tab
            // controls.
            profileService.Update(profile);
            _writeLog("Standards wurden aktualisiert");
        }

        /// <summary>
        /// Splitting runs before updating; if splitting throws, the update is skipped and only the
        /// exception message is written to writeLog, not to the static logger.
        /// </summary>
        private static void SplittAndChangeApplicationConfigs(WriteLog writeLog)
        {
            try
            {
                var writeCfgUpfdaterManager = new Manager(writeLog);
                writeLog("Konfigurationen werden aufgeteilt");
                writeCfgUpfdaterManager.SplitConfigFiles();
                writeLog("Konfigurationen werden aktualisiert");
                writeCfgUpfdaterManager.UpdateConfigFiles();
                
            }
            catch (System.Exception e)
            {
                writeLog("Bei der Anpassung der Programmkonfiguration ist ein Fehler aufgetreten: " + e.Message);
            }
        }


        /// <summary>
        /// Applies two binding redirects to the named config file and reports only when at least
        /// one call set the shared changed flag. Exceptions are written to both log channels and
        /// not rethrown.
        /// </summary>
        private void AddBindingRedirect(string configName)
        {
            try
            {
                bool changed = false;

                // The flag is passed by reference to both calls, so it stays true if either one
                // reports a change.
                AppConfigBindingRedirectUpdater.CreateOrUpdateAssemblyBinding(
                    AppConfigBindingRedirectUpdater.BindingRedirects.MicrosoftIdentityModelAbstractions,
                    configName, ref changed);

                AppConfigBindingRedirectUpdater.CreateOrUpdateAssemblyBinding(
                    AppConfigBindingRedirectUpdater.BindingRedirects.SystemRuntimeCompilerServicesUnsafe,
                    configName, ref changed);

                if (changed)
                {
                    _writeLog("Programmkonfiguration in '" + configName + "' angepasst");
                }
            }
            catch (System.Exception ex)
            {
                _writeLog("Bei der Anpassung der Programmkonfiguration ist ein Fehler aufgetreten: " + ex.Message);
                _log.Error(ex.ToString());
            }
        }

        /// <summary>
        /// The booking routine receives the update step but not the profile.
        /// </summary>
        private void UpdateBookingProduct(IServiceFactory serviceFactory, Profile profile, UpdateStep updateStep)
        {
            StandardBookingSettings standardSettingsService = new StandardBookingSettings();
            standardSettingsService.Run(serviceFactory, _writeLog, updateStep);
        }
        /// <summary>
        /// A new booking database gets no seeded data here; only UpdateBookingProduct acts on the
        /// booking branch.
        /// </summary>
        private void CreateBookingProduct(IServiceFactory serviceFactory, Profile profile, UpdateStep updateStep)
        {
        }

        /// <summary>
        /// The post distributor routine receives the profile object but not the update step.
        /// </summary>
        private void UpdatePostdistributor(IServiceFactory serviceFactory, Profile profile, UpdateStep updateStep)
        {
            StandardPostDistributorSettings standardSettingsService = new StandardPostDistributorSettings();
            standardSettingsService.Run(serviceFactory, _writeLog, profile);
        }

        private void CreatePostdistributor(IServiceFactory serviceFactory, Profile profile, UpdateStep updateStep)
        {
            // Replace changes every occurrence of the substring, case-sensitively; for example
            // "D:\Buchhaltung\Eingang" becomes "D:\Postverteiler\Eingang", and a path without the
            // substring stays unchanged.
            profile.SetInputPath(profile.GetInputPath().Replace("Buchhaltung", "Postverteiler"));
            profile.SetBackupPath(profile.GetBackupPath().Replace("Buchhaltung", "Postverteiler"));
            profile.SetExportPath(profile.GetExportPath().Replace("Buchhaltung", "Postverteiler"));
            // Turns off the formal check on export for the post distributor profile; it is saved
            // with the profile at the end of Run.
            profile.SetCustomSettingValue(ProfileCustomSettingConstants.EXPORT_RUN_FORMALCHECK, false);

            var fieldTypeService = serviceFactory.Get<IFieldTypeService>();
            var fieldService = serviceFactory.Get<IFieldService>();

            // Each field type is looked up once by internal name and reused for all fields of that
            // kind below.
            FieldType text = fieldTypeService.GetFieldTypeByInternalName("Text");
            FieldType currency = fieldTypeService.GetFieldTypeByInternalName("Currency");
            FieldType date = fieldTypeService.GetFieldTypeByInternalName("Date");
            FieldType number = fieldTypeService.GetFieldTypeByInternalName("Number");

            CreateFieldHelper.GetOrCreateFieldByInternalName(text, fieldService, "ExternalArchiveKey", "ExternalArchiveKey", true, true);

            CreateFieldHelper.GetOrCreateFieldByInternalName(date, fieldService, "Date_01", "Date_01", "Datum 01");
            CreateFieldHelper.GetOrCreateFieldByInternalName(date, fieldService, "Date_02", "Date_02", "Datum 02");
            CreateFieldHelper.GetOrCreateFieldByInternalName(date, fieldService, "Date_03", "Date_03", "Datum 03");
            CreateFieldHelper.GetOrCreateFieldByInternalName(date, fieldService, "Date_04", "Date_04", "Datum 04");
            CreateFieldHelper.GetOrCreateFieldByInternalName(date, fieldService, "Date_05", "Date_05", "Datum 05");

            CreateFieldHelper.GetOrCreateFieldByInternalName(text, fieldService, "Text_01", "Text_01", "Text 01");
            CreateFieldHelper.GetOrCreateFieldByInternalName(text, fieldService, "Text_02", "Text_02", "Text 02");
            CreateFieldHelper.GetOrCreateFieldByInternalName(text, fieldService, "Text_03", "Text_03", "Text 03");

            // The value-list fields use the text field type with the ValueList value type, and
            // both flags set to false.
            CreateFieldHelper.GetOrCreateFieldByInternalName(text, fieldService, "ValueList_01", "ValueList_01", "Werteliste 01", false, false, Learning.Domain.ValueObjects.Recognition.FieldValueType.Value.ValueList);
            CreateFieldHelper.GetOrCreateFieldByInternalName(text, fieldService, "ValueList_02", "ValueList_02", "Werteliste 02", false, false, Learning.Domain.ValueObjects.Recognition.FieldValueType.Value.ValueList);
            CreateFieldHelper.GetOrCreateFieldByInternalName(text, fieldService, "ValueList_03", "ValueList_03", "Werteliste 03", false, false, Learning.Domain.ValueObjects.Recognition.FieldValueType.Value.ValueList);
            CreateFieldHelper.GetOrCreateFieldByInternalName(text, fieldService, "ValueList_04", "ValueList_04", "Werteliste 04", false, false, Learning.Domain.ValueObjects.Recognition.FieldValueType.Value.ValueList);
            CreateFieldHelper.GetOrCreateFieldByInternalName(text, fieldService, "ValueList_05", "ValueList_05", "Werteliste 05", false, false, Learning.Domain.ValueObjects.Recognition.FieldValueType.Value.ValueList);
            CreateFieldHelper.GetOrCreateFieldByInternalName(text, fieldService, "ValueList_06", "ValueList_06", "Werteliste 06", false, false, Learning.Domain.ValueObjects.Recognition.FieldValueType.Value.ValueList);
            CreateFieldHelper.GetOrCreateFieldByInternalName(text, fieldService, "ValueList_07", "ValueList_07", "Werteliste 07", false, false, Learning.Domain.ValueObjects.Recognition.FieldValueType.Value.ValueList);
            CreateFieldHelper.GetOrCreateFieldByInternalName(text, fieldService, "ValueList_08", "ValueList_08", "Werteliste 08", false, false, Learning.Domain.ValueObjects.Recognition.FieldValueType.Value.ValueList);
            CreateFieldHelper.GetOrCreateFieldByInternalName(text, fieldService, "ValueList_09", "ValueList_09", "Werteliste 09", false, false, Learning.Domain.ValueObjects.Recognition.FieldValueType.Value.ValueList);
            CreateFieldHelper.GetOrCreateFieldByInternalName(text, fieldService, "ValueList_10", "ValueList_10", "Werteliste 10", false, false, Learning.Domain.ValueObjects.Recognition.FieldValueType.Value.ValueList);

            // Runs after the ten fields are created and covers every field whose internal name
            // starts with "ValueList_", including any that already existed. Each field gets a
            // fresh value list, and a field with Id 0 or below stops the run.
            foreach (var field in fieldService.GetFields().Where(x => x.InternalName.StartsWith("ValueList_")))
            {
                InitDefaultValueList(serviceFactory, fieldService, field);
            }


            CreateFieldHelper.GetOrCreateFieldByInternalName(number, fieldService, "Decimal_01", "Decimal_01", "Zahl 01");
            CreateFieldHelper.GetOrCreateFieldByInternalName(number, fieldService, "Decimal_02", "Decimal_02", "Zahl 02");
            CreateFieldHelper.GetOrCreateFieldByInternalName(number, fieldService, "Decimal_03", "Decimal_03", "Zahl 03");

            CreateFieldHelper.GetOrCreateFieldByInternalName(currency, fieldService, "Currency_01", "Currency_01", "Währung 01");
            CreateFieldHelper.GetOrCreateFieldByInternalName(currency, fieldService, "Currency_02", "Currency_02", "Währung 02");
            CreateFieldHelper.GetOrCreateFieldByInternalName(currency, fieldService, "Currency_03", "Currency_03", "Währung 03");

            _writeLog("Standard Postverteiler eingerichtet");
        }


        /// <summary>
        /// Replaces the field's value lists with one new general-purpose list that has Key,
        /// Description and Synonyms columns, then saves the list and the field.
        /// </summary>
        private void InitDefaultValueList(
            IServiceFactory serviceFactory,
            IFieldService fieldService,
            Field fieldForValueList)
        {
            // Throws for an unsaved field; nothing on the path from Run catches it, so the whole
            // Run aborts.
            if (fieldForValueList.Id <= 0) throw new System.OperationCanceledException("Das Feld muss vorher gespeichert werden!");

            var valueListService = serviceFactory.Get<IValueListService>();
            // The field is passed by reference, so the helper can replace it, and the code below
            // works on whichever instance it leaves.
            var valueList = ValueListHelper.ClearOldValueListsAndCreateNew(fieldService, ref fieldForValueList, valueListService, Learning.Domain.ValueObjects.Recognition.ValueListType.Value.GeneralPurposeValueList, true);
            // The three columns differ only in their first flag (true only for Key) and in their
            // third flag (false only for Synonyms); all use 0 for the last argument.
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Key", "Schlüssel", true, true, true,
                  ValueListColumnType.Key, 0);
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Description", "Bezeichnung", false, true, true,
                ValueListColumnType.DescriptionOrName, 0);
            ValueListHelper.AddOrUpdateValueListColumn(valueList, "Synonyms", "Synonyme", false, true, false,
                ValueListColumnType.Synonyms, 0);

            // The field is left holding only the new list; the list is saved before the field that
            // refers to it.
            fieldForValueList.ValueLists.Clear();
            fieldForValueList.ValueLists.Add(valueList);

            valueListService.InsertOrUpdate(valueList);
            fieldService.Update(fieldForValueList);



            // nun neu laden und nach indizes suchen
            valueList = (ValueList)valueListService.GetValueList(valueList.Id);
            // Column indexes are looked up by column type on the list reloaded by Id after the
            // first save.
            var keyColumnIndex = valueList.GetColumnIndex(ValueListColumnType.Key);
            var descriptionOrNameIndex = valueList.GetColumnIndex(ValueListColumnType.DescriptionOrName);
            var synonymsIndex = valueList.GetColumnIndex(ValueListColumnType.Synonyms);

            // The reloaded list is saved a second time.
            valueListService.InsertOrUpdate(valueList);
        }


        /// <summary>
        /// For each active profile with a non-empty legacy doctype list, every ID is added through
        /// AddDoctypeId, the legacy list is cleared and the profile is saved. Profiles with a null
        /// or empty list are neither changed nor saved.
        /// </summary>
        private void CopyProfileDoctypeIdsToDatabase(IProfileService profileService)
        {
            var allProfiles = profileService.GetAllActiveProfiles();
            foreach (var profile in allProfiles)
            {
                if (profile.OldDoctypeIds != null && profile.OldDoctypeIds.Count > 0)
                {
                    foreach (var doctypeId in profile.OldDoctypeIds)
                    {
                        profile.AddDoctypeId(doctypeId);
                    }
                    // Clearing after the copy means a later run finds an empty list, skips the
                    // profile and adds no IDs twice.
                    profile.OldDoctypeIds.Clear();
                    profileService.Update(profile);
                }
            }
        }
    }
}
