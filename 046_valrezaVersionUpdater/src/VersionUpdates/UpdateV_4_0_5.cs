/*
 * Applies version 4.0.5 by running the embedded SQL resource named UpdateV_4_0_5 and then
 * returning a result. Success is set to true with no check of what the script did.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;

namespace valreza.VersionUpdater.VersionUpdates
{
  [VersionDescription("Cleanup")]
  [Version(4, 0, 5, 0)]
  public class UpdateV_4_0_5: VersionUpdaterBase
  {
    readonly static ILog _log = LogManager.GetLogger(typeof (UpdateV_4_0_5));
    public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
    {
      SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_0_5);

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
      get {return "CaptureThis.Core";}
    }

    #endregion
  }
}
