/*
 * Synchronises one imported DataTable into the value list of the field that its table name maps
 * to, and queues inserts, updates and deletions on that list before saving it through the value
 * list service. SyncDataTable resolves the field and its first value list, then hands off to
 * SyncValueList. SyncValueList reads the column indices, loads the stored rows into a cache keyed
 * by a composite identifier, merges each import row, marks stored rows that the import no longer
 * contains as deleted, and adds a default tax key row where it applies. Every change is gathered
 * in the value list's RowsForDb, and the list is saved only when that collection is non-empty.
 * Progress goes to the import's datasource rows at 25, from 30 to 80 while rows are merged, then
 * 80 and 90.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.CaptureThis.Common.Extensions;
using valreza.CaptureThis.Common.Profiles;
using valreza.CaptureThis.Common.Recognition.ValueLists;
using valreza.CaptureThis.Common.Tools;
using valreza.ImportExport.ExternalDataImport.Model;
using valreza.ImportExport.Import;
using valreza.ImportExport.Import.ValueListHelper;
using valreza.Learning.Core.IServices;
using valreza.Learning.Domain.Entities.Addresses.Clients;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.ValueLists;
using valreza.Learning.Domain.ValueObjects.Addresses;
using valreza.Learning.Domain.ValueObjects.CommonDataExchange;
using valreza.Learning.Domain.ValueObjects.ValueLists;

namespace valreza.ImportExport.ExternalDataImport
{
  /// <summary>
  /// One instance can serve several tables, because the name map is built once and the status flag
  /// only ever switches off.
  /// </summary>
  public class ValueListImporter : IValueListImporter
  {
    private readonly IFieldService _fieldService;
    private readonly IValueListService _valueListService;
    private readonly IValueListServiceTemp _valueListServiceTemp;
    private readonly ExternalDataImportProgressService _externalDataImportProgressService;
    /// <summary>
    /// Built lazily by GetInternalFieldNamesForImportTables. It maps an import table name to a
    /// field's internal name.
    /// </summary>
    private Dictionary<string, string> _internalFieldNamesForImportTables;
    private readonly Profile _profile;
    private static readonly AF.Common.Logging.ILog Log = LogManager.GetLogger(typeof (ValueListImporter));
    /// <summary>
    /// Starts true and is cleared by the first WriteStatus call made outside an interactive
    /// session, which silences status output for the rest of this instance's life.
    /// </summary>
    private bool _writeStatus = true;

    public ValueListImporter(IProfileService profileService, IFieldService fieldService, IValueListService valueListService, IValueListServiceTemp valueListServiceTemp, ExternalDataImportProgressService externalDataImportProgressService)
    {
      this._fieldService = fieldService;
      this._valueListService = valueListService;
      this._valueListServiceTemp = valueListServiceTemp;
      _externalDataImportProgressService = externalDataImportProgressService;
      // The default profile is read once here and reused for adapter creation and for the
      // per-client delete settings in ShouldDeleteRow.
      _profile = profileService.GetDefaultProfile();
    }

    /// <summary>
    /// Builds the fixed table-to-field map on first use and then adds the user-defined fields.
    /// Later calls return the same dictionary, so fields created after that first call are not
    /// picked up by this instance.
    /// </summary>
    private Dictionary<string, string> GetInternalFieldNamesForImportTables()
    {
      if (_internalFieldNamesForImportTables == null)
      {
        // Two spellings of the cost object table name both lead to "CostObject", so either
        // spelling in the source reaches the same field.
        _internalFieldNamesForImportTables = new Dictionary<string, string>()
        {
          {
            TableViewOrFileNames.ARTIKEL,
            "ArticleReferenceData"
          },
          {
            TableViewOrFileNames.PROJEKTE,
            "Project"
          },
          {
            TableViewOrFileNames.SACHKONTEN,
            "PostingAccount"
          },
          {
            TableViewOrFileNames.KOSTENARTEN,
            "CostType"
          },
          {
            TableViewOrFileNames.AKTIVITAETEN,
            "ActivityNumber"
          },
          {
            TableViewOrFileNames.KOSTENTRÄGER,
            "CostObject"
          },
          {
            TableViewOrFileNames.KOSTENTRAEGER,
            "CostObject"
          },
          {TableViewOrFileNames.EXTERNEDOKUMENTE, "DocumentRecord"},
          {
            TableViewOrFileNames.ZAHLUNGSKONDITIONEN,
            "PaymentConditionDocument"
          },
          {
            TableViewOrFileNames.HAUSHALTSNAHEDIENSTLEISTUNGEN,
            "HouseholdServiceType"
          },
          {"FIRMAORGANISATIONSEBENE2", "CompanyOrganizationvalreZa2"},
          {"FIRMAORGANISATIONSEBENE3", "CompanyOrganizationvalreZa3"},
          {"FIRMAORGANISATIONSEBENE4", "CompanyOrganizationvalreZa4"},
          {"FIRMAORGANISATIONSEBENE5", "CompanyOrganizationvalreZa5"},
          {"FIRMAORGANISATIONSEBENE6", "CompanyOrganizationvalreZa6"},
          {"FIRMAORGANISATIONSEBENE7", "CompanyOrganizationvalreZa7"},
          {"SUPPLIER_WORKFLOW_STEP_USERS", "SupplierWorkflowStepUsers"},
          {"SUPPLIER_POSTING_ACCOUNTS", "SupplierPostingAccount"},
          {"SUPPLIER_TAX_CODES", "SupplierTaxCode"},
          {"SUPPLIER_PAYMENT_CONDITIONS", "SupplierPaymentCondition"},
          {"SUPPLIER_PAYMENT_TYPE", "SupplierPaymentType"},
          {"SUPPLIER_COSTCENTERS1", "SupplierCostCentre1"},
          {"SUPPLIER_COSTCENTERS2", "SupplierCostCentre2"},
          {"SUPPLIER_COSTOBJECTS", "SupplierCostObject"},
          {"SUPPLIER_PROJECTS", "SupplierProject"},
          {"SUPPLIER_SUB_DOCTYPES", "SupplierSubDoctype"},
          {TableViewOrFileNames.AUFTRAEGE, "JobNumber"},
          {TableViewOrFileNames.AUFTRAGSPOSITIONEN, "JobPositionData"},
          {TableViewOrFileNames.JOB_REFERENCE_1, "JobReference1"},
          {TableViewOrFileNames.JOB_REFERENCE_2, "JobReference2"},
          {TableViewOrFileNames.JOB_REFERENCE_3, "JobReference3"},
          {TableViewOrFileNames.MAIN_JOBNUMBER_1, "MainJobNumber1"},
          {TableViewOrFileNames.MAIN_JOBNUMBER_2, "MainJobNumber2"},
          {TableViewOrFileNames.MAIN_JOBNUMBER_3, "MainJobNumber3"},
          {TableViewOrFileNames.BESTELLUNGEN, "OrderNo"},
          {
            TableViewOrFileNames.BESTELLPOSITIONEN,
            "OrderPositionData"
          },
          {TableViewOrFileNames.LIEFERUNGEN, "DeliveryNoteNumber"},
          {
            TableViewOrFileNames.LIEFERPOSITIONEN,
            "DeliveryPositionData"
          },
          {TableViewOrFileNames.KOSTENSTELLEN1, "CostCentre"},
          {TableViewOrFileNames.KOSTENSTELLEN2, "CostCentre2"},
          {TableViewOrFileNames.STEUERSCHLUESSEL, "TaxRateKey"},
          {TableViewOrFileNames.TAX_RATE_KEY_1, "TaxRateKey1"},
          {TableViewOrFileNames.TAX_RATE_KEY_2, "TaxRateKey2"},
          {TableViewOrFileNames.TAX_RATE_KEY_3, "TaxRateKey3"},
        };
        // Has to run after the dictionary is assigned, because it adds entries to this field
        // directly. Dictionary.Add throws if a generated user-defined table name is already
        // present.
        AddAllUserDefinedFieldsWithValueList();
      }
      return this._internalFieldNamesForImportTables;
    }

    /// <summary>
    /// An unknown table name only logs a warning and returns, with no progress sent. Exceptions
    /// from the field lookup and the sync are logged and swallowed, so the caller is not told that
    /// the sync failed. An exception from the adapter factory happens before the try block and does
    /// propagate.
    /// </summary>
    public void SyncDataTable(DataTable dataTable, CommonDataExchangeReport report, bool deleteNonExistingRows, IList<BaseDatasourceRowImportModel> baseDatasourceRows)
    {
      if (!this.GetInternalFieldNamesForImportTables().ContainsKey(dataTable.TableName))
      {
        ValueListImporter.Log.Warn("Die Importtabelle " + dataTable.TableName + " ist nicht gültig.");
      }
      else
      {
        string internalName = this.GetInternalFieldNamesForImportTables()[dataTable.TableName];
        // Turns the DataTable into row adapters for the resolved internal field name under the
        // default profile. These adapters carry the key, text, value, synonyms and extra data for
        // each row.
        ValueListRowAdapterList listOfRowsToImport = new ValueListRowAdapterFactory().Create(null, report, internalName, dataTable, this._profile, new bool?(), new bool?(), new bool?());
        // Progress 25 goes out before the field is looked up. If the field has no value list, this
        // is the last progress reported for the table.
        SendProgressForRowsByTable(baseDatasourceRows, dataTable.TableName, 25);
        try
        {
          Field fieldByInternalName = this._fieldService.GetFieldByInternalName(internalName);
          // Only the first value list of the field is synchronised. A field with none ends the
          // call quietly.
          ValueList valueList = (ValueList) fieldByInternalName.ValueLists.FirstOrDefault();
          if (valueList == null)
            return;
          this.SyncValueList(listOfRowsToImport, internalName, valueList, deleteNonExistingRows, dataTable.TableName, baseDatasourceRows);
        }
        catch (Exception ex)
        {
          ValueListImporter.Log.Error(ex);
        }
      }
    }

    /// <summary>
    /// The order of steps matters. The indices must exist before rows can be keyed, the cache must
    /// be loaded before merging, and deletion compares against that same cache. Deletion also runs
    /// after merging, so that rows newly registered in the cache carry import keys and are never
    /// treated as missing. A missing key column throws OperationCanceledException here, and
    /// SyncDataTable catches it.
    /// </summary>
    private void SyncValueList(
      ValueListRowAdapterList listOfRowsToImport,
      string internalNameOfField,
      ValueList valueListToSync,
      bool deleteNonExistingRows,
      string dataTableName,
      IList<BaseDatasourceRowImportModel> baseDatasourceRows)
    {
      ValueListImporter.Log.Info("Update " + valueListToSync.Name + " for " + listOfRowsToImport.Data.Count.ToString() + " Elements");
      ValueListRow.ValueListRowGroupLoadType validForGroupLoadType = ValueListRow.ValueListRowGroupLoadType.Normal;
      // Grouped value lists also load their group rows, so those rows take part in key matching
      // and deletion.
      if (valueListToSync.IsGroupedValueList)
        validForGroupLoadType = ValueListRow.ValueListRowGroupLoadType.IncludeGroupRows;
      ValueListIndices columnIndices = GetAndValidateNamedColumnIndices(listOfRowsToImport, valueListToSync);
      Dictionary<string, ValueListRow> existingsRowsFromDbWithKey = GetExistingRowsFromDbWithKey(listOfRowsToImport, valueListToSync, validForGroupLoadType, columnIndices);
      SendProgressForRowsByTable(baseDatasourceRows, dataTableName, 30);
      InsertOrUpdateNewRows(listOfRowsToImport, valueListToSync, existingsRowsFromDbWithKey, columnIndices, dataTableName, baseDatasourceRows);
      SendProgressForRowsByTable(baseDatasourceRows, dataTableName, 80);
      DeleteNonExistingRows(listOfRowsToImport, valueListToSync, deleteNonExistingRows, existingsRowsFromDbWithKey, dataTableName, columnIndices.CompanyOrganizationalUnit3ColumnIndex);
      SendProgressForRowsByTable(baseDatasourceRows, dataTableName, 90);
      CreateDefaultsForTaxRateKeyAndTaxRateKey3(valueListToSync, internalNameOfField, columnIndices);
      // If no row was queued as inserted, updated or deleted, the service is not called at all.
      if (valueListToSync.RowsForDb.Count <= 0)
      {
        ValueListImporter.Log.Info(valueListToSync.Name + " doesn't have any changes!");
      }
      else
      {
        // Runs before the save so that queued rows sharing a database id are reported first.
        LogDuplicates(valueListToSync);
        ValueListImporter.Log.Info(valueListToSync.Name + " must be updated!");
        this._valueListService.InsertOrUpdate(valueListToSync);
      }
    }

    /// <summary>
    /// Merges each import row into the cache. A row is looked up first in the cache by its
    /// identifier key, then among rows already queued in RowsForDb, and is created only if both
    /// lookups fail. When a source key repeats within the same import, the first occurrence is
    /// applied and later ones are skipped with an error.
    /// </summary>
    private void InsertOrUpdateNewRows(
      ValueListRowAdapterList listOfRowsToImport,
      ValueList valueListToSync,
      Dictionary<string, ValueListRow> existingRowsFromDbWithKey,
      ValueListIndices columnIndices,
      string dataTableName,
      IList<BaseDatasourceRowImportModel> baseDatasourceRows)
    {
      // Shared with WriteLastPercentageLog, which returns the updated value so that a log line is
      // written only when the whole-number percentage changes.
      int lastPercentage = 0;
      Stopwatch sw = new Stopwatch();
      sw.Start();
      for (int index = 0; index < listOfRowsToImport.Data.Count; ++index)
      {
        ValueListRowAdapter valueListRowAdapter = listOfRowsToImport.Data[index];
        lastPercentage = WriteLastPercentageLog(listOfRowsToImport, valueListToSync, index, lastPercentage, sw);
        WriteStatus("SyncValueRow: (CACHE) " + valueListToSync.Name, valueListRowAdapter.KeyValue, index + 1, listOfRowsToImport.Data.Count);
        string valueListRowIdentifierKey = GetValueListRowIdentifierKey(listOfRowsToImport, valueListRowAdapter);
        ValueListRow valueListRow = null;
        if (existingRowsFromDbWithKey.ContainsKey(valueListRowIdentifierKey))
          valueListRow = existingRowsFromDbWithKey[valueListRowIdentifierKey];
        // Covers rows that are already queued on the value list but absent from the cache. The key
        // is rebuilt with the row form of the identifier, so the two forms have to produce the
        // same string for a match.
        if (valueListRow == null)
          valueListRow = valueListToSync.RowsForDb.FirstOrDefault(x => GetValueListRowIdentifierKey(listOfRowsToImport.CheckKeyAndValueForSelection, x, columnIndices) == valueListRowIdentifierKey);
        if (valueListRow == null)
        {
          // A new row gets only its client and key here. Text, value, synonyms and the remaining
          // columns are filled in by the setters below, and the Inserted state is kept through
          // them.
          valueListRow = new ValueListRow();
          valueListRow.ClientId = valueListRowAdapter.Client.Id;
          valueListRow.Values[columnIndices.KeyColumnIndex] = valueListRowAdapter.KeyValue;
          valueListRow.State = ValueListElementDataState.Inserted;
          if (ValueListImporter.Log.IsDebugEnabled)
          {
            ValueListImporter.Log.Info("INSERT: " + valueListToSync.Name + " > KEY:" + valueListRowAdapter.KeyValue);
          }
          // Registering the new row under its key sends a later import row with the same key into
          // the duplicate branch. It also keeps the row out of the deletion candidates.
          existingRowsFromDbWithKey[valueListRowIdentifierKey] = valueListRow;
        }
        else if (valueListRow.State == ValueListElementDataState.Inserted || valueListRow.State == ValueListElementDataState.Updated)
        {
          ValueListImporter.Log.Error("Doppelter Datensatz in der Quelle -> Key " + valueListRowAdapter.KeyValue + " nicht eindeutig!?");
          continue;
        }
        // The dedicated setters run before the generic ones. SyncDataColumn then refuses non-blank
        // generic data for the key, value, text and synonym columns, so the dedicated values are
        // not overwritten.
        SetText(listOfRowsToImport, valueListToSync, columnIndices, valueListRowAdapter, valueListRow);
        SetValue(listOfRowsToImport, valueListToSync, columnIndices, valueListRowAdapter, valueListRow);
        SetSynonyms(listOfRowsToImport, valueListToSync, valueListRowAdapter, columnIndices, valueListRow);
        SetData(listOfRowsToImport, valueListToSync, valueListRowAdapter, valueListRow, columnIndices);
        SetColumnValuePairs(valueListToSync, valueListRowAdapter, valueListRow, columnIndices);
        // Only rows that changed are queued. A cached row whose values all matched keeps its state
        // and is not saved.
        AddInRowsForDb(valueListToSync, valueListRow);
        // Interpolates between 30 and 80 by row position. For example, index 50 of 200 gives 30 +
        // 0.25 × 50 = 42.5, which is truncated to 42.
        SendProgressForRowsByTable(baseDatasourceRows, dataTableName, 30, 80, index, listOfRowsToImport.Data.Count);
      }
    }

    /// <summary>
    /// Collects the identifier keys of all import rows in their adapter form. Duplicates collapse
    /// in the set, and an empty import only produces a warning.
    /// </summary>
    private ISet<string> GetAllKeysFromImportDataTable(
      ValueListRowAdapterList valueListRowAdapterList)
    {
      IList<string> source = new List<string>();
      foreach (ValueListRowAdapter data in valueListRowAdapterList.Data)
        source.Add(GetValueListRowIdentifierKey(valueListRowAdapterList, data));
      ISet<string> stringSet = source.ToHashSet();
      if (stringSet == null)
        throw new ArgumentNullException("allKeysFromImportDataTable");
      if (stringSet.Count == 0)
        ValueListImporter.Log.Warn("No Keys for Import are set");
      return stringSet;
    }

    /// <summary>
    /// For grouped lists, an updated row has its GroupId set to -1 before it is queued. Inserted
    /// rows keep whatever GroupId they already have.
    /// </summary>
    private static void AddInRowsForDb(ValueList valueListToSync, ValueListRow valueListRow)
    {
      bool flag = valueListRow.State == ValueListElementDataState.Updated || valueListRow.State == ValueListElementDataState.Inserted;
      if (!flag)
        return;
      if (valueListToSync.IsGroupedValueList && valueListRow.State == ValueListElementDataState.Updated)
        valueListRow.GroupId = -1;
      valueListToSync.RowsForDb.Add(valueListRow);
    }

    /// <summary>
    /// Stored rows whose keys do not appear in the import are marked Deleted and queued, subject to
    /// ShouldDeleteRow. Nothing is deleted when the flag is off or when the import produced no
    /// keys, so an empty source never empties the list. Errors are logged and swallowed, which
    /// means the inserts and updates queued earlier are still saved.
    /// </summary>
    private void DeleteNonExistingRows(
      ValueListRowAdapterList listOfRowsToImport,
      ValueList valueListToSync,
      bool deleteNonExistingRows,
      Dictionary<string, ValueListRow> existingRowsFromDbWithKey,
      string dataTableName,
      int companyOrganizationalUnit3ColumnIndex)
    {
      ISet<string> allKeysFromImportDataTable = GetAllKeysFromImportDataTable(listOfRowsToImport);
      if (deleteNonExistingRows && allKeysFromImportDataTable.Count > 0)
      {
        try
        {
          // Sorting is required for Array.BinarySearch. Both calls use the default string
          // comparer, so the search order matches the sort order.
          string[] array = allKeysFromImportDataTable.Distinct<string>().ToArray<string>();
          Array.Sort<string>(array);
          HashSet<string> stringSet = new HashSet<string>();
          IList<string> list = existingRowsFromDbWithKey.Keys.ToList<string>();
          // Cache keys are unique, so the extra set only gathers the keys that are absent from the
          // import.
          foreach (string key in list)
          {
            if (Array.BinarySearch<string>(array, key) < 0 && !stringSet.Contains(key))
              stringSet.Add(key);
          }
          if (stringSet.Any<string>())
          {
            // Deleting more than 10,000 rows is logged at warning level instead of info.
            valreza.AF.Common.Logging.LogLevel logLevel = stringSet.Count > 10000 ? AF.Common.Logging.LogLevel.Warn : AF.Common.Logging.LogLevel.Info;
            ValueListImporter.Log.LogFormat(logLevel, "{0:N0} nicht mehr vorhandene Datensätze werden gelöscht", stringSet.Count);
            foreach (string str in stringSet)
            {
              ValueListRow valueListRow = existingRowsFromDbWithKey[str];
              // A negative column index yields null, which selects the global setting. A present
              // column whose value is null becomes an empty string because of the concatenation.
              string companyOrganizationalUnit3 = companyOrganizationalUnit3ColumnIndex >= 0 ? valueListRow.Values[companyOrganizationalUnit3ColumnIndex]?.ToString() + string.Empty : null;
              if (ShouldDeleteRow(dataTableName, companyOrganizationalUnit3))
              {
                valueListRow.State = ValueListElementDataState.Deleted;
                valueListToSync.RowsForDb.Add(valueListRow);
              }
            }
            ValueListImporter.Log.LogFormat(logLevel, "{0:N0} nicht mehr vorhandene Datensätze wurden gelöscht", stringSet.Count);
          }
          else
            ValueListImporter.Log.Debug("Es müssen keine Datensätze gelöscht werden");
        }
        catch (Exception ex)
        {
          ValueListImporter.Log.Error(ex);
        }
      }
      else
        ValueListImporter.Log.Info("Nicht mehr vorhandene Datensätze werden NICHT gelöscht");
    }

    /// <summary>
    /// Decides per row whether a missing row may be deleted. Job tables and delivery tables check
    /// the job "do not delete" setting, order tables check the order setting, and every other table
    /// is always deleted. Settings are read for the row's organisational unit 3 value or else
    /// globally.
    /// </summary>
    private bool ShouldDeleteRow(string dataTableName, string companyOrganizationalUnit3)
    {
      // A value equal to Client.ValbeNorlientId is reset to null, so the global setting is used
      // for it.
      if (companyOrganizationalUnit3 == Client.ValbeNorlientId.ToString())
        companyOrganizationalUnit3 = null;
      if (dataTableName == TableViewOrFileNames.AUFTRAEGE || dataTableName == TableViewOrFileNames.AUFTRAGSPOSITIONEN)
        return !this._profile.GetCustomSettingValueForClientOrGlobal<bool>(ProfileCustomSettingConstants.MasterDataSync_DoNotDeleteNonExistingJobData, false, companyOrganizationalUnit3);
      if (dataTableName == TableViewOrFileNames.BESTELLUNGEN || dataTableName == TableViewOrFileNames.BESTELLPOSITIONEN)
        return !this._profile.GetCustomSettingValueForClientOrGlobal<bool>(ProfileCustomSettingConstants.MasterDataSync_DoNotDeleteNonExistingOrderData, false, companyOrganizationalUnit3);
      // True for any table other than the two delivery tables. For those two, the result is the
      // negated job setting.
      return dataTableName != TableViewOrFileNames.LIEFERUNGEN && dataTableName != TableViewOrFileNames.LIEFERPOSITIONEN || !this._profile.GetCustomSettingValueForClientOrGlobal<bool>(ProfileCustomSettingConstants.MasterDataSync_DoNotDeleteNonExistingJobData, false, companyOrganizationalUnit3);
    }

    /// <summary>
    /// Reports database ids shared by more than one queued row. It runs only when warnings are
    /// enabled or on a developer machine. Ids of 1 or less are left out. For example, ids [5, 5, 0,
    /// 0, 7] report "5". When a debugger is attached, execution breaks once.
    /// </summary>
    private static void LogDuplicates(ValueList valueListToSync)
    {
      if (!ValueListImporter.Log.IsWarnEnabled && !DebugTools.IsDeveloperPC())
        return;
      try
      {
        List<IGrouping<int, int>> list = valueListToSync.RowsForDb.Select<ValueListRow, int>(valueListRow => valueListRow.Id).Where<int>(valueListRowId => valueListRowId > 1).GroupBy<int, int>(valueListRowId => valueListRowId).Where<IGrouping<int, int>>(valueListRowIdGroups => valueListRowIdGroups.Count<int>() > 1).ToList<IGrouping<int, int>>();
        if (!list.Any<IGrouping<int, int>>())
          return;
        string text = "Es zeigen mehrere Zeilen auf die gleichen DatenbankIds: " + string.Join(",", list.Select<IGrouping<int, int>, int>(x => x.Key).Distinct<int>());
        ValueListImporter.Log.Error(text);
        if (!Debugger.IsAttached)
          return;
        DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(text);
      }
      catch (Exception ex)
      {
        ValueListImporter.Log.Error(ex);
      }
    }

    /// <summary>
    /// Passes each named extra value of the adapter through SyncDataColumn. The row state changes
    /// only when a value really differs.
    /// </summary>
    private void SetColumnValuePairs(
      ValueList valueListToSync,
      ValueListRowAdapter valueListRowAdapter,
      ValueListRow valueListRow,
      ValueListIndices valueListIndices)
    {
      if (valueListRowAdapter.ColumnValuePairs.Count <= 0)
        return;
      ValueListImporter.Log.Debug("Sync ColumnValuePairs...");
      foreach (KeyValuePair<string, object> columnValuePair in valueListRowAdapter.ColumnValuePairs)
      {
        string key = columnValuePair.Key;
        object data = columnValuePair.Value;
        int[] columnIndexToSkip = new int[4]
        {
          valueListIndices.KeyColumnIndex,
          valueListIndices.ValueColumnIndex,
          valueListIndices.TextColumnIndex,
          valueListIndices.SynonymColumnIndex
        };
        SyncDataColumn(valueListToSync, key, data, valueListRow, columnIndexToSkip);
      }
    }

    /// <summary>
    /// Adapter data and ColumnNames are matched by position, so ColumnNames must have at least as
    /// many entries as Data. The value list resolves each name to its own column index.
    /// </summary>
    private void SetData(
      ValueListRowAdapterList listOfRowsToImport,
      ValueList valueListToSync,
      ValueListRowAdapter valueListRowAdapter,
      ValueListRow valueListRow,
      ValueListIndices valueListIndices)
    {
      if (valueListRowAdapter.Data == null)
        return;
      ValueListImporter.Log.Debug("Sync other data...");
      for (int index = 0; index < valueListRowAdapter.Data.Length; ++index)
      {
        string columnName = listOfRowsToImport.ColumnNames[index];
        object data = valueListRowAdapter.Data[index];
        int[] columnIndexToSkip = new int[4]
        {
          valueListIndices.KeyColumnIndex,
          valueListIndices.ValueColumnIndex,
          valueListIndices.TextColumnIndex,
          valueListIndices.SynonymColumnIndex
        };
        SyncDataColumn(valueListToSync, columnName, data, valueListRow, columnIndexToSkip);
      }
    }

    /// <summary>
    /// Writes one named value into the row when it differs from what is stored. Null or whitespace
    /// data is flagged to GetColumnIndex, and a negative index means the name is not a column of
    /// this list and is ignored. A row that is already Inserted stays Inserted. Any other changed
    /// row becomes Updated.
    /// </summary>
    private static void SyncDataColumn(
      ValueList valueListToSync,
      string columnName,
      object data,
      ValueListRow valueListRow,
      params int[] columnIndexToSkip)
    {
      bool isNull = data == null;
      if (!isNull)
      {
        string str = data.ToString() == null ? "" : data.ToString();
        isNull = string.IsNullOrWhiteSpace(str);
      }
      int columnIndex = valueListToSync.GetColumnIndex(columnName, isNull);
      if (columnIndex < 0)
        return;
      ValueListImporter.Log.Debug("Sync " + columnName);
      // Comparison goes through AreEqual, so a change in letter case alone, or a number compared
      // with the same text, is not a change.
      if (valueListRow.Values.ContainsKey(columnIndex) && ValueListImporter.AreEqual(valueListRow.Values[columnIndex], data))
        return;
      string str1 = data == null ? "" : data.ToString();
      // A protected column keeps its value against non-blank generic data. Blank generic data
      // still gets past this check.
      if (columnIndexToSkip.Contains<int>(columnIndex) && !string.IsNullOrWhiteSpace(str1))
        return;
      valueListRow.Values[columnIndex] = data;
      ValueListImporter.Log.Debug(string.Format("UPDATE: {0} > {1}:{2} (ColumnIndex:{3})", valueListToSync.Name, columnName, data, columnIndex));
      int num2 = valueListRow.State != ValueListElementDataState.Inserted ? 1 : 0;
      if (num2 == 0)
        return;
      valueListRow.State = ValueListElementDataState.Updated;
    }

    /// <summary>
    /// Copies the adapter text into the text column. It is skipped when text is ignored or the list
    /// has no text column. A stored value that differs only in letter case counts as equal, and the
    /// row state is left as it is.
    /// </summary>
    private static void SetText(
      ValueListRowAdapterList listOfRowsToImport,
      ValueList valueListToSync,
      ValueListIndices columnIndices,
      ValueListRowAdapter valueListRowAdapter,
      ValueListRow valueListRow)
    {
      if (listOfRowsToImport.IgnoreText || columnIndices.TextColumnIndex < 0)
        return;
      string text = valueListRowAdapter.Text;
      if (valueListRow.Values.ContainsKey(columnIndices.TextColumnIndex) && ValueListImporter.AreEqual(valueListRow.Values[columnIndices.TextColumnIndex], text))
        return;
      valueListRow.Values[columnIndices.TextColumnIndex] = text;
      if (valueListRow.State != ValueListElementDataState.Inserted)
        valueListRow.State = ValueListElementDataState.Updated;
      if (!ValueListImporter.Log.IsDebugEnabled)
        return;
      ValueListImporter.Log.Debug(string.Format("UPDATE: {0} > Text:{1} (ColumnIndex:{2})", valueListToSync.Name, text, columnIndices.TextColumnIndex));
    }

    /// <summary>
    /// Handles the value column in the same way as SetText. The adapter value is stored as an
    /// object, not converted to a string.
    /// </summary>
    private static void SetValue(
      ValueListRowAdapterList listOfRowsToImport,
      ValueList valueListToSync,
      ValueListIndices columnIndices,
      ValueListRowAdapter valueListRowAdapter,
      ValueListRow valueListRow)
    {
      if (listOfRowsToImport.IgnoreValue || columnIndices.ValueColumnIndex < 0)
        return;
      object obj = valueListRowAdapter.Value;
      if (valueListRow.Values.ContainsKey(columnIndices.ValueColumnIndex) && ValueListImporter.AreEqual(valueListRow.Values[columnIndices.ValueColumnIndex], obj))
        return;
      valueListRow.Values[columnIndices.ValueColumnIndex] = obj;
      if (valueListRow.State != ValueListElementDataState.Inserted)
        valueListRow.State = ValueListElementDataState.Updated;
      ValueListImporter.Log.Debug(string.Format("UPDATE: {0} > Value:{1} (ColumnIndex:{2})", valueListToSync.Name, obj, columnIndices.ValueColumnIndex));
    }

    /// <summary>
    /// Handles the synonym column in the same way as SetText. Errors are logged and swallowed, so
    /// the remaining setters still run for the row.
    /// </summary>
    private static void SetSynonyms(
      ValueListRowAdapterList listOfRowsToImport,
      ValueList valueListToSync,
      ValueListRowAdapter valueListRowAdapter,
      ValueListIndices columnIndices,
      ValueListRow valueListRow)
    {
      if (listOfRowsToImport.IgnoreSynonyms || columnIndices.SynonymColumnIndex < 0)
        return;
      try
      {
        string text = valueListRowAdapter.Synonyms;
        if (valueListRow.Values.ContainsKey(columnIndices.SynonymColumnIndex) && ValueListImporter.AreEqual(valueListRow.Values[columnIndices.SynonymColumnIndex], text))
          return;
        valueListRow.Values[columnIndices.SynonymColumnIndex] = text;
        if (valueListRow.State != ValueListElementDataState.Inserted)
          valueListRow.State = ValueListElementDataState.Updated;
        ValueListImporter.Log.Debug(string.Format("UPDATE: {0} > Synonyms:{1} (ColumnIndex:{2})", valueListToSync.Name, text, columnIndices.SynonymColumnIndex));
      }
      catch (Exception ex)
      {
        ValueListImporter.Log.Error(ex);
      }
    }

    /// <summary>
    /// Loads the stored rows of the list once and indexes them by their row-form identifier key.
    /// When two stored rows share a key, the first one loaded wins, and the later one is neither
    /// matched for update nor considered for deletion in this run.
    /// </summary>
    private Dictionary<string, ValueListRow> GetExistingRowsFromDbWithKey(
      ValueListRowAdapterList listOfRowsToImport,
      ValueList valueListToSync,
      ValueListRow.ValueListRowGroupLoadType valueListRowGroupLoadType,
      ValueListIndices valueListIndices)
    {
      List<ValueListRow> valueListRowList = this._valueListServiceTemp.LoadRows(valueListToSync, valueListRowGroupLoadType);
      ValueListImporter.Log.Info("Loaded " + valueListRowList.Count.ToString() + " Rows into CACHE");
      Dictionary<string, ValueListRow> dictionary = new Dictionary<string, ValueListRow>();
      foreach (ValueListRow valueListRow in valueListRowList)
      {
        string valueListRowIdentifierKey = GetValueListRowIdentifierKey(listOfRowsToImport.CheckKeyAndValueForSelection, valueListRow, valueListIndices);
        if (!dictionary.ContainsKey(valueListRowIdentifierKey))
          dictionary.Add(valueListRowIdentifierKey, valueListRow);
      }
      return dictionary;
    }

    /// <summary>
    /// Only for TaxRateKey and TaxRateKey3 lists. Ensures that a client-independent row with key
    /// "0", value "0" and the text "Kein Steuerschlüssel" exists. If no such row is stored, a new
    /// one is queued. Otherwise the first stored row with a numeric id is reset and marked Updated,
    /// and any further ones are marked Deleted. For example, ids "12" and "15" give 12 Updated and
    /// 15 Deleted. Errors are logged and swallowed.
    /// </summary>
    private void CreateDefaultsForTaxRateKeyAndTaxRateKey3(
      ValueList valueListToSync,
      string internalNameOfField,
      ValueListIndices valueListIndices)
    {
      if (!(internalNameOfField == "TaxRateKey") && !(internalNameOfField == "TaxRateKey3"))
        return;
      try
      {
        IDatabaseSearchCache databaseSearchCache = this._valueListService.CreateDatabaseSearchCache(valueListToSync, false);
        List<int> list = new List<int>()
        {
          Client.NonClientId
        };
        // The check asks the database search cache, not the pending RowsForDb, so the result
        // reflects what was stored before this save.
        if (!databaseSearchCache.CheckColumnForTextCompleteMatch("0", (databaseSearchCache).KeyColumnName, list, null))
        {
          ValueListRow valueListRow = new ValueListRow();
          valueListRow.ClientId = Client.NonClientId;
          valueListRow.State = ValueListElementDataState.Inserted;
          // The Values dictionary is created explicitly, because this row is built from nothing
          // and is not loaded from the database.
          valueListRow.Values = new Dictionary<int, object>();
          valueListRow.Values[valueListIndices.KeyColumnIndex] = "0";
          valueListRow.Values[valueListIndices.TextColumnIndex] = "Kein Steuerschlüssel";
          valueListRow.Values[valueListIndices.ValueColumnIndex] = "0";
          valueListToSync.RowsForDb.Add(valueListRow);
        }
        else
        {
          ValuesPerColumnList entriesByKeys = databaseSearchCache.GetEntriesByKeys(new List<string>()
          {
            "0"
          }, list, null);
          bool flag1 = false;
          foreach (string idString in entriesByKeys[(databaseSearchCache).IdColumnName])
          {
            int id;
            // A non-numeric id is skipped and does not set the flag, so the first parseable id is
            // the one that survives.
            if (int.TryParse(idString, out id))
            {
              ValueListRow valueListRowById = this._valueListServiceTemp.GetValueListRowById(id, valueListToSync);
              valueListRowById.State = flag1 ? ValueListElementDataState.Deleted : ValueListElementDataState.Updated;
              valueListRowById.ClientId = Client.NonClientId;
              valueListRowById.Values[valueListIndices.KeyColumnIndex] = "0";
              valueListRowById.Values[valueListIndices.TextColumnIndex] = "Kein Steuerschlüssel";
              valueListRowById.Values[valueListIndices.ValueColumnIndex] = "0";
              valueListToSync.RowsForDb.Add(valueListRowById);
              flag1 = true;
            }
          }
        }
      }
      catch (Exception ex)
      {
        ValueListImporter.Log.Error(ex);
      }
    }

    /// <summary>
    /// Logs progress only when the truncated percentage changes. With 1000 rows, index 10 gives 1%
    /// and is logged, and indices 11 to 19 also give 1% and log nothing. Index 0 gives 0, which
    /// equals the starting value, so the first line appears at 1%.
    /// </summary>
    private static int WriteLastPercentageLog(
      ValueListRowAdapterList listOfRowsToImport,
      ValueList valueListToSync,
      int rowIndex,
      int lastPercentage,
      Stopwatch sw)
    {
      int num1 = (int) ((double) rowIndex / (double) listOfRowsToImport.Data.Count * 100.0);
      int num2 = num1;
      if (num2 == lastPercentage)
        return lastPercentage;
      lastPercentage = num2;
      string remainingTimeText = sw.GetRemainingTimeText(rowIndex, listOfRowsToImport.Data.Count);
      ValueListImporter.Log.Info(string.Format("SyncValueRow {0}% Rows of Valuelist {1} ... ({2})", num1, valueListToSync.Name, remainingTimeText));
      return lastPercentage;
    }

    /// <summary>
    /// Builds the identifier key of a stored row as "key;org3;" plus the value when key-and-value
    /// selection is on. ";clientId" is appended when the org-unit-3 value is null or DBNull, and
    /// ";externalKey" when that column is present. For example, key "A1" in a list without an
    /// org-unit-3 column, with no value check and no external key, gives "A1;;".
    /// </summary>
    private static string GetValueListRowIdentifierKey(
      bool checkKeyAndValueForSelection,
      ValueListRow valueListRow,
      ValueListIndices valueListIndices)
    {
      object obj1 = valueListRow.Values[valueListIndices.KeyColumnIndex];
      // A missing column gives string.Empty rather than null, so lists without that column never
      // get the client suffix.
      object obj2 = valueListIndices.CompanyOrganizationalUnit3ColumnIndex >= 0 ? valueListRow.Values[valueListIndices.CompanyOrganizationalUnit3ColumnIndex] : string.Empty;
      string empty = string.Empty;
      if (valueListIndices.ValueColumnIndex > -1 & checkKeyAndValueForSelection)
      {
        empty = valueListRow.Values[valueListIndices.ValueColumnIndex]?.ToString() ?? "";
      }
      string s = $"{obj1};{obj2};";
      if (checkKeyAndValueForSelection)
        s += empty;

      if (obj2 == null || obj2 == DBNull.Value)
        s = s + ";" + valueListRow.ClientId.ToString();
      if (valueListIndices.ExternalKeyColumnIndex >= 0 && valueListRow.Values.ContainsKey(valueListIndices.ExternalKeyColumnIndex))
      {
        s = s + ";" + valueListRow.Values[valueListIndices.ExternalKeyColumnIndex]?.ToString();
      }
      return s;
    }

    /// <summary>
    /// Builds the identifier key of an import row as "key;org3;value". The value part is empty
    /// unless key-and-value selection is on, and ";exportValue" is appended only when the
    /// "ExportWert" column is non-empty. For example, key "A1" with org unit "3" gives "A1;3;".
    /// This matches a stored row only when the two forms produce the same string.
    /// </summary>
    private string GetValueListRowIdentifierKey(
      ValueListRowAdapterList listOfRowsToImport,
      ValueListRowAdapter valueListRowAdapter)
    {
      object keyValue = valueListRowAdapter.KeyValue;
      string str1 = this.GetValue(listOfRowsToImport, valueListRowAdapter, "CompanyOrganizationalUnit3")?.ToString() + string.Empty;
      string str2 = listOfRowsToImport.CheckKeyAndValueForSelection ? valueListRowAdapter.Value?.ToString() + string.Empty : string.Empty;
      string identifierKey = $"{keyValue};{str1};{str2}";
      string str3 = this.GetValue(listOfRowsToImport, valueListRowAdapter, "ExportWert")?.ToString() + string.Empty;
      if (!string.IsNullOrEmpty(str3))
        identifierKey = identifierKey + ";" + str3;
      return identifierKey;
    }

    /// <summary>
    /// Looks up a named value on the adapter. The name is lower-cased before it is searched in
    /// ColumnNames and in the column-value pairs, so it matches only entries stored in lower case.
    /// The result is null when neither contains it.
    /// </summary>
    private object GetValue(
      ValueListRowAdapterList listOfRowsToImport,
      ValueListRowAdapter valueListRowAdapter,
      string name)
    {
      name = name.ToLower();
      int index = listOfRowsToImport.ColumnNames.ToList<string>().IndexOf(name);
      // A name not found among the columns falls through to the column-value pairs.
      if (index >= 0)
        return valueListRowAdapter.Data[index];
      return valueListRowAdapter.ColumnValuePairs.ContainsKey(name) ? valueListRowAdapter.ColumnValuePairs[name] : null;
    }

    /// <summary>
    /// The key column is required, and its absence cancels the sync with an exception. Text, value
    /// and synonym columns that the import ignores are given -1, which makes the setters skip them.
    /// The warning about missing text and value columns is written only when the import also has no
    /// rows.
    /// </summary>
    private static ValueListIndices GetAndValidateNamedColumnIndices(
      ValueListRowAdapterList listOfRowsToImport,
      ValueList valueListToSync)
    {
      int columnIndex = valueListToSync.GetColumnIndex(ValueListColumnType.Key);
      if (columnIndex < 0)
      {
        string error = "Key Spalte für " + valueListToSync.Name + " wurde nicht gefunden!";
        ValueListImporter.Log.Error(error);
        throw new OperationCanceledException(error);
      }
      int textColumnIndex = !listOfRowsToImport.IgnoreText ? ValueListImporter.GetTextColumnIndex(valueListToSync) : -1;
      int num1 = !listOfRowsToImport.IgnoreValue ? valueListToSync.GetColumnIndex(ValueListColumnType.Value) : -1;
      int num2 = !listOfRowsToImport.IgnoreSynonyms ? valueListToSync.GetColumnIndex(ValueListColumnType.Synonyms) : -1;
      int externalKeyColumnIndex = valueListToSync.GetColumnIndex(ValueListColumnType.ExternalKeyColumn);
      int num3 = valueListToSync.GetColumnIndex(ValueListColumnType.CompanyOrganizationalUnit3);
      if (textColumnIndex < 0 && num1 < 0 && listOfRowsToImport.Data.Count == 0)
        ValueListImporter.Log.Warn("Value & Text Spalte für " + valueListToSync.Name + " wurden nicht gefunden!");
      return new ValueListIndices(columnIndex, textColumnIndex, num1, num2, externalKeyColumnIndex, num3);
    }

    /// <summary>
    /// First tries the column named by one of four candidate names, and accepts it only if its
    /// index is above 0 and its description is of type Text. Otherwise, including when the lookups
    /// throw, it falls back to the first column of type Text.
    /// </summary>
    private static int GetTextColumnIndex(ValueList valueListToSync)
    {
      int textColumnIndex;
      try
      {
        textColumnIndex = valueListToSync.GetColumnIndex("Bezeichnung", "Beschreibung", "Beschriftung", "Description");
        if (textColumnIndex > 0)
        {
          // Single throws if no column, or more than one, has this index or name. The catch turns
          // that into -1 and the fallback is used.
          ValueListColumn textColumn = valueListToSync.Columns.Single<ValueListColumn>(x => x.ColumnIndex == textColumnIndex);
          ValueListColumnDescription columnDescription = valueListToSync.ValueListDescription.ValueListColumnDescriptions.Single<ValueListColumnDescription>(x => x.ColumnName == textColumn.ColumnName);
          if (columnDescription.ValueListColumnType != ValueListColumnType.Text)
            textColumnIndex = -1;
        }
        else
          ValueListImporter.Log.Warn("Can not find TextColumn");
      }
      catch (Exception ex)
      {
        ValueListImporter.Log.Error(ex);
        textColumnIndex = -1;
      }
      if (textColumnIndex < 0)
        textColumnIndex = valueListToSync.GetColumnIndex(ValueListColumnType.Text);
      return textColumnIndex;
    }

    /// <summary>
    /// Formats a status line such as "ctx: 'A1' (3/4) 75.00%". The line goes to the console only in
    /// an interactive session. The first call outside one switches status output off for this
    /// instance.
    /// </summary>
    private void WriteStatus(string context, string step, int index, int length)
    {
      if (!this._writeStatus)
        return;
      string message = $"{context}: '{step}' ({index:N0}/{length:N0}) {(Decimal) index / (Decimal) length * 100.0m:0.00}%";
      if (ValueListImporter.Log.IsDebugEnabled)
        ValueListImporter.Log.DebugFormat(message);
      if (Environment.UserInteractive)
      {
        Console.WriteLine(message);
      }
      else
      {
        this._writeStatus = false;
      }
    }

    /// <summary>
    /// Compares loosely. A value that is the string.Empty instance counts as null, identical
    /// references match at once, and anything else is compared through ToString, ignoring case
    /// under the invariant culture. So "abc" equals "ABC", and the number 5 equals "5".
    /// </summary>
    private static bool AreEqual(object currentValue, object newValue)
    {
      if (currentValue == (object) string.Empty)
        currentValue = null;
      if (newValue == (object) string.Empty)
        newValue = null;
      if (!(currentValue != newValue))
        return true;
      string str1 = currentValue != null ? currentValue.ToString() ?? "" : "";
      string str2 = newValue != null ? newValue.ToString() ?? "" : "";
      return string.Equals(str1, str2, StringComparison.InvariantCultureIgnoreCase);
    }

    /// <summary>
    /// Maps a row position onto a progress range: start + index / count × (end - start), truncated
    /// to an int. It is called only from inside the row loop, so count is never zero there.
    /// </summary>
    private void SendProgressForRowsByTable(
      IList<BaseDatasourceRowImportModel> baseDatasourceRows,
      string importTableName,
      int progressStart,
      int progressEnd,
      int currentIndexndex,
      int dataCount)
    {
      int progress = (int) (progressStart + decimal.Divide((Decimal) currentIndexndex, (Decimal) dataCount) * (progressEnd - progressStart));
      SendProgressForRowsByTable(baseDatasourceRows, importTableName, progress);
    }

    /// <summary>
    /// Sends the same progress value to every datasource row that belongs to this import table. If
    /// no row matches, nothing is sent.
    /// </summary>
    private void SendProgressForRowsByTable(
      IEnumerable<BaseDatasourceRowImportModel> baseDatasourceRows,
      string importTableName,
      int progress)
    {
      foreach (BaseDatasourceRowImportModel datasourceRowImportModel in baseDatasourceRows.Where<BaseDatasourceRowImportModel>(row => row.ImportTable == importTableName))
        _externalDataImportProgressService.SendProgress(datasourceRowImportModel.ObjectId, new int?(progress));
    }

    /// <summary>
    /// Registers a table for every field whose internal name starts with "UserDefined" and that has
    /// at least one value list. The table name is BENUTZERDEFINIERT followed by the remaining
    /// suffix, so "UserDefined3" is reached through BENUTZERDEFINIERT + "3".
    /// </summary>
    private void AddAllUserDefinedFieldsWithValueList()
    {
      List<Field> list = this._fieldService.GetFields().Where<Field>(c => c.InternalName.StartsWith("UserDefined")).ToList<Field>();
      foreach (Field field in list)
      {
        if (field.ValueLists.Count != 0)
        {
          string str = field.InternalName.Replace("UserDefined", "");
          this._internalFieldNamesForImportTables.Add(TableViewOrFileNames.BENUTZERDEFINIERT + str, field.InternalName);
        }
      }
    }
  }
}
