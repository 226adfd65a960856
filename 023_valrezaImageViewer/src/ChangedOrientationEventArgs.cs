namespace valreza.ImageViewer
{
    public delegate void ChangedOrientationEventHandler(object sender, ChangedOrientationEventArgs e);

    /// <summary>
    /// Raised when the twips setting changes; args carry the new flag.
    /// </summary>
    public delegate void ConvertTwipsChangedEventHandler(object sender, ConvertTwipsChangedEventHandlerArgs args);
}
