/*
 * Marks where OCR text came from: text, image or both.
 */
using System;

namespace valreza.AF.Common.PageOcr
{
    [Serializable]
    public enum OcrSource
    {
        Unknown = 0,
        FromText = 1,
        FromImage = 2,
        FromImageAndText = 3
    }
}
