using valreza.AF.Presentation;
using valreza.CaptureThis.Common.Recognition;
using System;

namespace valreza.CompletionV2.WinForm.Controls;

/// <summary>
/// Shows a field value next to a calculated value and their difference.
/// </summary>
public interface ISumDiffControl : IControl, IDisposable
{
    /// <summary>
    /// Reference name linking the control to its configured field.
    /// </summary>
    string RefName { get; set; }

    /// <summary>
    /// Label shown next to the values.
    /// </summary>
    string Caption { get; set; }

    /// <summary>
    /// Internal name of the field the shown value belongs to.
    /// </summary>
    string InternalNameOfField { get; set; }

    /// <summary>
    /// Validation state
    /// </summary>
    ValidityContainer Validity { get; set; }

    /// <summary>
    /// Setzt die Sum Control Nummernfeldern abzüglich den Summe von LineItems und Texten ,
    /// die beim Abzug enthalten werden soll.
    /// </summary>
    void SetText(object fieldValue, object calculatedValue);

    /// <summary>
    /// Same as SetText(object, object), also setting Validity.
    /// </summary>
    void SetText(object fieldValue, object calculatedValue, ValidityContainer validityContainer);

    /// <summary>
    /// Decimal form; a null on either side leaves Difference null.
    /// </summary>
    void SetText(decimal? decimalFieldValue, decimal? calculatedDecimalValue);

    /// <summary>
    /// Decimal form that also sets Validity.
    /// </summary>
    void SetText(decimal? decimalFieldValue, decimal? calculatedDecimalValue, ValidityContainer validityContainer);

    /// <summary>
    /// When true, the control is not filled from field values on initialization.
    /// </summary>
    bool IgnoreInitializationFromFields { get; set; }

    /// <summary>
    /// DecimalFieldValue minus CalculatedDecimalValue, for example 119.00 - 100.00 = 19.00; null
    /// when either side is null.
    /// </summary>
    decimal? Difference { get; }

    /// <summary>
    /// Field value as last set.
    /// </summary>
    decimal? DecimalFieldValue { get; }

    /// <summary>
    /// Calculated value as last set.
    /// </summary>
    decimal? CalculatedDecimalValue { get; }
}
