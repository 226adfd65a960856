/*
 * Runs an embedded SQL script and then creates two fields: ImportBatchNumber from the Text field
 * type and PageNumber from the Number field type. The field and field-type services come from the
 * Ninject kernel in field initializers. They are therefore resolved when the update object is
 * constructed, before ExecuteUpdate runs, and the service factory passed to ExecuteUpdate is not
 * used.
 */
using System;
using valreza.AF.Core.Services;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Translation;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.AF.Common.Logging;
using Ninject;

namespace valreza.VersionUpdater.VersionUpdates._4._11._08
{
    [Version(4, 11, 8)]
    [VersionDescription("Zusammenfassen von PDF bei Export / Stapel Export")]
    public class UpdateV_4_11_08 : VersionUpdaterBase
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(UpdateV_4_11_08));

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            // The script runs before the fields are created; an exception from it is not caught,
            // so the fields are then not created.
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_11_08, false);

            AddNewFields();

            return new StandardVersionUpdateResult { Success = true };
        }

        private void AddNewFields()
        {
            var fieldTypeText = _fieldTypeService.GetFieldTypeByInternalName("Text");
            var fieldTypeNumber = _fieldTypeService.GetFieldTypeByInternalName("Number");

            // Both calls use the same FieldValueType value, and whatever each field-type lookup
            // returned, including null, is passed on to CreateField as it is.
            StandardBookingSettings.CreateField(_fieldService, fieldTypeText, "ImportBatchNumber", "Stapelnummer", Learning.Domain.ValueObjects.Recognition.FieldValueType.Value.Value);
            StandardBookingSettings.CreateField(_fieldService, fieldTypeNumber, "PageNumber", "Seitennummer", Learning.Domain.ValueObjects.Recognition.FieldValueType.Value.Value);
        }

        IFieldService _fieldService = AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldService>();
        IFieldTypeService _fieldTypeService = AF.Common.IoC_Kernel.Kernel.Instance.Get<IFieldTypeService>();

    }
}
