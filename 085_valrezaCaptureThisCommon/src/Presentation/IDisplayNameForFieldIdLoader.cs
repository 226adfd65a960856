namespace valreza.CaptureThis.Common.Presentation
{
    /// <summary>
    /// Turns field ids into text for the UI.
    /// </summary>
    public interface IDisplayNameForFieldIdLoader
    {
        /// <summary>
        /// Gets the display name for field id.
        /// </summary>
        /// <param name="fieldId">The field id.</param>
        /// <param name="tableId">The table id (optional).</param>
        /// <returns>The display name of the field, with the given Id and TableId or an error message</returns>
        string GetDisplayName(int fieldId, int? tableId = null);

    }
}
