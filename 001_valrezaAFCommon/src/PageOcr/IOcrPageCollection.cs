/*
 * Holds one file's OCR result for an engine type, with pages enumerable or fetched by number.
 */
using System.Collections.Generic;

namespace valreza.AF.Common.PageOcr
{
    public interface IOcrPageCollection
    {
        OcrType OcrType { get; }

        int PageCount { get; }

        string Filename { get; }

        IEnumerable<IOcrPage> OcrPages { get; }

        IOcrPage GetPage(int pageNo);
    }
}
