/*
 * Version 4.5.1 update that runs the embedded SQL script Resources.UpdateV_4_4_19 through
 * SqlScriptRunner and reports success; any exception from the script runner propagates out instead
 * of producing a result.
 */
using valreza.AF.Common.Logging;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 5, 1, 0, 0, false, false)]
    [VersionDescription("Doppelte Formate migrieren und löschen")]
    public class UpdateV_4_5_1 : VersionUpdaterBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof (UpdateV_4_5_1));

        public override IVersionUpdateResult ExecuteUpdate(AF.Core.Services.IServiceFactory serviceFactory)
        {
            // Migrationsskript für wiederholte Felder (Datum, Text, Zahl) die zuvor in den Überschriftenfeldern mehrfach referenziert wurden
            // #5306
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_4_19);

            // Success is set unconditionally; this point is reached only if the script call
            // returned without throwing.
            return new StandardVersionUpdateResult
            {
                Success = true
            };
        }

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }
    }
}
