using valreza.OcrRecognition;

namespace valreza.Workflow.Services.Stations.Ocr
{
    /// <summary>
    /// One OCR engine that the station runs on a document file, with its settings.
    /// </summary>
    public class OcrRecognitionTask
    {
        private readonly bool _textbased;

        public OcrRecognitionTask(IOcrRecognition ocrRecognition, OcrRecognitionConfig config, bool textbased = false)
        {
            OcrRecognition = ocrRecognition;
            Config = config ?? new OcrRecognitionConfig();
            _textbased = textbased;
        }

        public IOcrRecognition OcrRecognition { get; }

        public OcrRecognitionConfig Config { get; }

        /// <summary>The engine reads the text layer of a PDF (its result counts as text, not image OCR).</summary>
        public bool UseAsTextbased()
        {
            return _textbased;
        }

        public OcrRecognitionResult CreateResult(byte[] result)
        {
            return new OcrRecognitionResult(OcrRecognition.OcrType, Config, result);
        }

        public override string ToString()
        {
            return $"{OcrRecognition.GetType().Name} ({OcrRecognition.OcrType})";
        }
    }
}
