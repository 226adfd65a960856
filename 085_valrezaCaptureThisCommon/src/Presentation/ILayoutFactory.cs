namespace valreza.CaptureThis.Common.Presentation
{
    /// <summary>
    /// Dieses Interface muss implementier werden,
    /// um Layouts zu erzeugen
    /// </summary>
    public interface ILayoutFactory
    {
        /// <summary>
        /// Builds a layout from raw argument strings.
        /// </summary>
        LayoutContainer Create(string[] args);
    }
}
