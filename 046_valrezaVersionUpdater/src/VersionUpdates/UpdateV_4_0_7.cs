/*
 * Applies version 4.0.7 by running the embedded SQL resource named UpdateV_4_0_7 and returning a
 * result. Success is set to true without any check of the script's outcome.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.AF.Data;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;

namespace valreza.VersionUpdater.VersionUpdates
{
  [Version(4, 0, 7, 0)]
  [VersionDescription("Update StandardDoctypes")]
  public class UpdateV_4_0_7 : VersionUpdaterBase
  {
    private readonly static ILog _log = LogManager.GetLogger(typeof (UpdateV_4_0_7));

    public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
    {
      SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_0_7);
     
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
