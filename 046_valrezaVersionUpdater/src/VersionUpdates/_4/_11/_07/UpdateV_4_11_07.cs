/*
 * Adds an Email column to five organisational value lists, re-saves their rows, reshapes several
 * custom settings of the default profile and creates a text field for the export mail subject.
 * ExecuteUpdate runs an embedded SQL script first, then renames two settings and adds the column
 * to the lists for CompanyOrganizationvalreZa3 to 7. Only after that does it re-save those lists'
 * rows. The default profile object is loaded once near the start and shared by the later steps; it
 * is saved twice along the way. Value-list errors are caught per list and logged as warnings, so
 * the update still reports success; errors elsewhere are not caught.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using Ninject;

namespace valreza.VersionUpdater.VersionUpdates._4._11._07
{
    [Version(4, 11, 7)]
    [VersionDescription("Email Export und Import implementieren, Normalisierungen für Wertelisten, Einstellungen für Dokument-Monitor")]
    public class UpdateV_4_11_07 : VersionUpdaterBase
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(UpdateV_4_11_07));

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_11_07);

            var profileService = AF.Common.IoC_Kernel.Kernel.Instance.Get<IProfileService>();
            var defaultProfile = profileService.GetDefaultProfile();

            var valueListService = AF.Common.IoC_Kernel.Kernel.Instance.Get<IValueListService>();
            // RenameCustomSetting gets the profile service rather than the loaded default profile.
            // The two old keys are passed as literals, and the new keys come from
            // ProfileCustomSettingConstants.
            RenameCustomSetting(profileService, "CompanyOrganisationvalreZaRecognition_OE3Unit_ToIgnore", ProfileCustomSettingConstants.Recognition_ReceiverRecognition_Level3Units_ToIgnore);
            RenameCustomSetting(profileService, "CompanyOrganisationvalreZaRecognition_OE5Unit_ToIgnore", ProfileCustomSettingConstants.Recognition_ReceiverRecognition_Level5Units_ToIgnore);

            AddMailFieldToCompanyOrgnizationvalreZas(serviceFactory, valueListService);

            // Wichtig: Normalisierung durchlaufen nach AddMailFieldToCompanyOrgnizationvalreZa
            UpdateCompanyOrganizationvalreZaNormalizations(serviceFactory);

            // Sets Completion_ShowClientControl to "False" on the shared profile object and saves
            // it. The Update at the end saves the same object again with this change still in it.
            SetCustomSettingCompletion_ShowClientControl(defaultProfile, profileService);

            // custom setting MOVE_TO_RECOGNITION_FIELDS_TO_COMPLETE erstellen, nachdem die Felder gefiltert werden
            var keyMoveFields = "MOVE_TO_RECOGNITION_AFTER_COMPLETION";
            var keyCompleteFields = ProfileCustomSettingConstants.MOVE_TO_RECOGNITION_FIELDS_TO_COMPLETE;
            // The new field list is created only when the old MOVE_TO_RECOGNITION_AFTER_COMPLETION
            // flag reads true; otherwise the new key is not written at all.
            if (defaultProfile.GetCustomSettingValue<bool>(keyMoveFields))
            {
                var profileServiceNew = AF.Common.IoC_Kernel.Kernel.Instance.Get<IProfileService>();

                // Only fields whose internal name starts with "CompanyOrganizationvalreZa" are
                // kept, sorted so the stored list is stable, for example
                // "CompanyOrganizationvalreZa3,CompanyOrganizationvalreZa5".
                var moveToRecognitionFields = profileServiceNew.GetRelevantFieldsForProfile(defaultProfile)
                    .Where(f => IsCompanyOrganizationvalreZaField(f.InternalName))
                    .Select((Field x) => x.InternalName)
                    .OrderBy(f => f).ToList();

                // When no field matches, the joined value is an empty string and the key is still
                // added.
                var continueToWithFields = string.Join(",", moveToRecognitionFields);
                defaultProfile.CustomSettings.Add(keyCompleteFields, continueToWithFields);
            }

            // alte Settings entfernen
            defaultProfile.CustomSettings.Remove(keyMoveFields);

            // SHOW_DOCUMENTS_WITHOUT_CLIENTS is added as "True" only when it is missing, so a
            // value an installation already has is kept.
            if (!defaultProfile.CustomSettings.ContainsKey(ProfileCustomSettingConstants.SHOW_DOCUMENTS_WITHOUT_CLIENTS))
            {
                defaultProfile.CustomSettings.Add(ProfileCustomSettingConstants.SHOW_DOCUMENTS_WITHOUT_CLIENTS, true.ToString());
            }
            defaultProfile.CustomSettings.Remove("RULES_CLIENTS_USE_MULTISELECTION");

            // Writes in one call every change made to the shared profile since the earlier save:
            // the new field list, the removed keys and the document setting.
            profileService.Update(defaultProfile);

            // Feld für Email Subject erstellen
            var fieldService = AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            var fieldTypeService = AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldTypeService>();
            var fieldTypeText = fieldTypeService.GetFieldTypeByInternalName("Text");
            // Creates the ExportEmailSubject field from the Text field type through
            // StandardBookingSettings.CreateField. This is the last step and runs after the
            // profile has been saved.
            var field = StandardBookingSettings.CreateField(fieldService, fieldTypeText, "ExportEmailSubject", "Betreff Ausgangsmail", Learning.Domain.ValueObjects.Recognition.FieldValueType.Value.Value);

            return new StandardVersionUpdateResult { Success = true };
        }

        /// <summary>
        /// Matches by prefix using the culture-sensitive, case-sensitive string.StartsWith
        /// overload. Both "CompanyOrganizationvalreZa7" and "CompanyOrganizationvalreZa10" match,
        /// while null, "" or whitespace return false before StartsWith is reached.
        /// </summary>
        public static bool IsCompanyOrganizationvalreZaField(string internalNameOfField)
        {
            if (string.IsNullOrWhiteSpace(internalNameOfField)) return false;

            return internalNameOfField.StartsWith("CompanyOrganizationvalreZa");
        }

        private void AddMailFieldToCompanyOrgnizationvalreZas(IServiceFactory serviceFactory, IValueListService valueListService)
        {
            AddMailFieldToCompanyOrgnizationvalreZa(serviceFactory, valueListService, "CompanyOrganizationvalreZa3");
            AddMailFieldToCompanyOrgnizationvalreZa(serviceFactory, valueListService, "CompanyOrganizationvalreZa4");
            AddMailFieldToCompanyOrgnizationvalreZa(serviceFactory, valueListService, "CompanyOrganizationvalreZa5");
            AddMailFieldToCompanyOrgnizationvalreZa(serviceFactory, valueListService, "CompanyOrganizationvalreZa6");
            AddMailFieldToCompanyOrgnizationvalreZa(serviceFactory, valueListService, "CompanyOrganizationvalreZa7");
        }

        /// <summary>
        /// Only a value-list field is touched, and its list is looked up by the field's own
        /// internal name; a result that is not an IValueList becomes null through the as cast and
        /// is skipped. Any exception, for example from a missing field, is logged as a warning with
        /// its message only. The caller then goes on with the next name.
        /// </summary>
        private void AddMailFieldToCompanyOrgnizationvalreZa(IServiceFactory serviceFactory, IValueListService valueListService, string oeFieldInternalName)
        {
            try
            {
                var fieldService = serviceFactory.Get<IFieldService>();
                var fieldOE = fieldService.GetFieldByInternalName(oeFieldInternalName);
                if (fieldOE.IsValueList)
                {
                    var valueList = valueListService.GetValueListByName(oeFieldInternalName) as IValueList;
                    if (valueList != null)
                    {
                        // SingleOrDefault throws when more than one column is named Country, and
                        // that exception ends up in the catch below.
                        var columnCountry = valueList.ValueListDescription.ValueListColumnDescriptions
                            .SingleOrDefault(c => c.ColumnName == "Country");
                        // The Country column's display name gets one text under key 1031 and one
                        // under key 2057 before the Email column is added.
                        columnCountry.DisplayNameTranslationContainer.SetText(1031, "Land");
                        columnCountry.DisplayNameTranslationContainer.SetText(2057, "Country");

                        ValueListHelper.AddOrUpdateValueListColumn(valueList, "Email", "Email", false, true, true, ValueListColumnType.Email, 0);

                        valueListService.Update(valueList);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Warn(ex.Message);
            }
        }

        /// <summary>
        /// Takes each field's first value list, loads all of its rows through
        /// IValueListServiceTemp, marks every row as Update and saves the list, so the save covers
        /// every row and not only changed ones. Each field has its own try, so a failure on one is
        /// logged as a warning and the next field is still handled. A field with no value lists
        /// throws at the index and is handled the same way.
        /// </summary>
        private void UpdateCompanyOrganizationvalreZaNormalizations(IServiceFactory serviceFactory)
        {
            var fieldService = serviceFactory.Get<IFieldService>();
            var valueListService = serviceFactory.Get<IValueListService>();
            var valueListServiceTemp = serviceFactory.Get<IValueListServiceTemp>();

            var internalNameOfFields = new List<string>() { "CompanyOrganizationvalreZa3", "CompanyOrganizationvalreZa4", "CompanyOrganizationvalreZa5", "CompanyOrganizationvalreZa6", "CompanyOrganizationvalreZa7" };

            foreach (var internalNameOfField in internalNameOfFields)
            {
                try
                {
                    var fieldOE = fieldService.GetFieldByInternalName(internalNameOfField);
                    if (fieldOE.IsValueList)
                    {
                        // Unlike AddMailFieldToCompanyOrgnizationvalreZa, this method takes the
                        // list from the field itself rather than looking it up by name.
                        var valueList = fieldOE?.ValueLists[0];
                        if (valueList != null)
                        {
                            WriteInfoToUI.Invoke("Aktualisiere Normalisierungen für Werteliste '" + fieldOE.DisplayName + "' ...");

                            valueList.RowsForDb = valueListServiceTemp.LoadRows(valueList, ValueListRow.ValueListRowGroupLoadType.AllRows);
                            foreach (var valueListRow in valueList.RowsForDb)
                            {
                                valueListRow.State = ValueListElementDataState.Update;
                            }

                            valueListService.Update(valueList);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Warn(ex.Message);
                }
            }
        }

        private void SetCustomSettingCompletion_ShowClientControl(Profile defaultProfile, IProfileService profileService)
        {
            var key = ProfileCustomSettingConstants.Completion_ShowClientControl;
            defaultProfile.CustomSettings[key] = false.ToString();

            profileService.Update(defaultProfile);
        }
    }
}
