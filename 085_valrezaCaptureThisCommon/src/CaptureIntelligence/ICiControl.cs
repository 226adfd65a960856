namespace valreza.CaptureThis.Common.CaptureIntelligence
{
    /// <summary>
    /// The interface for used by all CI formula controls
    /// </summary>
    public interface ICiControl
    {
        /// <summary>
        /// Event for the 'Format' button. The status line has to react on it.
        /// </summary>
        event FormatButtonClickedEventHandler FormatButtonClicked;
    }
}
