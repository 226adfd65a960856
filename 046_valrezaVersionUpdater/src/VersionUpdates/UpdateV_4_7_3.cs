/*
 * Applies 4.7.3: it runs three SQL scripts, seeds the 4.7.4 master data on an empty database, and
 * then gives every doctype field a Priority. Priorities are counted per doctype in ascending Id
 * order. The scripts run before the migration, which relies on the Priority property being
 * persistable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Doctypes;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Workflow;
using Ninject;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
  [Version(4, 7, 3, 0, 0, false, false)]
  [VersionDescription("DoctypeFields um Priority erweitern (Kann eine Weile dauern...)")]
  public class UpdateV_4_7_3 : VersionUpdaterBase
  {
    private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_7_3));

    public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
    {
      // The 4.7.4 script is also run here, and UpdateV_4_7_4.ExecuteUpdate runs it again on an
      // empty database.
      SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_7_3, false, false);
      SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_7_2_GetDocumentsForSupplierStatistic, false, false);
      SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_7_4, false, false);

      if (UpdaterSession.Instance.IsDatabaseEmpty)
      {
        var v_4_7_4 = new UpdateV_4_7_4
        {
          SqlScriptRunner = SqlScriptRunner,
          DbConnection = DbConnection
        };
        v_4_7_4.ExecuteUpdate(serviceFactory);
        UpdaterSession.Instance.IsDatabaseEmpty = true;
      }

      // Runs on empty and non-empty databases alike. For a database without doctypes it does
      // nothing.
      MigrateDoctypeFields();

      return new StandardVersionUpdateResult {Success = true};
    }

    private void MigrateDoctypeFields()
    {
      // The doctype service comes from the global Ninject kernel, not from the serviceFactory
      // passed to ExecuteUpdate.
      var doctypeService = IoC_Kernel.Kernel.Instance.Get<IDoctypeService>();

      List<Doctype> doctypes = doctypeService.GetDoctypes();
      foreach (Doctype doctype in doctypes)
      {
        // Sorting by Id makes the numbering repeatable. Example: fields with Ids 12, 3 and 7 get
        // priorities 3→0, 7→1, 12→2.
        IOrderedEnumerable<DoctypeField> doctypeFields = doctypeService.GetDoctypeFields(doctype.Id).OrderBy(x => x.Id);
        // The counter restarts at 0 for each doctype, so priorities are unique only within one
        // doctype.
        var prio = 0;
        foreach (DoctypeField doctypeField in doctypeFields)
        {
          doctypeField.Priority = prio++;
          // Each field is saved with its own call, so the cost grows with the total number of
          // doctype fields.
          doctypeService.UpdateDoctypeField(doctypeField);
        }
      }
    }

    public override string Module => "CaptureThis.Core";
  }
}
