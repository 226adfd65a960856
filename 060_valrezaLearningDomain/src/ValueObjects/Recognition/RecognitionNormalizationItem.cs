/*
 * Wraps one OCR item together with the recognition source it came from, an optional learning field
 * id, normalized texts keyed by field type id, and nested items. The learning field id is fixed at
 * construction, with 0 when none is given, and FullDetails shows it only when it is positive.
 */
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using System;
using System.Collections.Generic;

namespace valreza.Learning.Domain.ValueObjects.Recognition
{
    public class RecognitionNormalizationItem
    {
        private readonly int _learningFieldId;

        public OcrItem OcrItem { get; set; }

        public RecognitionSource RecognitionSource { get; set; }

        public int LearningFieldId => _learningFieldId;

        public RecognitionNormalizationItem(OcrItem ocrItem, RecognitionSource recognitionSource)
            : this(ocrItem, recognitionSource, 0)
        {
        }

        public Dictionary<int, string> NormalizedTextByFieldTypeId { get; set; } = new Dictionary<int, string>();

        public List<RecognitionNormalizationItem> InnerItems { get; } = new List<RecognitionNormalizationItem>();

        public RecognitionNormalizationItem(OcrItem ocrItem, RecognitionSource recognitionSource, int learningFieldId)
        {
            _learningFieldId = learningFieldId;
            // A null OCR item is rejected at construction; the source gets no null check.
            OcrItem = ocrItem ?? throw new ArgumentNullException(nameof(ocrItem));
            RecognitionSource = recognitionSource;
        }

        /// <summary>
        /// Takes the source and the learning field id from the recognition result. That result must
        /// not be null, since its members are read before the body runs.
        /// </summary>
        public RecognitionNormalizationItem(OcrItem ocrItem, RecognitionResult recognitionResult)
            : this(ocrItem, recognitionResult.RecognitionSource, recognitionResult.LearningFieldId)
        {
        }

        public override string ToString()
        {
            return FullDetails;
        }

        public string FullDetails
        {
            get
            {
                var result = string.Format("{0} Source: {1}", OcrItem, RecognitionSource.GetShortSymbol("?"));

                // Zero or negative ids are left out, so an item built without one shows only the
                // OCR item and its source.
                if (LearningFieldId > 0)
                {
                    result += string.Format(" LearningFieldId: {0}", LearningFieldId);
                }

                return result;
            }
        }
    }
}
