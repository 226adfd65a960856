/*
 * Static wrappers marked obsolete that forward to LineItemDataTableFactory. One builds a data
 * table from a table structure through a new factory instance, and the other fills fixed column
 * values through the factory's static method.
 */
using valreza.CaptureThis.Common.Recognition.LineItems;
using valreza.Data;
using System;

namespace valreza.Learning.Domain.Entities.Recognition.LineItems
{
  /// <summary>
  /// use LineItemDataTableFactory
  /// </summary>

  [Obsolete("use LineItemDataTableFactory")]
  public class LineItemTableHelper
  {
    public static LineItemDataTable CreateDataTableByStructure(LineItemTable linkedLineItemTable)
    {
      // A null structure throws here, before any factory is created.
      if (linkedLineItemTable == null)
        throw new ArgumentNullException("linkedLineItemTable");

      //Zur Vereinfachung wechseln wir die Klasse
      LineItemDataTableFactory factory = new LineItemDataTableFactory();
      LineItemDataTable liTable = factory.CreateDataTableByStructure(linkedLineItemTable);
      return liTable;
    }

    /// <summary>
    /// Called by IsDataRow in LineItemDataRowExtension for every row it checks.
    /// </summary>
    public static void FillColumnByFixedValues(LineItemTable lineItemTable, LineItemDataRow lineItemDataRow)
    {
      LineItemDataTableFactory.FillColumnByFixedValues(lineItemTable, lineItemDataRow);
    }

  }

}
