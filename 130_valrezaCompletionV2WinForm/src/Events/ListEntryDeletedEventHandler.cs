/*
 * Handler signature for IDatabaseSearchFormWithGrid.ListEntryDeleted, carrying
 * ListEntryDeletedEventArgs.
 */
namespace valreza.CompletionV2.WinForm.Events;

public delegate void ListEntryDeletedEventHandler(object sender, ListEntryDeletedEventArgs e);
