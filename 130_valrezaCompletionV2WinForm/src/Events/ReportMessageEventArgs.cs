using System;

namespace valreza.CompletionV2.WinForm.Events;

/// <summary>
/// Arguments of <see cref="ReportMessageEventHandler"/>: a message for the UI.
/// </summary>
public class ReportMessageEventArgs : EventArgs
{
    public ReportMessageEventArgs(string message, bool isError, bool showTextbox)
    {
        Message = message;
        IsError = isError;
        ShowTextbox = showTextbox;
    }

    public string Message { get; private set; }

    public bool IsError { get; private set; }

    public bool ShowTextbox { get; private set; }
}
