using System.Windows.Forms;

namespace valreza.CompletionV2.WinForm.BaseControls;

/// <summary>
/// needed for mocking search form in tests
/// </summary>
public interface ISearchForm
{
    /// <summary>
    /// Text the search starts with and, after closing, the text entered.
    /// </summary>
    string SearchText { get; set; }
    /// <summary>
    /// Result the caller checks after ShowDialog to tell a pick from a cancel.
    /// </summary>
    DialogResult DialogResult { get; set; }
    /// <summary>
    /// Lets the caller place the dialog before showing it.
    /// </summary>
    FormStartPosition StartPosition { get; set; }

    /// <summary>
    /// Shows the dialog modally; the call returns only after it is closed.
    /// </summary>
    DialogResult ShowDialog();
    /// <summary>
    /// Moves an open dialog in front of other windows.
    /// </summary>
    void BringToFront();
}
