/*
 * Applies version 4.0.6 by running the embedded SQL resource named UpdateV_4_0_6. Module is
 * declared before ExecuteUpdate here, but the two are independent. Success is set to true with no
 * check of the script.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;

namespace valreza.VersionUpdater.VersionUpdates
{
  [Version(4, 0, 6, 0)]
  [VersionDescription("Umstrukturierung der Wertelisten")]
  public class UpdateV_4_0_6 : VersionUpdaterBase
  {
    private readonly static ILog _log = LogManager.GetLogger(typeof (UpdateV_4_0_6));

    #region IVersionUpdater Members

    public override string Module
    {
      get { return "CaptureThis.Core"; }
    }

    #endregion

    #region IVersionUpdate Members

    public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
    {
      // This is the whole update; no service from the factory is used.
      SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_0_6);

      return new StandardVersionUpdateResult
               {
                 Success = true
               };
    }

    #endregion
  }
}
