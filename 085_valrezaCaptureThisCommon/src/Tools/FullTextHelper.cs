using System;
using System.Linq;

using valreza.AF.Common.PageOcr;

namespace valreza.CaptureThis.Common.Tools
{
    /// <summary>
    /// The OCR text of a document for the helper fields FullTextPage1, FullTextLastPage and FullText:
    /// the line text of each page, pages joined by a line break.
    /// </summary>
    public class FullTextHelper
    {
        public string GetFullTextOfFirstPage(MultiPageResultReader ocrResults)
        {
            return GetPageText(ocrResults.OcrPages.FirstOrDefault());
        }

        public string GetFullTextOfLastPage(MultiPageResultReader ocrResults)
        {
            return GetPageText(ocrResults.OcrPages.LastOrDefault());
        }

        public string GetFullText(MultiPageResultReader ocrResults)
        {
            return string.Join(Environment.NewLine, ocrResults.OcrPages.Select(GetPageText));
        }

        private static string GetPageText(SinglePageResultReader page)
        {
            return page?.FullText ?? string.Empty;
        }
    }
}
