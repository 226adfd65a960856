/*
 * Treats two OCR items as equal when Region, Text and Page all match. A null on either side, even
 * on both, compares unequal.
 */
using valreza.AF.Common.PageOcr;
using System.Collections.Generic;

namespace valreza.CaptureThis.Common.Recognition
{
    public class OcrItemEqualityComparer : IEqualityComparer<OcrItem>
    {
        public bool Equals(OcrItem x, OcrItem y)
        {
            if (x == null || y == null)
                return false;
            if (x.Region != y.Region)
                return false;
            if (x.Text != y.Text)
                return false;
            if (x.Page != y.Page)
                return false;
            return true;
        }

        public int GetHashCode(OcrItem obj)
        {
            // Hashing is delegated to the item's own GetHashCode.
            return obj.GetHashCode();
        }
    }
}
