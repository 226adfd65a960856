/*
 * Version 4.5.2 update that runs the Resources.UpdateV_4_4_20 SQL script and then sets the default
 * formats through FormatHelper.
 */
using valreza.AF.Common.Logging;
using valreza.Learning.Core.Services;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 5, 2, 0, 0, false, false)]
    [VersionDescription("Feld im Training verstecken können & Währungsformat in der Erfassung ohne €")]
    public class UpdateV_4_5_2 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof (UpdateV_4_5_2));

        public override IVersionUpdateResult ExecuteUpdate(AF.Core.Services.IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_4_20);
            // Default formats are set only after the script call has returned without throwing; an
            // exception from either step prevents the success result.
            FormatHelper.SetDefaultFormats();

            return new StandardVersionUpdateResult {Success = true};
        }

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }
    }
}
