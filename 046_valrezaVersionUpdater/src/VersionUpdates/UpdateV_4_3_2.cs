/*
 * Runs one SQL script whose description concerns the client view and the reference from addresses
 * to suppliers, and reports success when the call returns; the service factory goes unused.
 */
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 3, 2, 0, 0)]
    [VersionDescription("Anpassung Mandantenview und Referenz der Adressen zu Suppliern")]
    public class UpdateV_4_3_2 : VersionUpdaterBase
    {
        private static readonly AF.Common.Logging.ILog _log = AF.Common.Logging.LogManager.GetLogger(typeof(UpdateV_4_3_2));

        public override IVersionUpdateResult ExecuteUpdate(valreza.AF.Core.Services.IServiceFactory serviceFactory)
        {
            // An exception from the script ends the method without a result.
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_3_2);

            return new StandardVersionUpdateResult
            {
                Success = true
            };
        }

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }
    }
}
