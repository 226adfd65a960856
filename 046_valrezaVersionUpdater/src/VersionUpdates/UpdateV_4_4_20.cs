/*
 * Runs the 4.4.20 SQL script, then resets the default display formats, following the same pattern
 * as UpdateV_4_4_17.
 */
using System;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;
using valreza.Learning.Core.Services;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 4, 20)]
    [VersionDescription("Feld im Training verstecken können")]
    public class UpdateV_4_4_20 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_4_20));

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_4_20);
            // UpdateV_4_4_11 also runs the 4.4.20 script but makes no SetDefaultFormats call
            // afterward.
            FormatHelper.SetDefaultFormats();

            return new StandardVersionUpdateResult {Success = true};
        }

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }
    }
}
