using valreza.AF.Presentation;
using valreza.CompletionV2.WinForm.BaseControls;
using System;
using System.Windows.Forms;

namespace valreza.CompletionV2.WinForm.Base.BaseControls;

/// <summary>
/// Restrikives Interface, das nur den einfachsten Zugriff zulaesst
/// </summary>
public interface ILineItemCompletionControl : ILineItemCompletionControl4Validation, IDisposable, CanReactOnDoctypeChanged
{
    /// <summary>
    /// liefert die Guid der aktuell selektierten Zeile
    /// </summary>
    /// <returns></returns>
    Guid CurrentSelectedRowGuid();

    /// <summary>
    /// Prüft, ob alle Werte in der CompletionGrid auf der gesamten Spalte (Varianteneingabe) den gleichen Text beinhalten
    /// </summary>
    /// <param name="name"></param>
    /// <param name="ignoreNewRow"></param>
    bool AllColumnValuesEqual(string name, bool ignoreNewRow=true);

}

/// <summary>
/// Wird von der Validierung verwendet
/// </summary>
public interface ILineItemCompletionControl4Validation : ICanBeValidated, IUserControl
{
    /// <summary>
    /// Table currently behind the grid.
    /// </summary>
    CaptureThis.Common.Recognition.LineItems.LineItemDataTable LineItemTable { get; }
    /// <summary>
    /// Gets the linked table or null, if the table is only unlinked
    /// </summary>
    Learning.Domain.Entities.Recognition.LineItems.LineItemTable LinkedTable { get; set; }

    /// <summary>
    /// Creates a new, empty table with the grid's column layout.
    /// </summary>
    CaptureThis.Common.Recognition.LineItems.LineItemDataTable CreateDataTable();
    /// <summary>
    /// Speichert die Inhalte des Controls in die Lineitemtabelle. Gibt diese zurueck
    /// </summary>
    /// <returns></returns>
    CaptureThis.Common.Recognition.LineItems.LineItemDataTable Save();

    /// <summary>
    /// Rebuilds the grid rows from the table; disableValidations skips validation while filling,
    /// for example during load.
    /// </summary>
    void ModelToRows(bool disableValidations = false);

    /// <summary>
    /// Cell holding the caret, or null when no cell is selected.
    /// </summary>
    CompletionTextBoxCell CurrentCompletionCell { get; }
}
