/*
 * Selector for amount and number columns that keeps OCR items lined up on either edge of the
 * search region, then ranks them by how close their centre is to the region's centre. Both methods
 * return lazy LINQ queries that run when the caller enumerates them.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Recognition;
using valreza.CaptureThis.Common.Extensions;

namespace valreza.Learning.Core.Services.LineItems.Recognition.Selectors
{
  public class AmountOrNumberOcrItemSelector : OcrItemSelector
  {
    public AmountOrNumberOcrItemSelector(Alignment alignment) : base(alignment)
    {
    }

    public override IEnumerable<OcrItem> Filter(IEnumerable<OcrItem> matchItems, System.Drawing.Rectangle searchRegion, int widthTolerance)
    {
      // Twice the tolerance is passed, so with widthTolerance 5 an item matches when its right or
      // its left edge is similar to the region's within 10.
      var tmp = matchItems.Where(v =>
                            v.Region.Right.IsSimilar(searchRegion.Right, widthTolerance * 2)
                            || v.Region.Left.IsSimilar(searchRegion.Left, widthTolerance * 2));
 
      return tmp;
    }

    public override IEnumerable<OcrItem> Order(IEnumerable<OcrItem> matchItems, System.Drawing.Rectangle searchRegion)
    {
      // Ties on centre distance go first to wider items, then to the closest right edge, then to
      // the width nearest the region's.
      var tmp = matchItems
               .OrderBy(v =>
                          {
                            double s = v.Region.GetDifferenceVectorLenghtForCenter(searchRegion);
                              return s;
                          })
               .ThenByDescending(v => v.Region.Width)
               .ThenBy(v => System.Math.Abs(v.Region.Right - searchRegion.Right))
               .ThenBy(v => System.Math.Abs(v.Region.Width - searchRegion.Width));

      return tmp;
    }
  }
}
