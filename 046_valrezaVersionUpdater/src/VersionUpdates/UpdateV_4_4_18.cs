/*
 * Runs the 4.4.18 SQL script, then creates the default admin group through
 * CreateDefaultAdminGroupHelper and reports success.
 */
using System;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Helper;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 4, 18)]
    [VersionDescription("AddressTabellenBackup IBAN auf 50 Zeichen verlängern")]
    public class UpdateV_4_4_18 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_4_18));

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_4_18);
            // The helper runs after the script and takes no arguments, so the passed
            // serviceFactory is not used in this update.
            CreateDefaultAdminGroupHelper.CreateDefaultAdminGroup();

            return new StandardVersionUpdateResult {Success = true};
        }

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }
    }
}
