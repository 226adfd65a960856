using valreza.AF.Common.PageOcr;
using valreza.OcrRecognition;

namespace valreza.Workflow.Services.Stations.Ocr
{
    /// <summary>
    /// The result file of one OCR engine (or the merge of several) for one document file.
    /// </summary>
    public class OcrRecognitionResult
    {
        public OcrRecognitionResult(OcrType ocrType, OcrRecognitionConfig config, byte[] result)
        {
            OcrType = ocrType;
            Config = config;
            Result = result;
        }

        public OcrType OcrType { get; }

        /// <summary>The settings the engine ran with; null for the merged result.</summary>
        public OcrRecognitionConfig Config { get; }

        public byte[] Result { get; }

        /// <summary>The result is the text layer of a PDF rather than the OCR of its image.</summary>
        public bool IsTextbased { get; set; }
    }
}
