/*
 * Runs the single SQL script for this version, whose description concerns a second number for
 * senders and recipients (ExternalNumber2), and reports success once the call returns.
 */
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 3, 10, 0, 0)]
    [VersionDescription("Weitere Nummer für Absender/Empfänger (ExternalNumber2)")]
    public class UpdateV_4_3_10 : VersionUpdaterBase
    {
        private static readonly AF.Common.Logging.ILog _log = AF.Common.Logging.LogManager.GetLogger(typeof(UpdateV_4_3_10));

        public override IVersionUpdateResult ExecuteUpdate(valreza.AF.Core.Services.IServiceFactory serviceFactory)
        {
            // An exception from the script leaves the method before any result is built.
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_3_10);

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
