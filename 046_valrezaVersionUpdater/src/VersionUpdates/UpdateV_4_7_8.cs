/*
 * Applies the 4.7.8 release by running its embedded SQL script and nothing else.
 */
using valreza.AF.Core.Services;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 7, 8, 0, 0)]
    [VersionDescription("Lieferscheine")]
    public class UpdateV_4_7_8 : VersionUpdaterBase
    {
        #region Private Felder

        private static readonly AF.Common.Logging.ILog _log = AF.Common.Logging.LogManager.GetLogger(typeof(UpdateV_4_7_8));

        #endregion

        #region Öffentliche Eigenschaften

        /// <summary>
        /// Same module string as the other updates beside it.
        /// </summary>
        public override string Module => "CaptureThis.Core";

        #endregion


        #region Öffentliche Methoden und Operatoren

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {

            SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_7_8);

            // The result is hard-coded to success; a script error leaves this method as an
            // exception instead of a failed result.
            return new StandardVersionUpdateResult {Success = true};
        }

        #endregion
    }
}
