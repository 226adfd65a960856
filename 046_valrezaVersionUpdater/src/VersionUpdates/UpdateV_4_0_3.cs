/*
 * Applies version 4.0.3 by running the embedded SQL resource named UpdateV_4_0_3 and returning a
 * result. Success is set to true with no check of the script's outcome.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;

namespace valreza.VersionUpdater.VersionUpdates
{
  [Version(4, 0, 3, 0)]
  [VersionDescription("Hotfixes TV im Adminbereich")]
  public class UpdateV_4_0_3 : VersionUpdaterBase
  {
    private readonly static ILog _log = LogManager.GetLogger(typeof(UpdateV_4_0_3));

    public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
    {
      SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_0_3);

      return new StandardVersionUpdateResult
               {
                 Success = true
               };
    }

    #region IVersionUpdater Members

    /// <summary>
    /// Names the module this update is filed under, shared by every update here.
    /// </summary>
    public override string Module
    {
      get { return "CaptureThis.Core"; }
    }

    #endregion
  }
}
