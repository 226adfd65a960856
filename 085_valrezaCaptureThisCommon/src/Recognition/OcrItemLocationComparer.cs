/*
 * Orders OCR items in reading order: by Line, then by Region.X within a line. Items with equal
 * Line and X compare as equal, and null items throw.
 */
using valreza.AF.Common.PageOcr;
using System.Collections.Generic;

namespace valreza.CaptureThis.Common.Recognition
{
    public class OcrItemLocationComparer : IComparer<OcrItem>
    {
        public int Compare(OcrItem x, OcrItem y)
        {
            if (x.Line < y.Line)
            {
                return -1;
            }
            else
            if (x.Line > y.Line)
            {
                return 1;
            }
            else
            {
                return x.Region.X.CompareTo(y.Region.X);
            }
        }
    }
}
