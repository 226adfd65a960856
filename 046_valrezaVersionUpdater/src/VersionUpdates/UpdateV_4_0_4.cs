/*
 * Applies version 4.0.4 by running the embedded SQL resource named UpdateV_4_0_4, the same
 * resource the 4.0.1 update also runs. Success is then set to true with no check of the script's
 * outcome.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;

namespace valreza.VersionUpdater.VersionUpdates
{
  [Version(4, 0, 4, 0)]
  [VersionDescription("Feldtypen um Spalte IsReadOnly erweitert")]
  public class UpdateV_4_0_4 : VersionUpdaterBase
  {
    private readonly static ILog _log = LogManager.GetLogger(typeof(UpdateV_4_0_4));

    #region IVersionUpdate Members

    public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
    {
      SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_0_4);

      return new StandardVersionUpdateResult
               {
                 Success = true
               };
    }

    #endregion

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
