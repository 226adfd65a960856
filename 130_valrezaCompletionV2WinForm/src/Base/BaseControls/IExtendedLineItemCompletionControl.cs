using valreza.CaptureThis.Common.Doctypes;
using valreza.CaptureThis.Common.Lookup.Completion;
using valreza.CaptureThis.Common.Recognition;
using valreza.CompletionV2.WinForm.BaseControls;
using System.Collections.Generic;

namespace valreza.CompletionV2.WinForm.Base.BaseControls;

/// <summary>
/// Line-item grid that also behaves as an extended completion control, so it can be loaded,
/// validated and filled by add-ins like a field.
/// </summary>
public interface IExtendedLineItemCompletionControl : IExtendedCompletionControl, ILineItemCompletionControl
{
    /// <summary>
    /// Add-in handlers notified of events on the grid.
    /// </summary>
    List<valreza.CompletionV2.WinForm.Programmability.ICompletionEvents> CompletionEvents { get; }

    /// <summary>
    /// defines the input mode the document is recognized with
    /// </summary>
    DocumentInputType DocumentInputType { get; set; }

    /// <summary>
    /// sets the value of the given column in the current row
    /// </summary>
    /// <param name="value"></param>
    /// <param name="columnName"></param>
    void SetValueInCurrentCell(object value, string columnName);

    /// <summary>
    /// Parameterless context
    /// </summary>
    void ClearSelection();

    /// <summary>
    /// The LineItem-Table-Id of this Line Item Table 
    /// It is set to "Null" (Default Value in Master Data DB) when the Line Item Table is newly created
    /// Only for export_import documents the table id is needed
    /// </summary>
    int LineItemTableId { get; set; }

    /// <summary>
    /// Setzt den Internal-Value (und erzeugt / updatet den Text) der Completion-Grid-Cell, d.h. der
    /// Value wird in den Zellen der Spalten vorgehalten. Wenn beim Aufruf "null" uebergeben wird, wird der Internal-Value und/oder der Text auf leer gesetzt.
    /// </summary>
    /// <param name="fieldId">nur zum Identifizieren der Spalte</param>
    /// <param name="internalValue"></param>
    /// <param name="state"></param>
    /// <param name="rowId">-1: bedeutet current row</param>
    /// <param name="lookupViewResult">value for filling additional fields</param>
    void SetFieldValue(int fieldId, object internalValue, ValidityContainer state = null, int rowId = -1,
        LookupViewResultForCompletion lookupViewResult = null);

    /// <param name="fieldId"></param>
    /// <param name="rowId"></param>
    /// <returns></returns>
    object GetFieldValue(int fieldId, int rowId = -1);

    /// <summary>
    /// Gets the cell.
    /// </summary>
    /// <param name="fieldId">The field id.</param>
    /// <param name="rowId">The row id.</param>
    /// <returns></returns>
    ICompletionCell GetCell(int fieldId, int rowId = -1);

    /// <summary>
    /// Number of rows in the grid; any new-row placeholder handling depends on the implementer.
    /// </summary>
    int GetRowCount();
}
