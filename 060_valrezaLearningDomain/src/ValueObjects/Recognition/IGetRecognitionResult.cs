using valreza.CaptureThis.Common.Recognition;

namespace valreza.Learning.Domain.ValueObjects.Recognition
{
    /// <summary>
    /// Lookup by the receiver field's internal name. Callers must handle a null return, which means
    /// no result was found for that field.
    /// </summary>
    public interface IGetRecognitionResult
    {
        /// <summary>
        /// Gets the recognition <see cref="RecognitionResult"/> for the given <paramref name="internalName"/> receiver field.
        /// Returns null if nothing is found.
        /// </summary>
        /// <param name="internalName"></param>
        /// <returns></returns>
        RecognitionResult GetResult(string internalName);
    }
}
