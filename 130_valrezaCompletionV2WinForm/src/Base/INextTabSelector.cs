namespace valreza.CompletionV2.WinForm.Base;

/// <summary>
/// Drives tab navigation for the safe bar: start at the first tab, then step through tabs that are
/// not yet safe.
/// </summary>
public interface INextTabSelector
{
    /// <summary>
    /// Resets navigation to the first tab, so the next SelectNextNonSafeTab search begins from a
    /// known start.
    /// </summary>
    void SelectFirstTab();

    /// <summary>
    /// selects the next non safe tab - this method must be called when the safe bar is clicked.
    /// It returns true if some other tab needs to be selected afterwards
    /// </summary>
    /// <returns></returns>
    bool SelectNextNonSafeTab();
}
