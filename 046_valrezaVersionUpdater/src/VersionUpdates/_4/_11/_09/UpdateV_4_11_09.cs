/*
 * Moves every use of the Beschriftung_undefined field type over to the Description field type,
 * then carries two master-data settings of the default profile over to new keys. Without a
 * Description type nothing is changed and a failed result is returned. When the old type exists,
 * value-list columns that refer to it are rewritten and its regular expressions are appended to
 * Description's first special format. Description is then saved, and only after that is the old
 * type deleted. The profile part runs whether or not the old type existed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Translation;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using Ninject;

namespace valreza.VersionUpdater.VersionUpdates._4._11._09
{
    [Version(4, 11, 9)]
    [VersionDescription("Feldtyp Beschriftung durch Beschreibung in Wertelisten ersetzen")]
    public class UpdateV_4_11_09: VersionUpdaterBase
    {
        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            var fieldTypeService = AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldTypeService>();
            // Both lookups use a direct cast, so a null result stays null, but a field type of
            // another class throws InvalidCastException.
            var fieldTypeLabeling = (SpecialFormatFieldType)fieldTypeService.GetFieldTypeByInternalName("Beschriftung_undefined");
            var fieldTypeDescription = (SpecialFormatFieldType)fieldTypeService.GetFieldTypeByInternalName("Description");

            if (fieldTypeDescription == null)
                return new StandardVersionUpdateResult { Success = false, Message = "Feldtyp Description nicht vorhanden." };

            // Werteliste: Spaltenbeschriftungen und Feldtyp Zuordnungen anpassen
            if (fieldTypeLabeling != null)
            {
                var valueListService = serviceFactory.Get<IValueListService>();

                foreach (var valueList in valueListService.GetValueLists())
                {
                    // The Where query is deferred, so Any and the foreach each evaluate it. Each
                    // column is yielded before its FieldTypeIds is changed, so the loop still
                    // visits every matching column.
                    var columns = valueList.ValueListDescription.ValueListColumnDescriptions.Where(d => d.FieldTypeIds != null && d.FieldTypeIds.Contains(fieldTypeLabeling.Id));
                    if (columns.Any())
                    {
                        foreach (var column in columns)
                        {
                            foreach (var entry in column.DisplayNameTranslationContainer)
                            {
                                // Every translation has "Beschriftung" replaced by
                                // TranslationKeys.Beschreibung; for example, "Beschriftung 1"
                                // becomes that key's text followed by " 1". string.Replace is
                                // ordinal and case-sensitive.
                                entry.Text = entry.Text.Replace("Beschriftung", TranslationKeys.Beschreibung);
                            }

                            // Clearing first leaves Description as the only field type of the
                            // column, even when the column also listed others.
                            column.FieldTypeIds.Clear();
                            column.FieldTypeIds.Add(fieldTypeDescription.Id);
                        }

                        // A list is saved only when at least one of its columns referred to the
                        // old type.
                        valueListService.Update(valueList);
                    }
                }

                // Description: RegularExpression von Beschriftung_indefined übertragen
                var specialFormatDescription = fieldTypeDescription.AssignedSpecialFormats.FirstOrDefault();
                if (specialFormatDescription == null)
                {
                    // When Description has no special format, it gets a new one named after the
                    // field type, with an empty RegexList named "Regexes", so the regex copy below
                    // has a target.
                    specialFormatDescription = new SpecialFormat()
                    {
                        Name = fieldTypeDescription.Name,
                        InternalName = fieldTypeDescription.InternalName
                    };
                    specialFormatDescription.RegexList = new RegexList() { Name = "Regexes", InternalName = specialFormatDescription.InternalName };
                    if (fieldTypeDescription.AssignedSpecialFormats == null)
                    {
                        fieldTypeDescription.AssignedSpecialFormats = new List<SpecialFormat>();
                    }
                    fieldTypeDescription.AssignedSpecialFormats.Add(specialFormatDescription);
                }

                var specialFormatLabeling = fieldTypeLabeling.AssignedSpecialFormats.FirstOrDefault();
                if (specialFormatLabeling != null)
                {
                    // Each regex of the old type's first special format is marked with
                    // RegexListElementAction.Add before it is appended to Description's list.
                    var regexListLabeling = specialFormatLabeling.RegexList.Regexes.BaseList;
                    foreach (var item in regexListLabeling)
                    {
                        item.DataAction = RegexListElementAction.Add;
                    }
                    fieldTypeDescription.AssignedSpecialFormats[0].RegexList.Regexes.AddRange(regexListLabeling);
                }

                // The update runs before the delete, so Description and its copied regexes are
                // stored before the old type is removed.
                fieldTypeService.UpdateFieldtype(fieldTypeDescription);
                fieldTypeService.DeleteFieldtype(fieldTypeLabeling);
            }

            var profileService = serviceFactory.Get<IProfileService>();
            var defaultProfile = profileService.GetDefaultProfile();

            var key = ProfileCustomSettingConstants.MasterData_DataToSync;
            var dataToSync = new KeyValuePair<string, string>(key, "All");
            // An old "Jalretor_DataToSync" value is carried over; without it the new key gets
            // "All". The new key is written in every case.
            if (defaultProfile.CustomSettings.ContainsKey("Jalretor_DataToSync"))
            {
                var value = defaultProfile.GetCustomSettingValue<string>("Jalretor_DataToSync", "All");
                dataToSync = new KeyValuePair<string, string>(key, value.ToString());
            }
            defaultProfile.SetCustomSettingValue(dataToSync.Key, dataToSync.Value);
            profileService.Update(defaultProfile);

            // Unlike the DataToSync key, MasterData_DataNotToSync is written and saved only when
            // the old "Jalretor_DataNotToSync" key exists, so this update never stores the
            // "Debitor" default. The old keys themselves stay in the profile.
            var key2 = ProfileCustomSettingConstants.MasterData_DataNotToSync;
            var dataNotToSync = new KeyValuePair<string, string>(key2, "Debitor");
            if (defaultProfile.CustomSettings.ContainsKey("Jalretor_DataNotToSync"))
            {
                var value = defaultProfile.GetCustomSettingValue<string>("Jalretor_DataNotToSync", "Debitor");
                dataNotToSync = new KeyValuePair<string, string>(key2, value.ToString());
                defaultProfile.SetCustomSettingValue(dataNotToSync.Key, dataNotToSync.Value);
                profileService.Update(defaultProfile);
            }

            return new StandardVersionUpdateResult { Success = true };
        }


        public override string Module => "CaptureThis.Core";
    }
}
