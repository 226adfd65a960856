/*
 * Runs the 4.4.9 script followed by the 4.4.16 script and reports success.
 */
using System;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 4, 16)]
    [VersionDescription("Anpassung IBAN und Training von Volldurchläufen")]
    public class UpdateV_4_4_16 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_4_16));

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            // The 4.4.9 script is also run at the end of UpdateV_4_4_15, so it executes in both
            // updates.
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_4_9);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_4_16);

            return new StandardVersionUpdateResult {Success = true};
        }

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }
    }
}
