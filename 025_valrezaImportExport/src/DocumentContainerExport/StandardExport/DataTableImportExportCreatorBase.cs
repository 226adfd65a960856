/*
 * Turns a document container into a DataTable whose columns follow the configured export fields.
 * GetTable first stores the profile and field helper, which later lookups share, and builds the
 * columns. For each distinct configured table name, it either adds one row of header field values
 * or picks one recognized line-item table and adds one row per line-item row. Each cell comes from
 * GetCellOrFieldValue, which can merge several source fields and choose among them by
 * recognition-source priority from the profile. Subclasses decide through CreateValuesByType
 * whether columns and values are typed.
 */
using System.Linq;
using System.Collections.Generic;

using Ninject;

using valreza.Workflow.Core;
using valreza.AF.Common;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.CaptureThis.Common.Tools;
using valreza.CaptureThis.Common.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Learning.Core.IServices;

using System.Data;
using valreza.Learning.Domain.ValueObjects;
using System;
using valreza.CaptureThis.Common.Recognition.LineItems;
using System.Data.SqlTypes;
using valreza.AF.Common.CSVImportExport;
using valreza.CaptureThis.Common.Recognition;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common;

namespace valreza.ImportExport.DocumentContainerExport.StandardExport
{
  public abstract class DataTableImportExportCreatorBase : IDataTableImportExportCreator
  {
    private static readonly ILog _log = LogManager.GetLogger(typeof(DataTableImportExportCreatorBase));
    private static readonly ILog Log = LogManager.GetLogger(typeof(DataTableImportExportCreatorBase));

    /// <summary>
    /// A configured table name equal to this adds a single row of header field values instead of
    /// looking up a line-item table.
    /// </summary>
    private const string FelddatenTableName = "Fielddata";
    /// <summary>
    /// Set in GetTable or the public GetCellOrFieldValue and read when picking the
    /// highest-priority source.
    /// </summary>
    private Profile _profile;

    /// <summary>
    /// Built lazily from the first profile and container seen, then kept for all later calls on
    /// this instance.
    /// </summary>
    private ExportFieldHelperService _exportFieldHelper;

    protected DataTableImportExportCreatorBase(ExportFieldHelperService exportFieldHelper = null)
    {
      _exportFieldHelper = exportFieldHelper;
    }

    /// <summary>
    /// When true, each column gets the field's FieldType and values are requested typed; when
    /// false, columns are added without a type, which DataTable makes string columns.
    /// </summary>
    public abstract bool CreateValuesByType { get; }

