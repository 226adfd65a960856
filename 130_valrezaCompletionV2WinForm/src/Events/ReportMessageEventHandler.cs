/*
 * Delegate taking a sender and ReportMessageEventArgs, for message-reporting handlers.
 */
namespace valreza.CompletionV2.WinForm.Events;

public delegate void ReportMessageEventHandler(object sender, ReportMessageEventArgs e);
