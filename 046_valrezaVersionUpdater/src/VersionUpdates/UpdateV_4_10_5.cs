/*
 * Migrates custom fields when the default profile is a post-distributor product. Old typed fields
 * from the Date_, Text_, ValueList_, Currency_ and Decimal_ series that still exist are renamed
 * into the free slots UserDefined1 to UserDefined24. Slots still empty are handed to
 * CreateFieldHelper with the Text field type, and old fields left over are deleted. No SQL script
 * runs in this update; all changes go through IFieldService.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Ninject;

using valreza.AF.Common;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;

using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.Learning.Domain.ValueObjects.Recognition;

using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;

using valreza.VersionUpdater.Properties;



namespace valreza.VersionUpdater.VersionUpdates
{
    /// <summary>
    /// Revision 4.10.5
    /// </summary>
    [Version(4, 10, 5, 0, 0, false, false)]
    [VersionDescription("Neue Zusatzfelder")]
    public class UpdateV_4_10_5 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_10_5));



        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {

            IProfileService profileService = Kernel.Instance.Get<IProfileService>();
            Profile currentProfile = profileService.GetDefaultProfile();


            // A missing default profile or any other product skips the migration and still reports
            // success.
            if (currentProfile != null
                && currentProfile.IsPostDistributorProduct())
            {
                MigratePostDistributor();
            }


            IVersionUpdateResult result = new StandardVersionUpdateResult()
            {
                Success = true
            };

            return result;
        }
        private void MigratePostDistributor()
        {

            IFieldService fieldService = Kernel.Instance.Get<IFieldService>();

            List<Field> allFields = fieldService.GetFields();
            // This snapshot is taken before the loop; fields renamed or created below are not
            // added to it, but each slot name is checked only once.
            List< Field > customFieldsInput = allFields.Where(c => c.InternalName.StartsWith("UserDefined")).ToList();
            List<Field> oldExistingCustomFields = this.GetOldExistingCustomFields();



            var typeHelper = Kernel.Instance.Get<IFieldTypeService>();
            FieldType textFieldType = typeHelper.GetFieldTypeByInternalName("Text");


            // i runs from 1 to 24, matching the 24 old names. Example: with UserDefined1 to 3
            // present and 10 old fields found, slots 4 to 13 take old fields in array order, slots
            // 14 to 24 go to CreateFieldHelper, and nothing is deleted.
            for (int i = 1; i < 25; i++)
            {
                string internalName = "UserDefined" + i;

                Field existingField = customFieldsInput.FirstOrDefault(c => c.InternalName == internalName);
                if (existingField != null) continue;

                // Old fields are consumed in the order GetOldExistingCustomFields returns them, so
                // Date_01, if present, fills the first free slot.
                Field rename = oldExistingCustomFields.FirstOrDefault();
                if (rename == null)
                {
                    // Reached once no old field is left, with the slot name passed as both name
                    // arguments.
                    Field field = CreateFieldHelper.GetOrCreateFieldByInternalName(textFieldType, fieldService, internalName, internalName);
                }
                else
                {
                    rename.InternalName = internalName;
                    rename.Name = "Zusatzfeld " + i;
                    fieldService.Update(rename);
                    // Removing the renamed field keeps it from serving another slot and from the
                    // delete pass below.
                    oldExistingCustomFields.Remove(rename);
                }

            }

            // What remains was not needed because enough UserDefined slots already existed; for
            // example, if all 24 exist, every old field found is deleted.
            foreach (Field oldExistingCustomField in oldExistingCustomFields)
            {
                fieldService.DeleteField(oldExistingCustomField);
            }

        }

        private List<Field> GetOldExistingCustomFields()
        {
            // 24 names in total: 5 Date, 3 Text, 10 ValueList, 3 Currency and 3 Decimal.
            string[] allOldCustomFieldNames = new string[]
            {
                    "Date_01", "Date_02", "Date_03", "Date_04", "Date_05",
                    "Text_01", "Text_02", "Text_03", 
                    "ValueList_01",  "ValueList_02", "ValueList_03", "ValueList_04",  "ValueList_05", "ValueList_06", "ValueList_07",  "ValueList_08", "ValueList_09", "ValueList_10",
                    "Currency_01", "Currency_02", "Currency_03",
                    "Decimal_01", "Decimal_02", "Decimal_03"
            };
            List<Field> oldExistingCustomFields = new List<Field>();

            IFieldService fieldService = Kernel.Instance.Get<IFieldService>();
            foreach (string oldCustomFieldName in allOldCustomFieldNames)
            {
                var field = fieldService.GetField(oldCustomFieldName);
                // Names for which GetField returns null are skipped, so the list holds only
                // existing fields, in array order.
                if (field != null)
                {
                    oldExistingCustomFields.Add(field);
                }

            }

            return oldExistingCustomFields;
        }

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }

    }
}
