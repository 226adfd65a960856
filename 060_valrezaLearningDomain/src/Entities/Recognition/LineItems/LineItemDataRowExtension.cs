/*
 * Extension methods for line item rows. They decide whether a row is a data row, and give a row
 * with no type the table's "Data" type. They also drop rows whose "IgnoreInExport" cell reads as
 * true, either from a plain row list or from every line item table of a document container. Both
 * removal overloads use IgnoreRow for the per-row test. They collect the matches first and remove
 * them in a second loop, so the collection is never changed while it is being enumerated. Any
 * exception is logged and not rethrown.
 */
using valreza.AF.Common.Converter;
using valreza.AF.Common.Logging;
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Data;
using valreza.Learning.Domain.Entities.Recognition.LineItems;
using valreza.Workflow.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Domain.Entities.Recognition.LineItems
{
  public static class LineItemDataRowExtension
  {
    #region Logging
    /// <summary>
    /// Receives the exceptions that both RemoveIgnoredRows overloads catch and do not rethrow.
    /// </summary>
    private static readonly ILog _log = LogManager.GetLogger(typeof(LineItemDataRowExtension));
    #endregion
    /// <summary>
    /// Changes the row as a side effect. A row with a type id of zero or less, or a blank internal
    /// type name, gets the table's "Data" type if the table has one. For example, a row with
    /// LineItemTypeId 0 in a table that has a "Data" type becomes a data row and returns true. If
    /// the table has no such type, the name stays blank and the method returns false.
    /// </summary>
    public static bool IsDataRow(this LineItemDataRow row, LineItemTable lineItemTable)
    {
      if (row.LineItemTypeId <= 0 || string.IsNullOrWhiteSpace(row.InternalNameOfLineItemType))
      {
        LineItemType lineItemType = lineItemTable.Types.FirstOrDefault(x => x.InternalName == "Data");
        if (lineItemType != null)
        {
          row.LineItemTypeId = lineItemType.Id;
          row.InternalNameOfLineItemType = lineItemType.InternalName;
        }
      }
      // Fixed column values are filled on every row passed in, data row or not, before the result
      // is decided.
      LineItemTableHelper.FillColumnByFixedValues(lineItemTable, row);
      return row.InternalNameOfLineItemType == "Data";
    }

    /// <summary>
    /// An empty list returns false and touches nothing. The result is true as soon as one row has
    /// been removed, even if a later step throws.
    /// </summary>
    public static bool RemoveIgnoredRows(this List<LineItemDataRow> rows)
    {
      bool retval = false;

      if (rows.Any())
      {
        try
        {
          // The column is looked up only on the first row's table, and its name is then used to
          // test every row in the list.
          LineItemDataTable dataTable = rows[0].DataTable;
          LineItemDataColumn dataColumn = dataTable.GetColumnByInternalNameOrName("IgnoreInExport");
          // If the table has no such column, nothing is removed and the method returns false.
          if (dataColumn != null)
          {
            List<LineItemDataRow> rowsToRemove = new List<LineItemDataRow>();
            // First find rows to remove
            foreach (LineItemDataRow dataRow in rows)
            {
              // row can be removed, if "IgnoreInExport" column value is true
              if (dataRow.IgnoreRow(dataColumn.ColumnName))
              {
                rowsToRemove.Add(dataRow);
              }
            }
            // Remove
            foreach (LineItemDataRow dataRow in rowsToRemove)
            {
              retval = true;
              rows.Remove(dataRow);
            }
          }
        }
        catch (Exception ex)
        {
          _log.Error(ex);
        }
      }

      return retval;
    }

    /// <summary>
    /// Works like the list overload, but looks up the column separately in each table of
    /// LineItemData. One exception stops the walk over the remaining tables.
    /// </summary>
    public static bool RemoveIgnoredRows(this DocumentContainer documentContainer)
    {
      bool retval = false;

      try
      {
        foreach (LineItemDataTable dataTable in documentContainer.LineItemData.Values)
        {
          LineItemDataColumn dataColumn = dataTable.GetColumnByInternalNameOrName("IgnoreInExport");
          if (dataColumn != null)
          {
            List<LineItemDataRow> rowsToRemove = new List<LineItemDataRow>();
            // First find rows to remove
            foreach (LineItemDataRow dataRow in dataTable.Rows)
            {
              // row can be removed, if "IgnoreInExport" column value is true
              if (dataRow.IgnoreRow(dataColumn.ColumnName))
              {
                rowsToRemove.Add(dataRow);
              }
            }
            // Remove
            foreach (LineItemDataRow dataRow in rowsToRemove)
            {
              retval = true;
              dataTable.Rows.Remove(dataRow);
            }
          }
        }
      }
      catch (Exception ex)
      {
        _log.Error(ex);
      }

      return retval;
    }

    /// <summary>
    /// A null row, a missing cell or blank text all give false. Otherwise the lower-cased text is
    /// converted with false as the fallback, and only a result of exactly true marks the row as
    /// ignored.
    /// </summary>
    public static bool IgnoreRow(this LineItemDataRow lineItemDataRow, string ignoreInExportLineitemDataColumn)
    {
      var cell = lineItemDataRow?.GetOrCreateCell(ignoreInExportLineitemDataColumn);
      if (cell != null && !string.IsNullOrWhiteSpace(cell.Text))
      {
        string text = cell.Text.ToLower();
        if (BooleanConverter.ToBooleanNull(text, false) == true)
        {
          return true;
        }
      }
      return false;
    }
  }
}