    /// <summary>
    /// Dokument in eine DataTable exportieren
    /// </summary>
    /// <param name="documentContainer"></param>
    /// <param name="settings"></param>
    /// <param name="profile"></param>
    /// <param name="createDummyRow"></param>
    /// <returns></returns>
    public DataTable GetTable(DocumentContainer documentContainer, CSVImportExportSettings settings, Profile profile, bool createDummyRow)
    {
      // Must be set before any cell lookup, because choosing among several recognition sources
      // reads the profile.
      _profile = profile;

      if (_exportFieldHelper == null)
      {
        _exportFieldHelper = new ExportFieldHelperService(profile, documentContainer);
      }

      var whitespaceReplaceString = profile.GetCustomSettingValue<string>(ProfileCustomSettingConstants.EXPORT_CSV_WHITESPACE_REPLACE_STRING, " ");
      var dataTable = CreateDataTableFromSettings(settings, whitespaceReplaceString);

      // Fields without a TableName are header-only. Example: fields with TableName "Positions",
      // "Positions" and "" give the list ["Positions"].
      var tableNamesForLineItem = settings.FieldSettings.Fields.Where(p => !string.IsNullOrWhiteSpace(p.TableName)).Select(x => x.TableName).Distinct().ToList();

      var hasLineItemFields = tableNamesForLineItem.Any();

      // With no table names, this block adds no rows, so only the dummy row below can fill the
      // table.
      if (hasLineItemFields)
      {
        var lineItemService = IoC_Kernel.Kernel.Instance.TryGet<ILineItemService>();

        WriteLogMessageByTabeleNamesCount(tableNamesForLineItem, settings.Description);

        // If no ILineItemService is bound, every table name is skipped and no rows are added here.
        if (lineItemService != null)
        {
          var ts = lineItemService.GetTables();

          foreach (var tableName in tableNamesForLineItem)
          {
            // This header row takes DefaultValue into account through GetFieldContents; line-item
            // rows go through GetCellContents instead.
            if (tableName.Equals(FelddatenTableName))
            {
              var cellContents = GetFieldContents(documentContainer, settings);

              dataTable.Rows.Add(cellContents.ToArray());
              continue;
            }

            var tablesForExport = GetTablesForExport(documentContainer, ts, tableName);

            if (tablesForExport.Any())
            {
              // Preference order: ImportGlobalNetzwerk, then Import, then any learning source,
              // then the table with the most rows.
              var tableForExport = tablesForExport.FirstOrDefault(x => x.RecognitionSource == RecognitionSource.ImportGlobalNetzwerk);

              if (tableForExport == null)
              {
                tableForExport = tablesForExport.FirstOrDefault(x => x.RecognitionSource == RecognitionSource.Import);
              }

              if (tableForExport == null)
              {
                tableForExport = tablesForExport.FirstOrDefault(x => x.RecognitionSource.IsLearning());
              }

              if (tableForExport == null)
              {
                tableForExport = tablesForExport.OrderByDescending(x => x.Rows.Count).FirstOrDefault();
              }

              if (tableForExport != null)
              {
                // Every configured field is evaluated for every row, so header fields repeat on
                // each line-item row.
                foreach (var row in tableForExport.Rows)
                {
                  var cellContents = GetCellContents(documentContainer, settings, row);

                  dataTable.Rows.Add(cellContents.ToArray());
                }
              }
            }
            else
                Log.WarnFormat("Keine erkannten Daten für Tabelle '{0}' vorhanden!", tableName);
          }
        }
      }

      if (createDummyRow)
      {
        // The dummy row is added only to an otherwise empty table; passing a null row means no
        // line-item row is available for the lookups.
        if (dataTable.Rows.Count == 0)
        {
          var cellContents = GetCellContents(documentContainer, settings, null);

          dataTable.Rows.Add(cellContents.ToArray());
        }
      }

      return dataTable;
    }

    private void WriteLogMessageByTabeleNamesCount(List<string> tableNames, string description)
    {
      // Logs only when more than one table name is configured.
      if (tableNames.Count > 1)
      {
        var tableNamesStr = string.Join(";", tableNames);

        Log.InfoFormat("Es sind mehrere Tabellen für den Export ({0}) konfiguriert: {1}", description, tableNamesStr);
      }
    }

