/*
 * Holds one regex candidate: OcrText is used to find OCR items, and NormalizedText becomes their
 * ModifiedText. Both start out as the same string.
 */
namespace valreza.Learning.Core.Services.SupplierFinder {
    public class PossibleSenderAttribute
    {
        public PossibleSenderAttribute(string text)
        {
            this.OcrText = text;
            this.NormalizedText = text;
        }

        public string OcrText { get; set; }
        public string NormalizedText { get; set; }

        public override string ToString()
        {
            return $"OcrText: {OcrText}, NormalizedText: {NormalizedText}";
        }
    }
}
