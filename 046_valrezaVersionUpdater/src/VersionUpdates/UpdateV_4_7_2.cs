/*
 * Applies the 4.7.2 update in two parts: several SQL scripts, then a code step that makes sure a
 * lookup table with internal name "Sender" exists and carries a fixed set of fields. ExecuteUpdate
 * first runs the scripts, then calls CreateOrUpdateSenderLookupTable. That method finds or inserts
 * the table and hands it to CheckSenderLookupTable, which adds any missing fields and saves only
 * when something changed. On an empty database it also runs UpdateV_4_7_4 inline, passing on this
 * updater's script runner and connection.
 */
using System;
using System.Linq;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Lookup;
using valreza.Learning.Domain.Entities.Lookup;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Workflow;
using Ninject;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.VersionUpdater.Properties;

namespace valreza.VersionUpdater.VersionUpdates
{
  [Version(4, 7, 2, 0, 0, false, false)]
  [VersionDescription("Update auf 4.7.2 Trainingscontainer")]
  public class UpdateV_4_7_2 : VersionUpdaterBase
  {
    private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_7_2));

    public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
    {
      // The 4.6.6 to 4.6.8 scripts run before the 4.7.2 script, and the five scripts run in this
      // order. The stored procedure script runs last.
      SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_6_6, false, false);
      SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_6_7, false, false);
      SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_6_8, false, false);
      SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_7_2, false, false);
      SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_7_2_GetDocumentsForSupplierStatistic, false, false);

      IFieldService fieldService = serviceFactory.Get<IFieldService>();
      CreateOrUpdateSenderLookupTable(serviceFactory, fieldService);

      // On a fresh database the 4.7.4 master data is created right away. The nested updater gets
      // this instance's SqlScriptRunner and DbConnection, because an object-initialized updater
      // has neither set on its own.
      if (UpdaterSession.Instance.IsDatabaseEmpty)
      {
        var v_4_7_4 = new UpdateV_4_7_4
        {
          SqlScriptRunner = SqlScriptRunner,
          DbConnection = DbConnection
        };
        v_4_7_4.ExecuteUpdate(serviceFactory);
      }

      return new StandardVersionUpdateResult { Success = true };
    }

    private static void CreateOrUpdateSenderLookupTable(IServiceFactory serviceFactory, IFieldService fieldService)
    {
      ILookupTableService lookupTableService = serviceFactory.Get<ILookupTableService>();
      // The table list is read once, before a possible insert. The loop at the end therefore walks
      // only tables that already existed.
      var lookupTables = lookupTableService.GetLookupTables();

      var senderLookupTable = lookupTables
        .FirstOrDefault(lookupTable => lookupTable.InternalName == "Sender");

      // A missing "Sender" table is created with Prio 1 and the display translation "Absender",
      // and inserted before its fields are checked. That way CheckSenderLookupTable works on a
      // stored row.
      if (senderLookupTable == null)
      {
        senderLookupTable = new LookupTable();
        senderLookupTable.InternalName = "Sender";
        senderLookupTable.Name = "Absender";
        senderLookupTable.Prio = 1;
        senderLookupTable.DisplayNameTranslationContainer.Init("Absender");
        lookupTableService.InsertLookupTable(senderLookupTable);
      }

      CheckSenderLookupTable(senderLookupTable, fieldService, lookupTableService);

      // Every pre-existing table is saved again. If "Sender" already existed and
      // CheckSenderLookupTable changed it, this is its second update.
      foreach (LookupTable lookupTable in lookupTables)
      {
        lookupTableService.UpdateLookupTable(lookupTable);
      }
    }

    private static void CheckSenderLookupTable(LookupTable lookupTable, IFieldService fieldService, ILookupTableService lookupTableService)
    {
      // Tracks whether any field was appended, so the table is written only when it changed.
      var needUpdate = false;

      // The fields looked up by internal name here are read through .Id without a null check, so
      // each of them must already exist.
      Field externalClientField = fieldService.GetFieldByInternalName("ExternalClientNumber");
      var doctypeFields = fieldService.GetDoctypeFields();
      Field senderNoField = fieldService.GetFieldByInternalName("SupplierRefId");
      Field senderGroupField = fieldService.GetFieldByInternalName("SenderGroup");
      Field fullTextPage1Field = fieldService.GetFieldByInternalName("FullTextPage1");
      Field fullTextField = fieldService.GetFieldByInternalName("FullText");

      // All() is true for an empty collection, so a table with no fields receives every field
      // below. Matching is by field Id only.
      if (lookupTable.Fields.All(x => x.Id != externalClientField.Id))
      {
        lookupTable.Fields.Add(FieldForLookup.Convert(externalClientField));
        needUpdate = true;
      }

      if (lookupTable.Fields.All(x => x.Id != senderGroupField.Id))
      {
        lookupTable.Fields.Add(FieldForLookup.Convert(senderGroupField));
        needUpdate = true;
      }

      if (lookupTable.Fields.All(x => x.Id != fullTextPage1Field.Id))
      {
        lookupTable.Fields.Add(FieldForLookup.Convert(fullTextPage1Field));
        needUpdate = true;
      }

      if (lookupTable.Fields.All(x => x.Id != fullTextField.Id))
      {
        lookupTable.Fields.Add(FieldForLookup.Convert(fullTextField));
        needUpdate = true;
      }

      // The check runs against the list as it grows. Two doctype fields with the same Id therefore
      // add only one entry.
      foreach (Field doctypeField in doctypeFields)
      {
        if (lookupTable.Fields.All(x => x.Id != doctypeField.Id))
        {
          lookupTable.Fields.Add(FieldForLookup.Convert(doctypeField));
          needUpdate = true;
        }
      }

      // The SupplierRefId field goes into VirtualFields, not Fields, and is checked only against
      // that collection.
      if (lookupTable.VirtualFields.All(x => x.Id != senderNoField.Id))
      {
        lookupTable.VirtualFields.Add(FieldForLookup.Convert(senderNoField));
        needUpdate = true;
      }

      if (needUpdate)
      {
        lookupTableService.UpdateLookupTable(lookupTable);
      }
    }

    public override string Module => "CaptureThis.Core";
  }
}
