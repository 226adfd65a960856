/*
 * Version 4.10.7 update for the CaptureThis.Core module. It runs one embedded SQL script and
 * reports success. Any exception from the script is not caught here and goes to the caller.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 10, 7)]
    [VersionDescription("Logging erweitert um Revisionen")]
    public class UpdateV_4_10_7 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_10_7));

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_10_7);
            // Success is returned without any check once the script call has returned.
            return new StandardVersionUpdateResult { Success = true };
        }

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }
    }
}
