/*
 * Runs the embedded 4.7.7 SQL script as this version's whole update and has no C# data logic of
 * its own.
 */
using valreza.AF.Core.Services;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;


namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 7, 7, 0, 0)]
    [VersionDescription("Internationalisierung, Fehlerbehebungen, Zahlungsavisen")]
    public class UpdateV_4_7_7 : VersionUpdaterBase
    {
        #region Private Felder

        private static readonly AF.Common.Logging.ILog _log = AF.Common.Logging.LogManager.GetLogger(typeof(UpdateV_4_7_7));

        #endregion

        #region Öffentliche Eigenschaften

        /// <summary>
        /// Reports the same module string as the other updates beside it.
        /// </summary>
        public override string Module => "CaptureThis.Core";

        #endregion


        #region Öffentliche Methoden und Operatoren

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {

            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_7_7);


            // Success is set unconditionally; the only way this step fails is an exception
            // escaping RunScriptFile.
            return new StandardVersionUpdateResult {Success = true};
        }

        #endregion
    }
}
