namespace valreza.CaptureThis.Common.Recognition
{
    /// <summary>
    /// What kind of value a recognition result holds, by the internal name of its field.
    /// </summary>
    public static class SimpleRecognitionResultExtensions
    {
        public static bool IsAmountResult(this ISimpleRecognitionResult recognitionResult)
        {
            return InternalNameFieldMapper.IsAmount(recognitionResult.InternalNameOfField);
        }

        public static bool IsDateResult(this ISimpleRecognitionResult recognitionResult)
        {
            return InternalNameFieldMapper.IsDate(recognitionResult.InternalNameOfField);
        }
    }
}
