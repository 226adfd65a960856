using valreza.CaptureThis.Common.Recognition;
using System.Drawing;

namespace valreza.CompletionV2.WinForm.BaseControls;

/// <summary>
/// interface for export
/// </summary>
public interface IExportFieldControl
{
    /// <summary>
    /// Gets the field ID.
    /// </summary>
    int FieldId { get; }
    /// <summary>
    /// Gets the completion text.
    /// </summary>
    /// <value>
    /// The completion text.
    /// </value>
    string CompletionText { get; }
    /// <summary>
    /// Gets the completion internal value.
    /// </summary>
    /// <value>
    /// The completion internal value.
    /// </value>
    object CompletionInternalValue { get; }
    /// <summary>
    /// Gets the validity.
    /// </summary>
    /// <value>
    /// The validity.
    /// </value>
    ValidityContainer Validity { get; }

    /// <summary>
    /// Gets the region on image.
    /// </summary>
    /// <value>
    /// The region on image.
    /// </value>
    Rectangle RegionOnImage { get; }
    /// <summary>
    /// Gets the page.
    /// </summary>
    /// <value>
    /// The page.
    /// </value>
    int Page { get; }
    /// <summary>
    /// Gets a value indicating whether this <see cref="IExportFieldControl"/> is initialized.
    /// </summary>
    /// <value>
    ///   <c>true</c> if initialized; otherwise, <c>false</c>.
    /// </value>
    bool Initialized { get; }
}