    /// <summary>
    /// Tries each comma-separated name in order and returns the tables for the first name that
    /// yields any; returns an empty list when none does.
    /// </summary>
    private static List<LineItemDataTable> GetTablesForExport(DocumentContainer documentContainer, List<LineItemTable> lineItemTables, string possibleTableName)
    {
      var tableNames = possibleTableName.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
      foreach (var tableName in tableNames)
      {
        // Direct match on the container's line-item tables by table name or internal name.
        IList<LineItemDataTable> lineItemTablesForExport = documentContainer.LineItemData.Values.Where(c =>
            c.TableName == tableName || c.InternalName == tableName).ToList();

        if (!lineItemTablesForExport.Any())
        {
          // Otherwise resolve the table definition from the service, by table name first and then
          // by internal name, and match container tables by its Id.
          var lineItemTable = lineItemTables.Where(x => x.TableName == tableName).SingleOrDefaultSilent();

          if (lineItemTable == null)
          {
            lineItemTable = lineItemTables.Where(x => x.InternalName == tableName).SingleOrDefaultSilent();
          }

          if (lineItemTable == null)
          {
            // An unknown name is logged as an error but does not stop the loop; the next name is
            // still tried.
            var msg = string.Format("Tabelle '{0}' existiert nicht!", tableName);

            Log.ErrorFormat(msg);
            DebugCTTools.BreakIfDebuggerIsAttachedOnlyOnce(msg);
          }

          if (!lineItemTablesForExport.Any())
          {
            // The Id > 0 condition means an unresolved definition, or one without a positive Id,
            // matches no table.
            lineItemTablesForExport = documentContainer.LineItemData.Values.Where(c =>
              lineItemTable != null && lineItemTable.Id > 0 && c.TableId == lineItemTable.Id)
              .ToList();
          }
        }

        if (lineItemTablesForExport.Any())
        {
          return lineItemTablesForExport.ToList();
        }
      }

      return new List<LineItemDataTable>();
    }

    /// <summary>
    /// One value per configured field in field order, which matches the column order from
    /// CreateDataTableFromSettings, as Rows.Add expects.
    /// </summary>
    private List<object> GetCellContents(DocumentContainer documentContainer, CSVImportExportSettings settings, LineItemDataRow row)
    {
      var cellContents = new List<object>();

      foreach (var csvConfigForField in settings.FieldSettings.Fields)
      {
        var cellOrFieldValue = GetCellOrFieldValue(csvConfigForField, documentContainer, row);

        cellContents.Add(cellOrFieldValue);
      }

      return cellContents;
    }

    /// <summary>
    /// Feldinhalte holen
    /// </summary>
    /// <param name="documentContainer"></param>
    /// <returns></returns>
    private IList<object> GetFieldContents(DocumentContainer documentContainer, CSVImportExportSettings settings)
    {
      IList<object> cellContents = new List<object>();

      foreach (var csvConfigForField in settings.FieldSettings.Fields)
      {
        var isString = csvConfigForField.FieldType == typeof(string);
        object value;

        // A non-empty DefaultValue is written literally and skips the field lookup.
        if (!string.IsNullOrEmpty(csvConfigForField.DefaultValue))
        {
          value = csvConfigForField.DefaultValue;

          cellContents.Add(value);
        }
        else
        {
          value = _exportFieldHelper.GetValueFromField(documentContainer, csvConfigForField, csvConfigForField.SourceFieldname,  isString, CreateValuesByType, 
            out var recognitionSource, 
            true);
          cellContents.Add(value);
        }
      }

      return cellContents;
    }

    /// <summary>
    /// Public entry point. It creates the helper only if none exists yet and replaces the stored
    /// profile only when a non-null one is given, so a null profile keeps the previous one.
    /// </summary>
    public object GetCellOrFieldValue(CSVImportExportField csvConfigForField, DocumentContainer cont, Profile profile, LineItemDataRow row = null)
    {
      if (csvConfigForField == null) { throw new ArgumentNullException(nameof(csvConfigForField)); }

      if (cont == null) { throw new ArgumentNullException(nameof(cont)); }

      if (_exportFieldHelper == null)
      {
        _exportFieldHelper = new ExportFieldHelperService(profile, cont);
      }

      if (profile != null)
      {
        _profile = profile;
      }

      var value = GetCellOrFieldValue(csvConfigForField, cont, row);

      return value;
    }

    private object GetCellOrFieldValue(CSVImportExportField csvConfigForField, DocumentContainer cont,  LineItemDataRow row)
    {
      object value = null;

      // Null is treated as empty, so the split below gives no names and the single-source branch
      // runs.
      var sourceFields = csvConfigForField.SourceFieldname ?? "";

      // Example: "A; B" splits into "A" and " B", and each name is trimmed in the loop. With zero
      // or one name, the whole untrimmed string is used as is.
      var sourceFieldNames = sourceFields.Split(new[] { ',', ';' }, System.StringSplitOptions.RemoveEmptyEntries);

