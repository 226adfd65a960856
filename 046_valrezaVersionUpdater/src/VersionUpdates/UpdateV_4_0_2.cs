/*
 * Runs the embedded standard-doctype SQL script and then deletes every row of RecognizedLineItems,
 * in that order, before reporting success. The delete has no WHERE clause, so it removes all
 * stored line-item recognitions, not only those tied to the script's doctypes.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.AF.Data;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;

namespace valreza.VersionUpdater.VersionUpdates
{
  [Version(4, 0, 2, 0)]
  [VersionDescription("Standard Dokumenttypen zuordnen")]
  public class UpdateV_4_0_2 : VersionUpdaterBase
  {
    private readonly static ILog _log = LogManager.GetLogger(typeof (UpdateV_4_0_2));

    #region IVersionUpdate Members

    public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
    {
      // Runs first, so the wipe below follows whatever this script sets up.
      SqlScriptRunner.RunScriptFile(Properties.Resources.Script_StandardDoctype);

      // Alle vorhandenen Autobestimmungen löschen, damit die neuen Felder Autobestimmt werden können.
      SqlScriptRunner.RunScriptFile("DELETE FROM [dbo].[RecognizedLineItems]");

      return new StandardVersionUpdateResult
               {
                 Success = true
               };
    }

    #endregion

    #region IVersionUpdater Members

    public override string Module
    {
      get { return "CaptureThis.Core"; }
    }
    #endregion
  }
}
