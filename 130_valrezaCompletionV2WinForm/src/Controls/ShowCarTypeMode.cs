namespace valreza.CompletionV2.WinForm.Controls;

/// <summary>
/// defines which car type levels are shown
/// </summary>
public enum ShowCarTypeMode
{
    /// <summary>
    /// Default mode: only the main car type is shown.
    /// </summary>
    MainTypeOnly = 0,

    /// <summary>
    /// Shows the subtype as well as the main type.
    /// </summary>
    MainAndSubtype = 1,
}
