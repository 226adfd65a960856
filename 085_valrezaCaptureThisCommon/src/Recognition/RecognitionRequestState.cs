/*
 * Names the processing requested for a document; NotRequested and None are aliases of Nothing, so
 * all three are 0.
 */
namespace valreza.CaptureThis.Common.Recognition
{
    public enum RecognitionRequestState
    {
        Nothing,
        Ocr,
        Recognition,
        OcrAndRecognitionIfNotRecognized,
        Fingerprint,
        NotRequested = Nothing,
        // used by the recognition engine (106)
        None = Nothing
    }
}
