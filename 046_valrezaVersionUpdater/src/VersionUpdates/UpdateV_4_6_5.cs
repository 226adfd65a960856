/*
 * Brings the installation to 4.6.5 by running the embedded SQL script, then checks that the
 * normalization service returns a container for Id -1. A missing container produces a failed
 * result rather than an exception.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Recognition.Normalization;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;

namespace valreza.VersionUpdater.VersionUpdates
{
    [Version(4, 6, 5, 0, 0)]
    [VersionDescription("Update auf 4.6.5")]
    public class UpdateV_4_6_5 : VersionUpdaterBase
    {
        #region Properties

        public override string Module
        {
            get { return "CaptureThis.Core"; }
        }

        #endregion //Properties

        #region Public Methods

        public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
        {
            SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_6_5);
            var normalisationService = serviceFactory.Get<INormalizationService>();
            // If this lookup returns null, the result carries Success false. A found container is
            // used for nothing beyond this check.
            NormalizationContainer normalizationContainer = normalisationService.GetById(-1);
            if (normalizationContainer == null)
            {
                return new StandardVersionUpdateResult() { Success = false };
            }
            return new StandardVersionUpdateResult() { Success = true };
        }

        private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_6_5));

        #endregion //Public Methods
    }
}
