/*
 * Version 4.5.10 update consisting of a single SQL resource script for the CaptureThis.Core
 * module.
 */
using valreza.AF.Common.Logging;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 5, 10, 0, 0, false, false)]
    [VersionDescription("LookupTable + CanUseMultipleOutputGroups")]
    public class UpdateV_4_5_10 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof (UpdateV_4_5_10));

        public override IVersionUpdateResult ExecuteUpdate(AF.Core.Services.IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_5_10);

            // Success is reported once the script call returns; an exception thrown by the call
            // leaves the method before any result is built.
            return new StandardVersionUpdateResult {Success = true};
        }

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }
    }
}
