namespace valreza.CaptureThis.Common.CaptureIntelligence
{
    /// <summary>
    /// The format button clicked event handler.
    /// </summary>
    /// <param name="sender">
    /// The sender.
    /// </param>
    /// <param name="e">
    /// The e.
    /// </param>
    public delegate void FormatButtonClickedEventHandler(object sender, FormatButtonClickedEventArgs e);
}
