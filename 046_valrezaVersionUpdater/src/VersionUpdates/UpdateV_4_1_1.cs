/*
 * Applies version 4.1.1 by running the embedded SQL resource named UpdateV_4_1_1 and then
 * returning a result. Success is set to true with no check of the script's outcome.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;

namespace valreza.VersionUpdater.VersionUpdates
{
  [VersionDescription("DocumentMonitor Extensions")]
  [Version(4, 1, 1, 0)]
  public class UpdateV_4_1_1 : VersionUpdaterBase
  {
    private readonly static ILog _log = LogManager.GetLogger(typeof (UpdateV_4_1_1));

    public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
    {
      SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_1_1);

      return new StandardVersionUpdateResult
               {
                 Success = true
               };
    }

    #region IVersionUpdater Members

    /// <summary>
    /// Names the module this update belongs to.
    /// </summary>
    public override string Module
    {
      get { return "CaptureThis.Core"; }
    }

    #endregion
  }
}
