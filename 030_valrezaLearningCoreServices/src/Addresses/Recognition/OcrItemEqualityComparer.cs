/*
 * Treats two OCR items as equal when their region, text and page all match.
 */
using System.Collections.Generic;
using valreza.AF.Common.PageOcr;

namespace valreza.Learning.Core.Services.Addresses.Recognition
{
    public class OcrItemEqualityComparer : IEqualityComparer<OcrItem>
    {
        public bool Equals(OcrItem x, OcrItem y)
        {
            // Two nulls also count as unequal.
            if (x == null || y == null)
                return false;

            // Region is compared with the != operator and Text with string equality.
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
            return obj.GetHashCode();
        }
    }
}
