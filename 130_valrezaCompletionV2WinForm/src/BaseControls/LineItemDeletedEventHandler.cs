/*
 * Declares the RowSelectionDelegate handler signature, which receives RowSelectionEventArgs.
 */
namespace valreza.CompletionV2.WinForm.BaseControls;

public delegate void RowSelectionDelegate(object sender, RowSelectionEventArgs e);
