/*
 * Runs a SQL script, repairs the value list of the level-6 organisation field, applies a
 * profile-specific configuration and finishes with a second SQL script, in that order.
 * FixFoe6Columns drops the Synonyme and ExportWert columns from that list and renames its Key
 * column, but only when a Key column exists. ConfigureCustomerBRIBERIO acts only when the default
 * profile's display name starts with a fixed prefix. In that case it writes four sender and
 * receiver recognition settings, relabels three fields, narrows which value-list columns feed
 * recognition and runs one more script. Services come from the passed serviceFactory, and scripts
 * run through SqlScriptRunner.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;
using System;
using System.Linq;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 11, 12)]
    [VersionDescription("Absender (Supplier) um Organisationsebene4 ergänzen")]
    public class UpdateV_4_11_12 : VersionUpdaterBase
    {
        public override string Module => "CaptureThis.Core";

        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_11_12));

        /// <summary>
        /// Führt das konkrete Versions Update aus
        /// </summary>
        /// <param name="serviceFactory">ServiceFactory für Datenbanktransaktionen</param>
        /// <returns>Ergebnis des Updates</returns>
        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_11_12);
            FixFoe6Columns(serviceFactory);
            ConfigureCustomerBRIBERIO(serviceFactory);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_11_10_AlterDocumentsTable);
            return new StandardVersionUpdateResult { Success = true };
        }

        /// <summary>
        /// The prefix check uses OrdinalIgnoreCase, so the name matches in any letter case. For any
        /// other profile, the settings, fields and extra script are all left untouched.
        /// </summary>
        private void ConfigureCustomerBRIBERIO(IServiceFactory serviceFactory)
        {
            IProfileService profileService = serviceFactory.Get<IProfileService>();
            Profile profile = profileService.GetDefaultProfile();
            if(profile.DisplayName.StartsWith("BRIBERIO-Holding", StringComparison.OrdinalIgnoreCase))
            {
                string filterSenderByCollectionAccount = ProfileCustomSettingConstants.Jalretor_MasterData_FilterSenderByCollectionAccount;
                // Each setting is written as a string. The last two values join the first two with
                // a semicolon ("113;103"), so changing either single value means changing the
                // combined lists as well.
                var kvpCollectionAccount = new System.Collections.Generic.KeyValuePair<string, string>(filterSenderByCollectionAccount, "113");
                profile.SetCustomSettingValue(kvpCollectionAccount.Key, kvpCollectionAccount.Value);

                string filterSenderByPrefix = ProfileCustomSettingConstants.Jalretor_MasterData_FilterSenderByPrefix;
                var kvpPrefix = new System.Collections.Generic.KeyValuePair<string, string>(filterSenderByPrefix, "103");
                profile.SetCustomSettingValue(kvpPrefix.Key, kvpPrefix.Value);

                string filterSenderByLocation = ProfileCustomSettingConstants.Recognition_SenderRecognition_FilterByLocation;
                var kvp3 = new System.Collections.Generic.KeyValuePair<string, string>(filterSenderByLocation, "113;103");
                profile.SetCustomSettingValue(kvp3.Key, kvp3.Value);

                string ignoreLevel3UnitsIfNotUnique = ProfileCustomSettingConstants.Recognition_ReceiverRecognition_Level3Units_ToIgnoreIfNotUnique;
                kvp3 = new System.Collections.Generic.KeyValuePair<string, string>(ignoreLevel3UnitsIfNotUnique, "113;103");
                profile.SetCustomSettingValue(kvp3.Key, kvp3.Value);

                // A single Update, made after all four SetCustomSettingValue calls, stores the
                // profile together with its new settings.
                profileService.Update(profile);

                var fieldService = serviceFactory.Get<IFieldService>();

                var externalClientNumber = fieldService.GetFieldByInternalName("ExternalClientNumber");
                // Each of the three fields is optional, and a missing one is skipped without
                // error.
                if(externalClientNumber != null)
                {
                    // The old client field is labelled "alt"/"old" under keys 1031 and 2057 so
                    // that it can be told apart from level 3, which takes the plain
                    // "Mandant"/"Client" names below.
                    externalClientNumber.DisplayNameTranslationContainer.SetText(1031, "Mandant (alt)");
                    externalClientNumber.DisplayNameTranslationContainer.SetText(2057, "Client (old)");
                    fieldService.Update(externalClientNumber);
                }
                var companyOrganizationvalreZa3 = fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa3");
                if(companyOrganizationvalreZa3 != null)
                {
                    companyOrganizationvalreZa3.DisplayNameTranslationContainer.SetText(1031, "Mandant");
                    companyOrganizationvalreZa3.DisplayNameTranslationContainer.SetText(2057, "Client");
                    companyOrganizationvalreZa3.UseForRecognition = true;
                    // The field is saved first, and its value list is stored separately afterwards
                    // through IValueListService.
                    fieldService.Update(companyOrganizationvalreZa3);
                    var valueList = companyOrganizationvalreZa3.ValueLists.FirstOrDefault();
                    foreach(var valueListColumnDescription in valueList.ValueListDescription.ValueListColumnDescriptions)
                    {
                        // Every column gets an explicit true or false. Only Company and
                        // CompanySynonyms end up enabled for recognition, and any column that was
                        // enabled before is switched off.
                        valueListColumnDescription.UseForColumnValueForRecognition = new bool?(valueListColumnDescription.ColumnName == "Company"
                                                                                               || valueListColumnDescription.ColumnName == "CompanySynonyms");
                    }
                    var valueListService = serviceFactory.Get<IValueListService>();
                    valueListService.InsertOrUpdate(valueList);
                }

                var companyOrganizationvalreZa4 = fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa4");
                if(companyOrganizationvalreZa4 != null)
                {
                    companyOrganizationvalreZa4.DisplayNameTranslationContainer.SetText(1031, "Niederlassung");
                    companyOrganizationvalreZa4.DisplayNameTranslationContainer.SetText(2057, "Location");
                    companyOrganizationvalreZa4.UseForRecognition = true;
                    fieldService.Update(companyOrganizationvalreZa4);
                    
                    var valueList = companyOrganizationvalreZa4.ValueLists.FirstOrDefault();
                    foreach(var valueListColumnDescription in valueList.ValueListDescription.ValueListColumnDescriptions)
                    {
                        // Level 4 is recognised by the Zipcode column alone, and every other
                        // column is set to false.
                        valueListColumnDescription.UseForColumnValueForRecognition = new bool?(valueListColumnDescription.ColumnName == "Zipcode");
                    }
                    var valueListService = serviceFactory.Get<IValueListService>();
                    valueListService.InsertOrUpdate(valueList);
                }
                // This script runs only for the matching profile, after the field and value-list
                // changes have been saved.
                SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_11_12_BRIBERIO);
            }
        }
        /// <summary>
        /// Works on the first value list of CompanyOrganizationvalreZa6. The as-cast yields null
        /// for any other list implementation, and the method then does nothing.
        /// </summary>
        private void FixFoe6Columns(IServiceFactory serviceFactory)
        {
            IFieldService fieldService = serviceFactory.Get<IFieldService>();
            var field = fieldService.GetFieldByInternalName("CompanyOrganizationvalreZa6");
            var valueList = field.ValueLists[0] as Learning.Domain.Entities.Recognition.ValueLists.ValueList;
            if (valueList != null)
            {
                // The presence of a Key column gates the whole repair, and a list without one is
                // left as it is.
                if (valueList.Columns.Any(c => c.ColumnName == "Key"))
                {
                    var columnToDelete = valueList.Columns.FirstOrDefault(c => c.ColumnName == "Synonyme");
                    if(columnToDelete != null)
                    {
                        // The column is flagged with the Delete state rather than removed from
                        // Columns. Its column description, found by the same column name, is
                        // removed from the description list outright.
                        columnToDelete.State = CaptureThis.Common.Recognition.ValueLists.ValueListElementDataState.Delete;
                        var valueListColumnDescriptionSynonyme = valueList.ValueListDescription.ValueListColumnDescriptions.FirstOrDefault(c => c.ColumnName == columnToDelete.ColumnName);
                        if(valueListColumnDescriptionSynonyme != null)
                        {
                            valueList.ValueListDescription.ValueListColumnDescriptions.Remove(valueListColumnDescriptionSynonyme);
                        }
                    }
                    // ExportWert gets the same handling as Synonyme; the variable is reused, and
                    // either column may be absent on its own.
                    columnToDelete = valueList.Columns.FirstOrDefault(c => c.ColumnName == "ExportWert");

                    if(columnToDelete != null)
                    {
                        columnToDelete.State = CaptureThis.Common.Recognition.ValueLists.ValueListElementDataState.Delete;
                        var valueListColumnDescriptionSynonyme = valueList.ValueListDescription.ValueListColumnDescriptions.FirstOrDefault(c => c.ColumnName == columnToDelete.ColumnName);
                        if(valueListColumnDescriptionSynonyme != null)
                        {
                            valueList.ValueListDescription.ValueListColumnDescriptions.Remove(valueListColumnDescriptionSynonyme);
                        }
                    }

                    ValueListHelper.RenameValueListColumn(valueList, "Key", "CompanyOrganizationalUnit6", null);
                    // The description of the Value-type column receives the labels "Schlüssel" and
                    // "Key" under keys 1031 and 2057.
                    var valueListColumnDescription = valueList.ValueListDescription.GetByColumnType(Learning.Domain.ValueObjects.ValueLists.ValueListColumnType.Value);
                    valueListColumnDescription.DisplayNameTranslationContainer.SetText(1031, "Schlüssel");
                    valueListColumnDescription.DisplayNameTranslationContainer.SetText(2057, "Key");
                    var valueListService = serviceFactory.Get<IValueListService>();
                    // One Update call saves the flagged columns, the removed descriptions, the
                    // rename and the new labels.
                    valueListService.Update(valueList);
                }
            }
        }
    }
}
