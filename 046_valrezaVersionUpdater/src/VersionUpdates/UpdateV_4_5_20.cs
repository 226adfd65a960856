/*
 * Runs the 4.5.20 SQL resource and then marks four fields as virtual.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 5, 20)]
    [VersionDescription("Update auf 4.5.20 - Normalisierung für Felder")]
    public class UpdateV_4_5_20 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_5_20));

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_5_20);
            // The helper is given the same SqlScriptRunner, so this change goes through the same
            // database path as the script. It applies to the order and delivery note check fields.
            CreateFieldHelper.SetVirtual(SqlScriptRunner, true, "OrderCheckText", "OrderNoOK", "DeliveryCheckText", "DeliveryNoteNumberOK");
            return new StandardVersionUpdateResult { Success = true };
        }

        public override string Module => "CaptureThis.Core";
    }
}
