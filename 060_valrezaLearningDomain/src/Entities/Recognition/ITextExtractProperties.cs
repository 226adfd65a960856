/*
 * Bounds of a text read: a start position and a length to read, and the markers at which reading
 * starts and stops.
 */
namespace valreza.Learning.Domain.Entities.Recognition
{
    /// <summary>
    /// specify properties for textextraction ocr
    /// </summary>
    public interface ITextExtractProperties
    {
        int StartpositionToReadText { get; set; }
        int TextLengthToRead { get; set; }
        string MarkerToStartReading { get; set; }
        string MarkerToStopReading { get; set; }
    }
}
