/*
 * Runs the embedded 4.7.10 SQL script as this version's only step.
 */
using valreza.AF.Core.Services;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 7, 10, 0, 0)]
    [VersionDescription("Anpassung der Statistik + Standardwerte")]
    public class UpdateV_4_7_10 : VersionUpdaterBase
    {
        #region Private Felder

        private static readonly AF.Common.Logging.ILog _log = AF.Common.Logging.LogManager.GetLogger(typeof(UpdateV_4_7_10));

        #endregion

        #region Öffentliche Eigenschaften

        /// <summary>
        /// Same module string as the other updates beside it.
        /// </summary>
        public override string Module => "CaptureThis.Core";

        #endregion


        #region Öffentliche Methoden und Operatoren

        /// <summary>
        /// No C# data changes happen here; the returned result always says success, so a failing
        /// script shows up only as the exception thrown out of RunScriptFile.
        /// </summary>
        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_7_10);

            return new StandardVersionUpdateResult {Success = true};
        }

        #endregion
    }
}
