/*
 * Runs the version 4.11.0 upgrade. It creates the MoveDocumentsToRecognition procedure and renames
 * the seven old organisation-level value lists, their unit columns and fields to the
 * CompanyOrganizationvalreZa naming. It then renames two custom settings, runs table scripts,
 * creates receiver fields and builds knowledge lookup tables before adjusting custom settings on
 * the default profile. The default profile is loaded once at the start, and the same object is
 * handed to every settings method. Most of those methods save it through the profile service after
 * changing it, so a later save also carries the earlier in-memory changes. The steps run in the
 * order shown in ExecuteUpdate, and success is reported once all of them return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;
using Ninject;
using valreza.ImportExport.DocumentContainerExport.StandardExport;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4,11,0)]
    [VersionDescription("Basisaktualisierungen Version 4.11.")]
    public class UpdateV_4_11_00 : VersionUpdaterBase
    {
        static readonly ILog Log = LogManager.GetLogger(typeof(UpdateV_4_11_00));

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            #region get Services
            IProfileService profileService = IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            Profile defaultProfile = profileService.GetDefaultProfile();
            #endregion

            #region Create SP MoveDocumentsToRecognition
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_11_00_SP_MoveDocumentsToRecognition, false,
                true);
            #endregion

            #region Update CompanyOrganizationvalreZaRecognition Databases
            // Renames the lists and fields before the settings steps. MASTERDATA_GLOBAL_FIELDS is
            // cleaned using the new CompanyOrganizationvalreZa names.
            this.UpdateOldOrganisationvalreZaValueListsAndFields();
            #endregion

            #region rename CustomSettings

            // These two calls rename the ClientRecognition keys to the
            // CompanyOrganisationvalreZaRecognition level-3 keys, working through the profile
            // service rather than the defaultProfile object used by the later steps.
            RenameCustomSetting(profileService, "ClientRecognition_ClientsToIgnoreInRecognition",
                    "CompanyOrganisationvalreZaRecognition_Level3Units_ToIgnore");

            RenameCustomSetting(profileService, "ClientRecognition_ClientsToIgnoreInRecognitionIfNotUnique",
                "CompanyOrganisationvalreZaRecognition_Level3Units_ToIgnoreIfNotUnique");
            #endregion

            #region Receiver Fields
            CreateNewReceiverFields();
            #endregion

            #region KnowledgeTables
            CreateKnowledgeTables();
            #endregion

            #region Custom Settings
            UpdateCustomSettingRegionSwitchForRecognition(defaultProfile, profileService);

            UpdateCustomSettingMasterSyveVioFields(defaultProfile, profileService);

            UpdateCustomSettingUseOrganisationLevelRecognition(defaultProfile, profileService);

            //Alle Zusatznummernfinder ausgegeben
            SetCustomSettingAddressesShowExternalNumber2(defaultProfile, profileService);

            SetCustomSettingMoveToRecognitionAfterTraining(defaultProfile, profileService);

            SetCustomSettingHideOldCLientControl(defaultProfile, profileService);
            #endregion

            #region SNOW Umstände 885
            // The Quanetro export switch and the migration flag come last, after every other
            // settings change has been applied to defaultProfile.
            UpdateQuanetroExport(defaultProfile, profileService);
            SetCompanyOrganizationvalreZaFieldsWereMigrated(defaultProfile, profileService);
            #endregion

            // Success is set without checking the outcome of any step.
            return new StandardVersionUpdateResult { Success = true };
        }

        /// <summary>
        /// Loops over levels 1 to 7. For each level it looks up the value list named
        /// OrganisationvalreZa&lt;i&gt; and renames its unit columns before renaming and saving the
        /// list itself, then renames the field with that internal name. Example: i = 3 finds
        /// OrganisationvalreZa3 and renames it to CompanyOrganizationvalreZa3 with the internal
        /// name CompanyOrganizationvalreZa3_ValueList. The cast leaves a null lookup result as
        /// null, so the null checks in the three helpers skip a missing list or field.
        /// </summary>
        private void UpdateOldOrganisationvalreZaValueListsAndFields()
        {
            IValueListService valueListService = IoC_Kernel.Kernel.Instance.Get<IValueListService>();
            IFieldService fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            //die Firmenebenen umbennen von organizational in company
            //ValueListen
            for (int i = 1; i < 8; i++)
            {
                var valueList = valueListService.GetValueListByName($"OrganisationvalreZa{i}");
                this.RenameOldCompanyOrganizationalUnitColumns((ValueList)valueList, valueListService);
                this.RenameOldOrgansiationvalreZaValuelist((ValueList)valueList, valueListService, i);

                //die Felder umbenennen
                var field = fieldService.TryGetFieldByInternalName($"OrganisationvalreZa{i}");
                this.RenameOldOrgansiationvalreZaField(field, fieldService, i);
            }
        }

        /// <summary>
        /// Benennt ein altes Organisationsbene-Feld um, wenn es gefunden wird.
        /// </summary>
        /// <param name="field"></param>
        /// <param name="fieldService"></param>
        /// <param name="level"></param>
        private void RenameOldOrgansiationvalreZaField(Field field, IFieldService fieldService, int level)
        {
            if (field == null) return;

            // Name and InternalName both get the new value, so later lookups by internal name must
            // use CompanyOrganizationvalreZa<level>.
            field.Name = $"CompanyOrganizationvalreZa{level}";

            field.InternalName = $"CompanyOrganizationvalreZa{level}";
            // Init sets the default display text in English, and SetText then adds the German text
            // under language key 1031.
            field.DisplayNameTranslationContainer.Init($"Company OrganizationvalreZa {level}", true);
            field.DisplayNameTranslationContainer.SetText(1031, $"Firma Organisationsebene {level}");
            fieldService.Update(field);
        }

        /// <summary>
        /// Unlike the field, the list's InternalName gets a _ValueList suffix while Name has none:
        /// level 5 gives the Name CompanyOrganizationvalreZa5 and the InternalName
        /// CompanyOrganizationvalreZa5_ValueList, with a German display name.
        /// </summary>
        private void RenameOldOrgansiationvalreZaValuelist(ValueList valueList, IValueListService valueListService, int level)
        {
            if (valueList == null) return;

            valueList.Name = $"CompanyOrganizationvalreZa{level}";
            valueList.InternalName = $"CompanyOrganizationvalreZa{level}_ValueList";
            valueList.Displayname = $"Firma Organisationsebene {level}";
            valueListService.Update(valueList);
        }

        /// <summary>
        /// Benennt die Spalten der Organisationseinheiten in der Valueliste um
        /// </summary>
        /// <param name="valueList"></param>
        /// <param name="valueListService"></param>
        private void RenameOldCompanyOrganizationalUnitColumns(ValueList valueList, IValueListService valueListService)
        {
            // Only unit columns 2 to 7 are renamed here; no column for unit 1 is touched.
            if (valueList == null) return;
            ValueListHelper.RenameValueListColumn(valueList, "OrganizationalUnit2", "CompanyOrganizationalUnit2", valueListService);
            ValueListHelper.RenameValueListColumn(valueList, "OrganizationalUnit3", "CompanyOrganizationalUnit3", valueListService);
            ValueListHelper.RenameValueListColumn(valueList, "OrganizationalUnit4", "CompanyOrganizationalUnit4", valueListService);
            ValueListHelper.RenameValueListColumn(valueList, "OrganizationalUnit5", "CompanyOrganizationalUnit5", valueListService);
            ValueListHelper.RenameValueListColumn(valueList, "OrganizationalUnit6", "CompanyOrganizationalUnit6", valueListService);
            ValueListHelper.RenameValueListColumn(valueList, "OrganizationalUnit7", "CompanyOrganizationalUnit7", valueListService);
        }

        #region CustomSettings
        /// <summary>
        /// Adds the Training_DisableRecognitionOnTrainingAction setting only if the default profile
        /// lacks it, and saves only in that case. The value defaults to the text of true. When the
        /// older LineItemTraining_RecognitionQuotaAfterSaving key exists, its value, read with a
        /// false default, is carried over as text instead: an old value of false gives False. An
        /// existing new key is never overwritten, and the old key is left in place.
        /// </summary>
        private static void SetCustomSettingMoveToRecognitionAfterTraining(Profile defaultProfile, IProfileService profileService)
        {
            string customSetting = ProfileCustomSettingConstants.Training_DisableRecognitionOnTrainingAction;

            //Wenn der Wert noch nicht existiert
            if (!defaultProfile.CustomSettings.ContainsKey(customSetting))
            {
                KeyValuePair<string, string> newCutstomSetting = new KeyValuePair<string, string>(customSetting, true.ToString());

                if (defaultProfile.CustomSettings.ContainsKey("LineItemTraining_RecognitionQuotaAfterSaving"))
                {
                    var oldSetting = defaultProfile.GetCustomSettingValue("LineItemTraining_RecognitionQuotaAfterSaving", false);
                    //dann wird der Wert übertragen
                    newCutstomSetting = new KeyValuePair<string, string>(customSetting, oldSetting.ToString());
                }
                defaultProfile.CustomSettings.Add(newCutstomSetting.Key, newCutstomSetting.Value);

                profileService.Update(defaultProfile);
            }
        }

        /// <summary>
        /// Sets the client-control setting to the text of false on every run, whatever it held
        /// before, and saves.
        /// </summary>
        private static void SetCustomSettingHideOldCLientControl(Profile defaultProfile, IProfileService profileService)
        {
            string customSetting = ProfileCustomSettingConstants.Completion_ShowClientControl;
            defaultProfile.CustomSettings[customSetting] = false.ToString();

            profileService.Update(defaultProfile);
        }

        /// <summary>
        /// Unlike the move-to-recognition step, this sets the value to true on every run without
        /// checking for an existing entry, then saves.
        /// </summary>
        private static void SetCustomSettingAddressesShowExternalNumber2(Profile defaultProfile, IProfileService profileService)
        {
            //für den neuen Finder
            string customSetting = "AddressesShowExternalNumber2";
            defaultProfile.SetCustomSettingValue(customSetting, true);
            profileService.Update(defaultProfile);
        }

        /// <summary>
        /// Moves the old UseOrganisationLevelRecognition value to the Use411ReceiverRecognition
        /// key. A missing, empty or whitespace value returns early, with no removal and no save.
        /// Otherwise the old key is removed and its text is copied unchanged, so a stored True
        /// becomes Use411ReceiverRecognition = True.
        /// </summary>
        private static void UpdateCustomSettingUseOrganisationLevelRecognition(Profile defaultProfile, IProfileService profileService)
        {
            string customSetting = "UseOrganisationLevelRecognition";

            var customSettingValue = defaultProfile.GetCustomSettingValue(customSetting, "");

            if (string.IsNullOrWhiteSpace(customSettingValue))
            {
                return;
            }

            // das alte löschen und bei Bedarf neue setzen
            defaultProfile.CustomSettings.Remove(customSetting);

            defaultProfile.SetCustomSettingValue(ProfileCustomSettingConstants.Use411ReceiverRecognition, customSettingValue);
            profileService.Update(defaultProfile);
        }

        /// <summary>
        /// Removes SWITCHREGIONFORORGANISATIONLEVELRECOGNITION with no replacement key and saves
        /// whether or not the key was present.
        /// </summary>
        private static void UpdateCustomSettingRegionSwitchForRecognition(Profile defaultProfile, IProfileService profileService)
        {
            string customSetting = "SWITCHREGIONFORORGANISATIONLEVELRECOGNITION";
            defaultProfile.CustomSettings.Remove(customSetting);
            profileService.Update(defaultProfile);
        }

        /// <summary>
        /// Reads MASTERDATA_GLOBAL_FIELDS as a list, with a single empty entry as the default when
        /// it is missing. It drops that empty placeholder and company organisation levels 2 to 7,
        /// then writes the rest back and saves; level 1 is kept. Example:
        /// CompanyOrganizationvalreZa1, CompanyOrganizationvalreZa4, Amount becomes
        /// CompanyOrganizationvalreZa1, Amount. Each List.Remove takes out only the first matching
        /// entry.
        /// </summary>
        private static void UpdateCustomSettingMasterSyveVioFields(Profile defaultProfile, IProfileService profileService)
        {
            string customSettingKey = ProfileCustomSettingConstants.MASTERDATA_GLOBAL_FIELDS;
            var fields = defaultProfile.GetCustomSettingValues(customSettingKey, new[] { "" }).ToList();

            fields.Remove("");
            fields.Remove("CompanyOrganizationvalreZa2");
            fields.Remove("CompanyOrganizationvalreZa3");
            fields.Remove("CompanyOrganizationvalreZa4");
            fields.Remove("CompanyOrganizationvalreZa5");
            fields.Remove("CompanyOrganizationvalreZa6");
            fields.Remove("CompanyOrganizationvalreZa7");

            defaultProfile.SetCustomSettingValues(customSettingKey, fields);
            profileService.Update(defaultProfile);
        }
        #endregion

        /// <summary>
        /// On a developer machine it writes a banner to the UI output and skips all four table
        /// scripts. Otherwise it creates the country, geodata, surname and first-name lookup tables
        /// in that order, writing a progress line before each script.
        /// </summary>
        private void CreateKnowledgeTables()
        {
            //für Entwickler abschalten
            if (DebugTools.IsDeveloperPC())
            {
                this.WriteInfoToUI("#############################################################");
                this.WriteInfoToUI("Erstellen der Nachschlagetabellen für Entwickler Abgeschaltet");
                this.WriteInfoToUI("#############################################################");
                return;
            }
            this.WriteInfoToUI("Erstelle Laendertabelle");
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_11_knowledge_CountryCode_Table, false,
                false);

            this.WriteInfoToUI("Erstelle Geodatentabelle");
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_11_knowledge_AddressData_Table, false, false);

            this.WriteInfoToUI("Erstelle Nachnamentabelle");
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_11_knowledge_Surnames_Table, false, false);

            this.WriteInfoToUI("Erstelle Vornamentabelle");
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_11_knowledge_Firstnames_Table, false, false);
        }

        /// <summary>
        /// Runs the four SQL scripts before any field is created, then adds the receiver fields,
        /// all with the field type whose internal name is Text and the single-value kind.
        /// </summary>
        private void CreateNewReceiverFields()
        {
            IFieldService fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            IFieldTypeService fieldTypeService = IoC_Kernel.Kernel.Instance.Get<IFieldTypeService>();

            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_11_02_NewTables, false, false);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_11_03_AlterRegexListElements, false, false);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_11_03_UpdateSpecialFormats, false, false);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_11_01_AlterFields, false, false);

            FieldType textFieldType = fieldTypeService.GetFieldTypeByInternalName("Text");

            // These seven fields are passed to CreateField without a prior lookup.
            StandardBookingSettings.CreateField(fieldService, textFieldType, "ReceiverCompany", "Empfänger Firma", FieldValueType.Value.SingleValue);
            StandardBookingSettings.CreateField(fieldService, textFieldType, "ReceiverSalutation", "Empfänger Anrede", FieldValueType.Value.SingleValue);
            StandardBookingSettings.CreateField(fieldService, textFieldType, "ReceiverTitle", "Empfänger Titel", FieldValueType.Value.SingleValue);
            StandardBookingSettings.CreateField(fieldService, textFieldType, "ReceiverFirstName", "Empfänger Vorname", FieldValueType.Value.SingleValue);
            StandardBookingSettings.CreateField(fieldService, textFieldType, "ReceiverSurname", "Empfänger Nachname", FieldValueType.Value.SingleValue);
            StandardBookingSettings.CreateField(fieldService, textFieldType, "ReceiverDepartment", "Empfänger Abteilung", FieldValueType.Value.SingleValue);
            StandardBookingSettings.CreateField(fieldService, textFieldType, "ReceiverDescription", "Empfänger Beschreibung", FieldValueType.Value.SingleValue);

            // The remaining five are created only when GetFieldByInternalName returns null for
            // that name, so existing ReceiverName, ReceiverStreet, ReceiverZip, ReceiverCity or
            // ReceiverCountry fields are left as they are.
            var field = fieldService.GetFieldByInternalName("ReceiverName");
            if (field == null)
            {
                StandardBookingSettings.CreateField(fieldService, textFieldType, "ReceiverName", "Empfänger Name", FieldValueType.Value.SingleValue);
            }
            field = fieldService.GetFieldByInternalName("ReceiverStreet");
            if (field == null)
            {
                StandardBookingSettings.CreateField(fieldService, textFieldType, "ReceiverStreet", "Empfänger Strasse", FieldValueType.Value.SingleValue);
            }
            field = fieldService.GetFieldByInternalName("ReceiverZip");
            if (field == null)
            {
                StandardBookingSettings.CreateField(fieldService, textFieldType, "ReceiverZip", "Empfänger Plz", FieldValueType.Value.SingleValue);
            }
            field = fieldService.GetFieldByInternalName("ReceiverCity");
            if (field == null)
            {
                StandardBookingSettings.CreateField(fieldService, textFieldType, "ReceiverCity", "Empfänger Stadt", FieldValueType.Value.SingleValue);
            }
            field = fieldService.GetFieldByInternalName("ReceiverCountry");
            if (field == null)
            {
                StandardBookingSettings.CreateField(fieldService, textFieldType, "ReceiverCountry", "Empfänger Land", FieldValueType.Value.SingleValue);
            }
        }

        /// <summary>
        /// Acts only when CAN_USE_QUANETRO reads true, with false as the default when the key is
        /// missing. In that case it sets the pre-export list and saves; otherwise nothing is
        /// changed or saved.
        /// </summary>
        private void UpdateQuanetroExport(Profile defaultProfile, IProfileService profileService)
        {
            //bei denen QuaneTro in den Einstellungen aktiv ist, den Export nach Quanetro im Profil
            //aktivieren

            if (defaultProfile.GetCustomSettingValue(ProfileCustomSettingConstants.CAN_USE_QUANETRO, false))
            {
                // Replaces the whole pre-export list with this single Quanetro export type.
                defaultProfile.PreExportFileTypeNames = new List<string> { typeof(QuanetroDatabaseExportV13).AssemblyQualifiedName };
                profileService.Update(defaultProfile);
            }
        }

        /// <summary>
        /// Writes false on every run, overwriting any value already present, and saves.
        /// </summary>
        private void SetCompanyOrganizationvalreZaFieldsWereMigrated(Profile defaultProfile, IProfileService profileService)
        {
            //Schlüssel noch nicht vorhanden bedeutet, dass noch nicht migriert wurde
            defaultProfile.SetCustomSettingValue("CompanyOrganizationvalreZaFieldsWereMigrated", false);
            profileService.Update(defaultProfile);
        }

        /// <summary>
        /// Reports the same module name as the two 4.10 updates.
        /// </summary>
        public override string Module => "CaptureThis.Core";
    }
}
