/*
 * Creates the master-data fields for property management, each backed by a lookup value list. It
 * also adds an "ExportWert" export column to the lookup value lists of a fixed set of fields.
 * ExecuteUpdate runs the 4.7.4 SQL scripts, then creates each missing field with the "Text" field
 * type and calls an Init method that builds that field's value list with a fixed column layout.
 * The Init methods and AddExportWertColumn all require a field that is already saved, with an Id
 * above 0. Each of them saves the value list before the field.
 */
using System;
using System.Linq;
using valreza.VersionUpdater.Attributes;
using valreza.VersionUpdater.Interfaces;
using valreza.AF.Common.Logging;
using valreza.AF.Core.Services;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.CI;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Workflow;
using Ninject;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using valreza.VersionUpdater.Properties;
using ValueListTypeValue = valreza.Learning.Domain.ValueObjects.Recognition.ValueListType.Value;
using FieldValueTypeValue = valreza.Learning.Domain.ValueObjects.Recognition.FieldValueType.Value;

namespace valreza.VersionUpdater.VersionUpdates
{
  [Version(4, 7, 4, 0, 0, false, false)]
  [VersionDescription("Stammdaten für Haus- und Immobilien Verwaltung & Übersetzung EN/FR aktualisieren")]
  public class UpdateV_4_7_4 : VersionUpdaterBase
  {
    private static readonly ILog _log = LogManager.GetLogger(typeof(UpdateV_4_7_4));

    public override IVersionUpdateResult ExecuteUpdate(IServiceFactory serviceFactory)
    {
      // These scripts may already have run in the calling update (UpdateV_4_7_2 or UpdateV_4_7_3),
      // because both run this updater on an empty database.
      SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_7_4, false, false);
      SqlScriptRunner.RunScriptFile(Resources.UpdateV_4_7_2_GetDocumentsForSupplierStatistic, false, false);

      var fieldService = serviceFactory.Get<IFieldService>();
      var fieldTypeService = serviceFactory.Get<IFieldTypeService>();
      // The one "Text" field type is used for every field created in this method.
      FieldType fieldType = fieldTypeService.GetFieldTypeByInternalName("Text");

      // Aktualisierung der Standardfelder

      var name = "ActivityNumber";
      // A field is created and initialised only on an empty database or when its internal name is
      // not found. An existing field therefore keeps its current value lists, since the Init
      // methods are not reached for it.
      if (UpdaterSession.Instance.IsDatabaseEmpty || fieldService.GetFieldByInternalName(name) == null)
      {
        Field fieldActivityNumber = CreateFieldHelper.GetOrCreateFieldByInternalName(
                                                      fieldType, fieldService, name, "Aktivitätsnummer",
                                                      false, true, FieldValueTypeValue.SingleValue);
      }
      name = "PostingText2";
      if (UpdaterSession.Instance.IsDatabaseEmpty || fieldService.GetFieldByInternalName(name) == null)
      {
        Field fieldPostingText2 = CreateFieldHelper.GetOrCreateFieldByInternalName(
                                                    fieldType, fieldService, name, "Buchungstext2",
                                                    false, true, FieldValueTypeValue.SingleValue);
      }

      name = "AccountingArea";
      if (UpdaterSession.Instance.IsDatabaseEmpty || fieldService.GetFieldByInternalName(name) == null)
      {
        // AccountingArea and AreaCode pass true as the first flag, where the other value-list
        // fields here pass false.
        Field fieldAccountingArea = CreateFieldHelper.GetOrCreateFieldByInternalName(
                                                      fieldType, fieldService, name, "Buchungskreis",
                                                      true, true, FieldValueTypeValue.ValueList);
        InitAccountingArea(serviceFactory, fieldService, fieldAccountingArea);
      }

      name = "AreaCode";
      if (UpdaterSession.Instance.IsDatabaseEmpty || fieldService.GetFieldByInternalName(name) == null)
      {
        Field fieldAreaCode = CreateFieldHelper.GetOrCreateFieldByInternalName(
                                                fieldType, fieldService, name, "Kreis",
                                                true, true, FieldValueTypeValue.ValueList);
        // AreaCode reuses the AccountingArea layout: Key, Name, SearchText and ExportWert.
        InitAccountingArea(serviceFactory, fieldService, fieldAreaCode);
      }

      name = "RentalUnit";
      if (UpdaterSession.Instance.IsDatabaseEmpty || fieldService.GetFieldByInternalName(name) == null)
      {
        Field fieldRentalUnit = CreateFieldHelper.GetOrCreateFieldByInternalName(
                                                  fieldType, fieldService, name, "Mieteinheit",
                                                  false, true, FieldValueTypeValue.ValueList);
        // RentalUnit gets its own layout, which adds an "Objektnummer" lookup column.
        InitMieteinheit(serviceFactory, fieldService, fieldRentalUnit);
      }

