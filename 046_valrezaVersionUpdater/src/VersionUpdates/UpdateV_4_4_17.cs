/*
 * Runs the 4.4.17 SQL script, then resets the default display formats through FormatHelper and
 * reports success.
 */
using System;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Core.Services;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 4, 17)]
    [VersionDescription("Bei Beträgen das Displayformat ohne Währung anzeigen, MaxFeldlänge für Texte setzen können, Duplikatsprüfung um Barcode erweitern")]
    public class UpdateV_4_4_17 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_4_17));

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_4_17);
            // SetDefaultFormats is called only after the script has completed; UpdateV_4_4_20
            // makes the same call after its own script, and UpdateV_4_4_11 reruns the 4.4.17
            // script without it.
            FormatHelper.SetDefaultFormats();

            return new StandardVersionUpdateResult {Success = true};
        }

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }
    }
}
