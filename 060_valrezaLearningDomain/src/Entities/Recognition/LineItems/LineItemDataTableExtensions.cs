/*
 * Resolves the data column that matches a Field, and filters a table's rows down to data rows.
 * GetDataRows applies IsDataRow to each row, which may write the name "Data" back into rows whose
 * type it resolves by id.
 */
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Domain.Entities.Recognition.LineItems
{
  public static class LineItemDataTableExtensions
  {
    /// <summary>
    /// Tries the lookups in a fixed order and stops at the first non-null one: field id, exact
    /// name, exact internal name, then the combined internal-name-or-name lookup with the name and
    /// then with the internal name. Returns null when none match.
    /// </summary>
    public static LineItemDataColumn GetColumn(this LineItemDataTable lineItemDataTable, Field field)
    {
      if (field == null) throw new ArgumentNullException("field");

      LineItemDataColumn dataColumn = lineItemDataTable.GetColumnByFieldId(field.Id) ??
                  lineItemDataTable.GetColumnByName(field.Name) ??
                  lineItemDataTable.GetColumnByInternalName(field.InternalName) ??
                  lineItemDataTable.GetColumnByInternalNameOrName(field.Name) ??
                  lineItemDataTable.GetColumnByInternalNameOrName(field.InternalName);
      return dataColumn;
    }

    /// <summary>
    /// Liefert alle DataRows zurück. Heading und Footer Rows sind damit nicht enthalten.
    /// </summary>
    public static List<LineItemDataRow> GetDataRows(this LineItemDataTable lineItemDataTable, LineItemTable lineItemTable)
    {
      List<LineItemDataRow> dataRows = lineItemDataTable.Rows.Where(delegate (LineItemDataRow row) { return IsDataRow(lineItemTable, row); }).ToList();
      return dataRows;
    }

    /// <summary>
    /// A non-blank internal type name decides the result on its own. Otherwise the type is found by
    /// id. A row whose id matches no type counts as a data row. The name is stored on the row only
    /// when the type is "Data".
    /// </summary>
    public static bool IsDataRow(LineItemTable lineItemTable, LineItemDataRow row)
    {
      if (!string.IsNullOrWhiteSpace(row.InternalNameOfLineItemType))
        return row.InternalNameOfLineItemType == "Data";

      // Finde Id
      LineItemType lineItemType = lineItemTable.Types.FirstOrDefault(x => x.Id == row.LineItemTypeId);
      if (lineItemType == null)
        return true; // Defaultmäßig als Datenzeile merken

      bool isDataRow = lineItemType.InternalName == "Data";
      if (isDataRow)
      {
        row.InternalNameOfLineItemType = "Data";
      }

      return isDataRow;
    }
  }
}
