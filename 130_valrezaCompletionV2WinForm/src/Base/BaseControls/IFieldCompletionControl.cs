using valreza.CompletionV2.WinForm.BaseControls;
using valreza.Learning.Domain.Entities.Recognition;
using System.Collections.Generic;
using System.Drawing;

namespace valreza.CompletionV2.WinForm.Base.BaseControls;

/// <summary>
/// Single-value field control; it links to one Field and reacts to doctype changes.
/// </summary>
public interface IFieldCompletionControl : IExtendedCompletionControl, CanReactOnDoctypeChanged
{
    /// <summary>
    /// User readable field name
    /// </summary>
    string FieldName { get; }
    /// <summary>
    /// Internal name used for assigning real document data (name of the DocumentField like "DocumentField.SenderZip.Administrative")
    /// </summary>
    string InternalNameOfField { get; }

    /// <summary>
    /// Text as shown to the user.
    /// </summary>
    string CompletionText { get; }

    /// <summary>
    /// Typed value behind the text; it is what gets saved and validated.
    /// </summary>
    object CompletionInternalValue { get; }

    /// <summary>
    /// Area on the page image where the value was found.
    /// </summary>
    Rectangle ValueRegion { get; }

    /// <summary>
    /// Page index that ValueRegion refers to.
    /// </summary>
    int ValuePage { get; }

    /// <summary>
    /// Master-data field the control is bound to; it is set after creation when the layout assigns
    /// fields.
    /// </summary>
    Field LinkedField { get; set; }

    /// <summary>
    /// Add-in handlers notified of events on this field.
    /// </summary>
    List<valreza.CompletionV2.WinForm.Programmability.ICompletionEvents> CompletionEvents { get; }
    /// <summary>
    /// Validation Info Text, the InfoText is set from outside and not by the control itself
    /// The control may show this InfoText of (in addition) to its own validation/mandatory problems
    /// </summary>
    string ValidationInfoText { get; set; }
    /// <summary>
    /// Deactivates the input field of the control. Allows e.g. for example to disable manual settings and typings
    /// into physically displayed fields such as TextBox, NumericUpDown, ComboBox... while maintaining the possibility
    /// for typings by external changes e.g. AutoFill and OCR_FindValue which might set values into the input field.
    /// </summary>
    /// <param name="disable"></param>
    /// <param name="force"></param>
    void DisableForCompletion(bool disable, bool force = false);

    /// <summary>
    /// False after DisableForCompletion has disabled manual input; values can still be set from
    /// code.
    /// </summary>
    bool AreInputControlsEnabled { get; }
}
