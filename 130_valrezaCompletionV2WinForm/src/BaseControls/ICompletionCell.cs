using valreza.CaptureThis.Common.Recognition;
using valreza.Learning.Domain.ValueObjects.ValueLists;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace valreza.CompletionV2.WinForm.BaseControls;

/// <summary>
/// Interface for completion grid cells
/// </summary>
public interface ICompletionCell
{
    /// <summary>
    /// Displayed text; it can differ from InternalValue, for example for formatted numbers.
    /// </summary>
    string TextValue { get; set; }

    /// <summary>
    /// Typed value stored in the cell; it is the value saved and validated.
    /// </summary>
    object InternalValue { get; set; }

    /// <summary>
    /// InternalValue as a decimal, null when the cell holds no number.
    /// </summary>
    decimal? InternalDecimal { get; }

    /// <summary>
    /// the value list item that corresponds to the filled cell value
    /// </summary>
    ValueRow InternalValueRow { get; }

    /// <summary>
    /// Area on the page image the value was read from.
    /// </summary>
    Rectangle Region { get; set; }
    /// <summary>
    /// Page of the image the Region refers to.
    /// </summary>
    int Page { get; set; }
    /// <summary>
    /// Current recognition or validation state of the cell.
    /// </summary>
    ValidityContainer Validity { get; set; }
    /// <summary>
    /// Field the column is bound to.
    /// </summary>
    string FieldName { get; }
    /// <summary>
    /// Column position of the cell inside its row.
    /// </summary>
    int ColumnIndex { get; }
    /// <summary>
    /// True when the cell holds no value.
    /// </summary>
    bool IsEmpty { get; }

    /// <summary>
    /// Copies value, state and position from another cell; the bool tells whether anything changed.
    /// </summary>
    bool Set(ICompletionCell otherCell);

    /// <summary>
    /// Sets the value and derives the text from it; returns whether the cell changed.
    /// </summary>
    bool Set(object internalValue, List<string> alternatives, ValidityContainer validity = null);

    /// <summary>
    /// Sets text and value separately, for when the displayed text must not be derived from the
    /// value.
    /// </summary>
    bool Set(string text, object internalValue, List<string> alternatives, ValidityContainer validity = null);

    /// <summary>
    /// Also records the image region the value was taken from.
    /// </summary>
    bool Set(
        string text, object internalValue, ValidityContainer validity,
        Rectangle region, List<string> alternatives);

    /// <summary>
    /// Clears the value, text and state.
    /// </summary>
    void Reset();

    /// <summary>
    /// the .net value type of the cell
    /// </summary>
    Type ValueType { get; set; }

    /// <summary>
    /// Grid row the cell belongs to.
    /// </summary>
    DataGridViewRow OwningRow { get; }

    /// <summary>
    /// Hover text, used for example to show validation messages.
    /// </summary>
    string ToolTipText { get; set; }

    /// <summary>
    /// Alternatives for internal value, needed for EQS
    /// </summary>
    List<string> Alternatives { get; set; }
}
