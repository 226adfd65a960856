/*
 * Judges an OCR item's orientation from its box shape: text longer than one character is
 * horizontal when wider than tall and vertical when taller than wide.
 */
namespace valreza.AF.Common.PageOcr
{
    public static class OrientationHelper
    {
        public static Orientation GetOrientation(this IOcrItem item)
        {
            return item.GetOrientation(Orientation.Unknown);
        }
        
        public static Orientation GetOrientation(this IOcrItem item, Orientation defaultOrientation)
        {
            // Single characters, empty text and square boxes keep the default, which the
            // one-argument overload sets to Unknown.
            Orientation result = defaultOrientation;
            
            if(item.Text.Length > 1 && item.ItemRegion.Width > item.ItemRegion.Height)
            {
                result = Orientation.Horizontal;
            }
            else if(item.Text.Length > 1 && item.ItemRegion.Width < item.ItemRegion.Height)
            {
                result = Orientation.Vertical;
            }
            
            return result;
        }
    }
}
