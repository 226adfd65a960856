/*
 * Defines tab selection, by page or first tab, and a page exposing its parent control.
 */
namespace valreza.CompletionV2.WinForm.BaseControls;

public interface ICompletionTabControl
{
    void SelectTabPage(ICompletionTabPage tabPage);
    void SelectFirstTab();
}

public interface ICompletionTabPage
{
    System.Windows.Forms.Control Parent { get; }
}
