namespace valreza.AF.Common.PageOcr
{
    /// <summary>
    /// Kennzeichnet einen Leser für eine einzelne OCR-Seite (OcrPlugins und SinglePageResultReader).
    /// </summary>
    public interface ISinglePageResultReader
    {
    }
}
