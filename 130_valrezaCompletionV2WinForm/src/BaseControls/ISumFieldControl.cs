using valreza.CaptureThis.Common.Recognition;
using System;

namespace valreza.CompletionV2.WinForm.BaseControls;

/// <summary>
/// Interface for sum controls
/// </summary>
public interface ISumFieldControl
{
    /// <summary>
    /// Reference name that links the sum control to its configured field.
    /// </summary>
    String RefName { get; set; }

    /// <summary>
    /// Label shown next to the sum.
    /// </summary>
    String Caption { get; set; }

    /// <summary>
    /// validation state
    /// </summary>
    ValidityContainer Validity { get; }

    /// <summary>
    /// sets the current text value
    /// </summary>
    /// <param name="value"></param>
    /// <param name="validatedState"></param>
    void SetText(object value, ValidityContainer validatedState);
}
