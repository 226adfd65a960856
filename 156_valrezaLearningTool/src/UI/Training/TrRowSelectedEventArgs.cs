/*
 * Carries the line-item table and the selected row as an immutable pair, so a handler of a
 * row-selection event can read both.
 */
using System;

using valreza.CaptureThis.Common.Recognition.LineItems;


namespace valreza.LearningTool.UI.Training
{
  public class TrRowSelectedEventArgs : EventArgs
  {
    #region private fields

    private readonly LineItemDataRow _row;
    private readonly LineItemDataTable _table;

    #endregion private fields

    /// <summary>
    /// Stores the references as passed, with no null checks.
    /// </summary>
    public TrRowSelectedEventArgs(LineItemDataTable table, LineItemDataRow row)
    {
      _row = row;
      _table = table;
    }

    #region properties

    public LineItemDataRow Row => _row;

    public LineItemDataTable Table => _table;

    #endregion properties
  }
}
