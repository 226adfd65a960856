/*
 * Event data for a close button click, carrying the column name and the last selected OcrItem as
 * passed by whoever raises the event.
 */
using valreza.AF.Common.PageOcr;
using System;

namespace valreza.CaptureThis.Common.Presentation
{
  public class CloseButtonClickedEventArgs : EventArgs
  {
    private OcrItem lastSelectedItem;
    private string columnName;

    /// <summary>
    /// Both values are stored as given and stay writable through the properties.
    /// </summary>
    public CloseButtonClickedEventArgs(string columnName, OcrItem lastSelectedItem)
      : base()
    {
      this.lastSelectedItem = lastSelectedItem;
      this.columnName = columnName;
    }

    public OcrItem LastSelectedItem { get => lastSelectedItem; set => lastSelectedItem = value; }
    public string ColumnName { get => columnName; set => columnName = value; }
  }
}
