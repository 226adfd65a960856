/*
 * Runs only the 4.4.19 SQL script and reports success; no services are requested from
 * serviceFactory.
 */
using System;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 4, 19)]
    [VersionDescription("Doppelte Formate migrieren und löschen & ValueMappings")]
    public class UpdateV_4_4_19 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_4_19));

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_4_19);
            // Success is reported as soon as the single script call returns.
            return new StandardVersionUpdateResult {Success = true};
        }

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }
    }
}
