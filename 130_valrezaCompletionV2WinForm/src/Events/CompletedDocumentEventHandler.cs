/*
 * Delegate taking a sender and CompletedDocumentEventArgs, for completed-document notifications.
 */
namespace valreza.CompletionV2.WinForm.Events;

public delegate void CompletedDocumentEventHandler(object sender, CompletedDocumentEventArgs e);
