using System.Collections.Generic;

namespace valreza.OcrRecognition
{
    /// <summary>The settings of one OCR run that the engines read.</summary>
    public class OcrRecognitionConfig
    {
        /// <summary>Pages to recognise at most; 0 or less: all.</summary>
        public int MaxPages { get; set; }

        /// <summary>Pages from the start and from the end that are recognised (-1: all); the others are skipped.</summary>
        public int CountOfTopPagesToUse { get; set; } = -1;
        public int CountOfBottomPagesToUse { get; set; } = -1;

        /// <summary>Engine settings by name, e.g. PDFProcessingMode or GdPictureTrainedDataPath.</summary>
        public Dictionary<string, string> CustomSettings { get; set; } = new Dictionary<string, string>();

        /// <summary>A failed OCR run does not fail the document.</summary>
        public bool IgnoreOCRFail { get; set; }
    }
}
