/*
 * Describes one OCR text line on a page: index, region, text and its read-only items.
 */
using System.Collections.Generic;
using System.Drawing;

namespace valreza.AF.Common.PageOcr
{
    public interface IOcrLine
    {
        int LineIndex { get; set; }

        int Page { get; set; }

        Rectangle Region { get; set; }

        string Text { get; set; }

        IEnumerable<IOcrItem> InnerItems { get; }
    }
}
