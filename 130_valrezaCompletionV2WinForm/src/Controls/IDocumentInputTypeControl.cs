using valreza.Learning.Domain.Entities.Recognition;

namespace valreza.CompletionV2.WinForm.Controls;

/// <summary>
/// Control for the input mode the document is recognized with.
/// </summary>
public interface IDocumentInputTypeControl : Base.BaseControls.IExtendedCompletionControl
{
    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="IDocumentInputTypeControl"/> is initialized.
    /// </summary>
    /// <value>
    ///   <c>true</c> if initialized; otherwise, <c>false</c>.
    /// </value>
    bool Initialized { get; set; }

    /// <summary>
    /// Gets the field.
    /// </summary>
    /// <returns></returns>
    Field GetField();

    /// <summary>
    /// Declared here as well so the layout can call it through this interface when the doctype
    /// changes.
    /// </summary>
    void OnDoctypeChanged();
}