      if (sourceFieldNames.Length > 1)
      {
        var valuesByRecognitionSource = new Dictionary<RecognitionSource, object>();

        foreach (var sourceFieldName in sourceFieldNames)
        {
          value = _exportFieldHelper.GetCellOrFieldValue(cont, row, csvConfigForField, sourceFieldName.Trim(), CreateValuesByType, 
            out var recognitionSource);

          if (value != null)
          {
            var strValue = value?.ToString() ?? "";

            if (!string.IsNullOrWhiteSpace(strValue))
            {
              // Example: fields A and B both from source Import give "x" and "y"; only "x" is
              // kept. Blank and null values are never stored.
              if (!valuesByRecognitionSource.ContainsKey(recognitionSource))
              {
                // Bei mehreren Quellen, den ersten Wert von der jeweiligen Quelle nehmen
                valuesByRecognitionSource[recognitionSource] = value;
              }
            }
          }
        }

        if (valuesByRecognitionSource.Count == 0)
        {
          return null;
        }
        else if (valuesByRecognitionSource.Count == 1)
        {
          // Falls wir von 1 Quelle Werte haben, diese nehmen
          return valuesByRecognitionSource.FirstOrDefault().Value;
        }

        // Bei mehreren Quellen, nimm die höchpriora Quelle
        var orderedRecognitionSources = _profile.GetCustomSettingValues(ProfileCustomSettingConstants.OrderedRecognitionSourcesByPriority, RecognitionSourceExtension.GetDefaultOrderedRecognitionSource());

        // Names that do not parse as RecognitionSource are skipped; if no listed source has a
        // value, the first collected value is returned.
        foreach (var recognitionSourceStr in orderedRecognitionSources)
        {
          // Example: collected {Import: "X", ImportGlobalNetzwerk: "Y"} with priority list
          // ["ImportGlobalNetzwerk", "Import"] returns "Y".
          if (System.Enum.TryParse(recognitionSourceStr, out RecognitionSource recognitionSource))
          {
            if (valuesByRecognitionSource.TryGetValue(recognitionSource, out var prioritizedValue))
            {
              _log.InfoFormatOrConsole($"Select {prioritizedValue} by {recognitionSource} out of {sourceFields}");
              return prioritizedValue;
            }
          }
        }

        return valuesByRecognitionSource.First().Value;
      }
      else
      {
        // The recognition source is not needed when only one source field is configured.
        value = _exportFieldHelper.GetCellOrFieldValue(cont, row, csvConfigForField, sourceFields, CreateValuesByType, out var _);

        var strValue = value?.ToString() ?? "";

        // A blank result falls back to the document property whose key equals the full
        // source-field string.
        if (string.IsNullOrWhiteSpace(strValue) && cont.PropertyCollection.ContainsKey(sourceFields))
        {
          DocumentProperty prop = cont.PropertyCollection[sourceFields];

          value = prop.Value;
        }
      }

      return value;
    }

    /// <summary>
    /// Columns follow field order and are named from DestinationFieldname. Two fields with the same
    /// resulting name make DataTable reject the second column.
    /// </summary>
    private DataTable CreateDataTableFromSettings(CSVImportExportSettings settings, string whitespaceReplaceString)
    {
      var dataTable = new DataTable();

      foreach (var csvConfigForField in settings.FieldSettings.Fields)
      {
        string csvFriendlyName = CsvColumnNameHelper.GetCsvFriendlyName(csvConfigForField.DestinationFieldname, whitespaceReplaceString);
        if (CreateValuesByType)
        {
          dataTable.Columns.Add(csvFriendlyName, csvConfigForField.FieldType);
        }
        else
        {
          dataTable.Columns.Add(csvFriendlyName);
        }
      }
      return dataTable;
    }
  }
}
