/*
 * Runs the 4.5.14 and 4.5.16 SQL resources and then always throws OperationCanceledException, so
 * this step never returns a result.
 */
using valreza.AF.Common.Logging;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;
using System;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 5, 16)]
    [VersionDescription("Update auf 4.5.16")]
    public class UpdateV_4_5_16 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_5_16));

        public override IVersionUpdateResult ExecuteUpdate(valreza.AF.Core.Services.IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_5_14);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_5_16);
            // Both scripts have already been executed when this exception is raised.
            throw new OperationCanceledException("Please use old 4.5er Updater");
        }

        public override string Module => "CaptureThis.Core";
    }
}
