namespace valreza.CompletionV2.WinForm.Controls;

/// <summary>
/// Where a value was found; None is the first member and the default.
/// </summary>
public enum ValueFoundType
{
    /// <summary>
    /// Not Found
    /// </summary>
    None,
    /// <summary>
    /// Completion
    /// </summary>
    Completion,
    /// <summary>
    /// Recognition
    /// </summary>
    Recognition,
}
