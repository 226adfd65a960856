/*
 * Describes one recognized OCR item: its text, region, page and line index, with a read-only
 * orientation.
 */
using System.Drawing;

namespace valreza.AF.Common.PageOcr
{
    public interface IOcrItem
    {
        Rectangle ItemRegion { get; set; }

        string Text { get; set; }

        int Page { get; set; }

        Orientation Orientation { get; }

        int Line { get; set; }
    }

    public enum Orientation
    {
        Unknown = 0,
        Horizontal = 1,
        Vertical = 2,
    }
}
