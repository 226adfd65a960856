namespace valreza.CaptureThis.Common.Presentation
{
    /// <summary>
    /// Eine Interface bei einer DropDownAction, welche als Wert in einen DropDown angezeigt wird
    /// </summary>
    public interface IDropDownAction
    {
        /// <summary>
        /// Text shown as the drop-down entry.
        /// </summary>
        string Text { get; }
    }
}
