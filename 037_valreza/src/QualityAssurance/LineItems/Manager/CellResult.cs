/*
 * Holds the outcome of comparing one cell: the column, the recognized text, the completed text,
 * whether they matched, and where the recognition came from. The class is serializable, so it can
 * be written along with the results that contain it.
 */
using System;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.QualityAssurance.LineItems.Manager
{
    [Serializable]
    public class CellResult
    {
        public string Columnname { get; set; }
        public string RecognizedText { get; set; }
        public string CompletedText { get; set; }
        public ValidityContainer Validity { get; set; }
        public string ArchiveId { get; set; }
        public int Index { get; set; }
        public bool Equal { get; set; }
        public OcrType OcrSource { get; set; }
        public RecognitionSource RecognitionSource { get; set; }
        public int TrainedLineItemId { get; set; }
        /// <summary>
        /// Lists every property except Index, so cells that differ only by index print identically.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Columnname: {0}, RecognizedText: {1}, CompletedText: {2}, ValidityState: {3}, ArchiveId: {4}, Equal: {5}, OcrSource: {6}, RecognitionSource: {7}, TrainedLineItemId: {8}", Columnname, RecognizedText, CompletedText, Validity, ArchiveId, Equal, OcrSource, RecognitionSource, TrainedLineItemId);
        }
    }
}
