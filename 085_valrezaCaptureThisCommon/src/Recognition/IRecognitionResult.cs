/*
 * Extends the simple recognition result with a Guid identifier, recognition type, linked OCR item,
 * and read-only array name and index.
 */
using System;
using valreza.AF.Common.PageOcr;

namespace valreza.CaptureThis.Common.Recognition
{
    public interface IRecognitionResult : ISimpleRecognitionResult
    {
        Guid Identifier { get; set; }
        RecognitionType RecognitionType { get; set; }
        OcrItem LinkedOcrItem { get; set; }

        string ArrayName { get; }
        int ArrayIndex { get; }
        void Set(object internalValue);
    }
}
