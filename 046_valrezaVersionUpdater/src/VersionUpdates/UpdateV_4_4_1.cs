/*
 * Applies the 4.4.1 database update for the CaptureThis.Core module by running four embedded SQL
 * scripts one after another and then reporting success; no services from serviceFactory are used.
 */
using System;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 4, 1)]
    [VersionDescription("Positionsdatenerweiterung")]
    public class UpdateV_4_4_1 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_4_1));

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            // The order is fixed: the script under the 4.3.9 resource name runs first, then the
            // profile extension, the user extension and the attached index format script.
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_3_9);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_4_1_0_ProfileExtension);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_4_1_1_UserExtension);
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_4_1_1_IndexFormatAttached);

            // Success is set unconditionally once all four script calls have returned.
            return new StandardVersionUpdateResult {Success = true};
        }

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }
    }
}
