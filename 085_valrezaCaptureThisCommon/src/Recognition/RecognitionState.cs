namespace valreza.CaptureThis.Common.Recognition
{
    /// <summary>
    /// Implicit values from 0; this differs from RecognitionRequestState, so the two must not be
    /// cast into each other.
    /// </summary>
    public enum RecognitionState
    {
        Nothing, 
        Ocr,
        OcrAndRecognition,
        // used by the recognition engine (106)
        Finished = 1300
    }
}
