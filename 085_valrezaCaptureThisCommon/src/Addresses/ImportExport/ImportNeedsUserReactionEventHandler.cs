namespace valreza.CaptureThis.Common.Addresses.ImportExport
{
    /// <summary>
    /// The import needs user reaction event handler.
    /// </summary>
    /// <param name="sender">
    /// The sender.
    /// </param>
    /// <param name="e">
    /// The e.
    /// </param>
    public delegate void ImportNeedsUserReactionEventHandler(object sender, ImportNeedsUserReactionEventArgs e);
}
