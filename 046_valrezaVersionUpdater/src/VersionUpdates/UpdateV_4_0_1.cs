/*
 * Brings the data to 4.0.1 in three fixed steps: it deletes FormatsAttached rows whose FormatId is
 * null, runs an embedded SQL script, and then walks the active fields of every doctype. For each
 * field, it adds a display setting for that doctype to the field's existing setting container when
 * the container lacks one. ExecuteUpdate runs these steps in this order, so the field pass reads
 * data only after both SQL steps have run. The result is always reported as successful once the
 * steps return.
 */
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.AF.Data;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Completion;
using valreza.Learning.Domain.Entities.FieldBehaviour;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.Learning.Domain.ValueObjects.FieldBehaviour;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using Ninject;

namespace valreza.VersionUpdater.VersionUpdates
{
  [VersionDescription("DoctypeDisplaySettingContainer initialisieren")]
  [Version(4, 0, 1, 0)]
  public class UpdateV_4_0_1: VersionUpdaterBase
  {
    readonly static ILog Log = LogManager.GetLogger(typeof(UpdateV_4_0_1));

    #region IVersionUpdate Members

    public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
    {
      //Datenkorrektur
      SqlScriptRunner.RunScriptFile("DELETE  FROM [FormatsAttached] WHERE FormatId is null");

      // Runs the resource named UpdateV_4_0_4, which is the same script the 4.0.4 update runs. It
      // runs after the delete and before the field pass.
      SqlScriptRunner.RunScriptFile(Properties.Resources.UpdateV_4_0_4);

      UpdateFieldBehaviour(serviceFactory);

      return new StandardVersionUpdateResult
               {
                 Success = true
               };
    }

    /// <summary>
    /// Add DoctypeDisplaySettingContainer to alle fields with no attached DoctypeDisplaySetting.
    /// </summary>
    private void UpdateFieldBehaviour(IServiceFactory serviceFactory)
    {
      // Sets this static flag before any service is fetched or any cache is filled, so it is
      // already in effect while the doctype cache and setting containers load below. Nothing here
      // resets it.
      ValueListDescription.DoNotCacheWhileInUpdate = true;

      var completionService = serviceFactory.Get<ICompletionFieldBehaviorService>();
      var doctypeService = serviceFactory.Get<IDoctypeService>();

      // Loads the doctype cache before GetDoctypes reads from it.
      doctypeService.InitCache(true);

      var doctypes = doctypeService.GetDoctypes();

      foreach (var doctype in doctypes)
      {
        foreach (Field field in doctype.ActiveFields)
        {
          var doctypeSettings = completionService.GetSettingContainer(field.Id);

          // A field whose container is null is skipped, and a container that already has an entry
          // for this doctype is left alone, so a rerun adds no duplicates. Example: for a
          // container with entries for doctypes 3 and 7, visiting doctype 5 inserts one entry for
          // 5.
          var insertNewSetting = (doctypeSettings != null)
                                 && !doctypeSettings.DoctypeSettings.Any(v =>v.DoctypeId== doctype.Id);

          if (insertNewSetting)
          {
            completionService.InsertDisplaySetting(doctypeSettings, doctype.Id);
          }
        }
      }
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
