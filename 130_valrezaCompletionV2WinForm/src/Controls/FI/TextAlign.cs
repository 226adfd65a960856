namespace valreza.CompletionV2.WinForm.Controls.FI;

/// <summary>
/// Horizontal alignment of text; Left is the default.
/// </summary>
public enum TextAlign
{
    /// <summary>
    /// describes an alignment of text in controls
    /// </summary>
    Left,

    /// <summary>
    /// describes an alignment of text in controls
    /// </summary>
    Center,

    /// <summary>
    /// describes an alignment of text in controls
    /// </summary>
    Right
}
