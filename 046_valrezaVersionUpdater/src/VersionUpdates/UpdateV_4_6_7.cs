/*
 * Brings the installation to 4.6.7 using only its embedded SQL script. Its version description
 * says the script adds a Rechnungsnummer field type, widens RuleCondition.CheckValues to 2048
 * characters and creates a LoginLog table.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 6, 7, 0, 0)]
    [VersionDescription("Update auf 4.6.7 - Rechnungsnummer als Feldtypen hinzufügen, RuleCondition.CheckValues Zeichenanzahl auf 2048 erhöhen, LoginLog Tabelle anlegen")]
    public class UpdateV_4_6_7 : VersionUpdaterBase
    {
        #region Properties

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }

        #endregion //Properties

        #region Public Methods

        /// <summary>
        /// Success is reported whenever the script runner returns; an exception from it propagates.
        /// </summary>
        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_6_7);
            return new StandardVersionUpdateResult() { Success = true };
        }

        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_6_7));

        #endregion //Public Methods
    }
}
