/*
 * Runs the SQL resources for 4.5.4, 4.5.17 and 4.5.20 to 4.5.24 in that order. It then ensures a
 * "StaticText" field of the "Text" type exists for e-mail import. The scripts run first, so the
 * field is created against the updated schema. Success is returned only after all of these steps.
 */
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 5, 4)]
    [VersionDescription("E-Mail-Import, ggf. das Feld Statischer Text hinzufügen")]
    public class UpdateV_4_5_4 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_5_4));

        public override IVersionUpdateResult ExecuteUpdate(valreza.AF.Core.Services.IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_5_4);
            // The 4.5.20 to 4.5.22 resources run again in UpdateV_4_5_19 and UpdateV_4_5_20, so
            // their contents have to tolerate being applied more than once.
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_5_17);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_5_20);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_5_21);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_5_22);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_5_23);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_5_24);
            var fieldService = serviceFactory.Get<IFieldService>();
            var fieldTypeService = serviceFactory.Get<IFieldTypeService>();

            var fieldType = fieldTypeService.GetFieldTypeByInternalName("Text");
            // "Statischer Text" is passed as the second name argument, and the first flag is
            // false, the second true.
            CreateFieldHelper.GetOrCreateFieldByInternalName(fieldType, fieldService, "StaticText", "Statischer Text", false, true, FieldValueType.Value.None);

            return new StandardVersionUpdateResult { Success = true };
        }

        public override string Module => "CaptureThis.Core";
    }
}