      name = "Tenant";
      if (UpdaterSession.Instance.IsDatabaseEmpty || fieldService.GetFieldByInternalName(name) == null)
      {
        Field fieldTenant = CreateFieldHelper.GetOrCreateFieldByInternalName(
                                              fieldType, fieldService, name, "Mieter",
                                              false, true, FieldValueTypeValue.ValueList);
        InitMieterEigentümer(serviceFactory, fieldService, fieldTenant);
      }

      name = "Owner";
      if (UpdaterSession.Instance.IsDatabaseEmpty || fieldService.GetFieldByInternalName(name) == null)
      {
        Field fieldOwner = CreateFieldHelper.GetOrCreateFieldByInternalName(
                                             fieldType, fieldService, name, "Eigentümer",
                                             false, true, FieldValueTypeValue.ValueList);
        // Owner shares the Tenant layout through InitMieterEigentümer.
        InitMieterEigentümer(serviceFactory, fieldService, fieldOwner);
      }

      // Some of these names are also created above. The rest are only looked up or created by the
      // helper in the loop below.
      var fieldsForExportWert = new[]
                                {
                                  "PostingAccount", "TaxRateKey", "TaxRateKey1", "TaxRateKey2", "TaxRateKey3",
                                  "Owner", "ObjectNumber", "Tenant", "RentalUnit",
                                  "AreaCode", "AccountingArea"
                                  ,"ContactAtReceiver","ContactAtSender"
                                  ,"WorkflowStep1User","WorkflowStep2User","WorkflowStep3User","WorkflowAccessGroup"
                                };

      foreach (var fieldName in fieldsForExportWert)
      {
        // The internal name is passed as the display name too. This matters only when the helper
        // has to create the field.
        var fieldForExportWert = CreateFieldHelper.GetOrCreateFieldByInternalName(
                                                   fieldType, fieldService, fieldName, fieldName,
                                                   false, true, FieldValueTypeValue.ValueList);
        // For fields initialised above, this adds the ExportWert column again with the same
        // arguments the Init methods use.
        AddExportWertColumn(serviceFactory, fieldService, fieldForExportWert);
      }

      return new StandardVersionUpdateResult { Success = true };
    }

    private void AddExportWertColumn(IServiceFactory serviceFactory, IFieldService fieldService,
                                     Field fieldForValueList)
    {
      // Unsaved fields (Id 0 or negative) stop the whole update with OperationCanceledException,
      // because the value list has to be linked to a stored field.
      if (fieldForValueList.Id <= 0) throw new OperationCanceledException("Das Feld muss vorher gespeichert werden!");

      if (fieldForValueList.ValueLists.Any())
      {
        foreach (var vl in fieldForValueList.ValueLists)
        {
          // Only Lookup value lists get the export column. Lists of other types on the same field
          // are skipped.
          if (vl.ListType == ValueListTypeValue.Lookup)
          {
            ValueListHelper.AddOrUpdateValueListColumn(
                                                       vl, "ExportWert", "ExportWert", false, true,
                                                       false, 
                                                       ValueListColumnType.Export,
                                                       0);

            var valueListService = serviceFactory.Get<IValueListService>();
            // The value list and the field are saved inside the loop, once for each lookup list. A
            // field with two lookup lists is updated twice.
            valueListService.InsertOrUpdate(vl);
            fieldService.Update(fieldForValueList);
          }
        }
      }
    }

    /// <summary>
    /// Builds the person-style lookup list shared by Tenant and Owner: a key, name and address
    /// columns, a search-text column and an ExportWert export column.
    /// </summary>
    private void InitMieterEigentümer(IServiceFactory serviceFactory, IFieldService fieldService,
                                      Field fieldForValueList)
    {
      if (fieldForValueList.Id <= 0) throw new OperationCanceledException("Das Feld muss vorher gespeichert werden!");
      var valueListService = serviceFactory.Get<IValueListService>();

      // The field is passed by ref, so the helper may replace the caller's field object. All later
      // calls use whatever it left in fieldForValueList.
      ValueList valueList = ValueListHelper.ClearOldValueListsAndCreateNew(fieldService, ref fieldForValueList, valueListService, ValueListTypeValue.Lookup, true);

      // Only the Key column uses ValueListColumnType.Key, and only ExportWert uses Export. The
      // name and address columns pass true for all three flags, while SearchText passes false for
      // the third.
      ValueListHelper.AddOrUpdateValueListColumn(
                                                 valueList, "Key", "Schlüssel", false, true,
                                                 false, 
                                                 ValueListColumnType.Key, 0);
      ValueListHelper.AddOrUpdateValueListColumn(
                                                 valueList, "Nachname", "Nachname", true, true,
                                                 true, 
                                                 ValueListColumnType.Lookup, 0);
      ValueListHelper.AddOrUpdateValueListColumn(
                                                 valueList, "Vorname", "Vorname", true, true, true,
                                                 ValueListColumnType.Lookup, 0);
      ValueListHelper.AddOrUpdateValueListColumn(
                                                 valueList, "Straße", "Straße", true, true, true,
                                                 ValueListColumnType.Lookup, 0);
      ValueListHelper.AddOrUpdateValueListColumn(
                                                 valueList, "PLZ", "PLZ", true, true, true, 
                                                 ValueListColumnType.Lookup, 0);
      ValueListHelper.AddOrUpdateValueListColumn(
                                                 valueList, "Ort", "Ort", true, true, true,
                                                 ValueListColumnType.Lookup, 0);
      ValueListHelper.AddOrUpdateValueListColumn(
                                                 valueList, "SearchText", "Suchtexte", true, true,
                                                 false, 
                                                 ValueListColumnType.Lookup, 0);
      ValueListHelper.AddOrUpdateValueListColumn(
                                                 valueList, "ExportWert", "ExportWert", false, true,
                                                 false,
                                                 ValueListColumnType.Export, 0);

      // The new list is attached to the field first, then saved, and then the field is saved, so
      // the field update sees the stored list.
      fieldForValueList.ValueLists.Add(valueList);
      valueListService.InsertOrUpdate(valueList);
      fieldService.Update(fieldForValueList);
    }

