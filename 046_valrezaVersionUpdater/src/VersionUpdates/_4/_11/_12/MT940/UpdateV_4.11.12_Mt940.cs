/*
 * Runs the MT940 SQL script resource and then creates an "IntendedUse" text field with display
 * name "Verwendungszweck". The services for field creation come from the global IoC kernel rather
 * than the passed factory. No exception is caught here, so a failing script or field creation
 * propagates out of ExecuteUpdate instead of producing a failed result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;
using Ninject;

namespace valreza.VersionUpdater.VersionUpdates._4._11._12.MT940
{
    [Version(4, 11, 12, 0, 0, false)]
    [VersionDescription("Mt940")]
    public class UpdateV_4_11_12_Mt940 : VersionUpdaterBase
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(UpdateV_4_11_12_Mt940));

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            // The script runs before the field is created; if it throws, no field is created.
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_11_12_MT940, false);

            CreateMt940Fields();
            return new StandardVersionUpdateResult() { Success = true };

        }

        private void CreateMt940Fields()
        {
            // The field is created as a side effect of building this list, inside the collection
            // initializer.
            List<Field> fieldsToSet = new List<Field>()
            {
                AddFields("IntendedUse", "Verwendungszweck")
            };
            var isDatabaseEmpty = UpdaterSession.Instance.IsDatabaseEmpty;

            if (isDatabaseEmpty && false) // not needed
            {
                AddFieldsOnDocTypes(fieldsToSet);
            }
        }

        /// <summary>
        /// Looks up the "Text" field type and passes it, with the given internal and display names,
        /// to CreateField with value type Value. The created field is returned without a further
        /// Update call here.
        /// </summary>
        private Field AddFields(String internalName, String displayName)
        {
            IFieldService fieldService = IoC_Kernel.Kernel.Instance.Get<IFieldService>();
            IFieldTypeService fieldTypeService = IoC_Kernel.Kernel.Instance.Get<IFieldTypeService>();

            FieldType fieldtype = fieldTypeService.GetFieldTypeByInternalName("Text");
            var field = StandardBookingSettings.CreateField(fieldService,
                fieldtype, internalName, displayName, Learning.Domain.ValueObjects.Recognition.FieldValueType.Value.Value);

            return field;
        }

        private void AddFieldsOnDocTypes(List<Field> fieldsToSet)
        {
            var service = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();
            var completionFieldBehaviorService = IoC_Kernel.Kernel.Instance.Get<ICompletionFieldBehaviorService>();

            var doctypes = service.GetDoctypes().Where(d => d.InternalName.Equals("Rechnung") ||
                                                            d.InternalName.Equals("Gutschrift")).ToArray();

            foreach (var field in fieldsToSet)
            {
                foreach (var doctype in doctypes)
                {
                    try
                    {
                        service.AddFieldToDoctype(field.Id, doctype.Id);
                        CreateFieldHelper.SetDoctypeDisplaySetting(completionFieldBehaviorService, field.Id, doctype.Id, field.DisplayName,
                            CompletionFieldBehavior.Strict);
                    }
                    catch (Exception e)
                    {

                        Log.Error(e);
                        throw;
                    }
                }
            }
        }

        public override string Module => "CaptureThis.Core";

    }
}
