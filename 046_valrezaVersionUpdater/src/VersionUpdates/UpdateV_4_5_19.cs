/*
 * Runs the 4.5.19 to 4.5.22 SQL resources in sequence, then makes sure a "DMS" field exists, based
 * on the field type with internal name "Text". Services come from the factory passed in rather
 * than from the kernel.
 */
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 5, 19)]
    [VersionDescription("Update auf 4.5.19 - BelegMonitor um CustomInfoFields erweitern und TrainingsOrdner")]
    public class UpdateV_4_5_19 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_5_19));

        public override IVersionUpdateResult ExecuteUpdate(valreza.AF.Core.Services.IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_5_19);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_5_20);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_5_21);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_5_22);
            var fieldService = serviceFactory.Get<IFieldService>();
            var fieldTypeService = serviceFactory.Get<IFieldTypeService>();

            // The "Text" type must already exist, because it is passed straight on to the field
            // helper.
            var fieldType = fieldTypeService.GetFieldTypeByInternalName("Text");
            // Both name arguments are "DMS", with both flags false and FieldValueType None. The
            // helper reuses the field if the internal name is already present.
            CreateFieldHelper.GetOrCreateFieldByInternalName(fieldType, fieldService, "DMS", "DMS", false, false, FieldValueType.Value.None);
            return new StandardVersionUpdateResult { Success = true };
        }

        public override string Module => "CaptureThis.Core";
    }
}