    /// <summary>
    /// Builds the rental-unit lookup list: key, label ("Beschriftung"), object number, search text
    /// and export value.
    /// </summary>
    private void InitMieteinheit(IServiceFactory serviceFactory, IFieldService fieldService, Field fieldForValueList)
    {
      if (fieldForValueList.Id <= 0) throw new OperationCanceledException("Das Feld muss vorher gespeichert werden!");
      var valueListService = serviceFactory.Get<IValueListService>();

      // Same ref handling as in InitMieterEigentümer. The returned list is the one that receives
      // the columns below.
      ValueList valueList = ValueListHelper.ClearOldValueListsAndCreateNew(fieldService, ref fieldForValueList, valueListService, ValueListTypeValue.Lookup, true);

      ValueListHelper.AddOrUpdateValueListColumn(
                                                 valueList, "Key", "Schlüssel", false, true,
                                                 false, 
                                                 ValueListColumnType.Key, 0);
      ValueListHelper.AddOrUpdateValueListColumn(
                                                 valueList, "Name", "Beschriftung", true, true,
                                                 true, 
                                                 ValueListColumnType.Lookup, 0);
      ValueListHelper.AddOrUpdateValueListColumn(
                                                 valueList, "Objektnummer", "Objektnummer", true,
                                                 true, true, 
                                                 ValueListColumnType.Lookup, 0);
      ValueListHelper.AddOrUpdateValueListColumn(
                                                 valueList, "SearchText", "Suchtexte", true, true,
                                                 false, 
                                                 ValueListColumnType.Lookup, 0);
      ValueListHelper.AddOrUpdateValueListColumn(
                                                 valueList, "ExportWert", "ExportWert", false, true,
                                                 false,
                                                 ValueListColumnType.Export, 0);

      // Same save order as the other Init methods: attach, save the list, then update the field.
      fieldForValueList.ValueLists.Add(valueList);
      valueListService.InsertOrUpdate(valueList);
      fieldService.Update(fieldForValueList);
    }

    /// <summary>
    /// Builds the smallest lookup layout, used for both AccountingArea and AreaCode: key,
    /// "Bezeichnung" name column, search text and export value.
    /// </summary>
    private static void InitAccountingArea(IServiceFactory serviceFactory, IFieldService fieldService,
                                           Field fieldForValueList)
    {
      if (fieldForValueList.Id <= 0) throw new OperationCanceledException("Das Feld muss vorher gespeichert werden!");
      var valueListService = serviceFactory.Get<IValueListService>();

      // The list is created as ValueListTypeValue.Lookup, so a later AddExportWertColumn call on
      // this field also matches it.
      ValueList valueList = ValueListHelper.ClearOldValueListsAndCreateNew(fieldService, ref fieldForValueList, valueListService, ValueListTypeValue.Lookup, true);

      ValueListHelper.AddOrUpdateValueListColumn(
                                                 valueList, "Key", "Schlüssel", false, true,
                                                 false, 
                                                 ValueListColumnType.Key, 0);
      ValueListHelper.AddOrUpdateValueListColumn(
                                                 valueList, "Name", "Bezeichnung", true, true,
                                                 true, 
                                                 ValueListColumnType.Lookup, 0);
      ValueListHelper.AddOrUpdateValueListColumn(
                                                 valueList, "SearchText", "Suchtexte", true, true,
                                                 false, 
                                                 ValueListColumnType.Lookup, 0);
      ValueListHelper.AddOrUpdateValueListColumn(
                                                 valueList, "ExportWert", "ExportWert", false, true,
                                                 false, 
                                                 ValueListColumnType.Export, 0);

      // The value list is persisted before the field update, matching the order in the other Init
      // methods.
      fieldForValueList.ValueLists.Add(valueList);
      valueListService.InsertOrUpdate(valueList);
      fieldService.Update(fieldForValueList);
    }

    public override string Module => "CaptureThis.Core";
  }
}
