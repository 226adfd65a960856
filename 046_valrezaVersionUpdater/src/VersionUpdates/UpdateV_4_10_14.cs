/*
 * Runs four SQL script resources for 4.10.14, one after another, and stops at the first exception.
 * IX_AddressMappings_ExternalNumber_ClientId and Update_V_DocumentMonitor were also run by
 * UpdateV_4_10_13, so they are run again here.
 */
using valreza.AF.Core.Services;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 10, 14, 0, 0, false, false)]
    [VersionDescription("AddressMappings und Dokument-Monitor View aktualisieren")]
    public class UpdateV_4_10_14 : VersionUpdaterBase
    {
        private static readonly AF.Common.Logging.ILog _log = AF.Common.Logging.LogManager.GetLogger(typeof(UpdateV_4_10_14));


        public override string Module => "CaptureThis.Core";


        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Resources.IX_AddressMappings_ExternalNumber_ClientId);

            SqlScriptRunner.RunScriptFile(Resources.Update_V_DocumentMonitor);
            SqlScriptRunner.RunScriptFile(Resources.V_Addresses_Views);

            SqlScriptRunner.RunScriptFile(Resources.IX_DoctypeTables_DoctypeId_TableId);

            // Success is reported without checking the scripts; failures surface only as
            // exceptions.
            return new StandardVersionUpdateResult { Success = true };
        }
    }
}
