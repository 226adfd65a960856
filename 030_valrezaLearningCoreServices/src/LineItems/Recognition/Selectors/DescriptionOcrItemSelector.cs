/*
 * Selector for description and text columns that keeps OCR items touching either edge of the
 * region or lying inside it, and ranks them by OCR line first. Both methods return lazy LINQ
 * queries.
 */
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Recognition;

using System;

namespace valreza.Learning.Core.Services.LineItems.Recognition.Selectors
{
  public class DescriptionOcrItemSelector : OcrItemSelector
  {
    public DescriptionOcrItemSelector(Alignment alignment)
      : base(alignment)
    {
    }

    public override IEnumerable<OcrItem> Filter(IEnumerable<OcrItem> matchItems, System.Drawing.Rectangle searchRegion, int widthTolerance)
    {
      // The plain tolerance is used, unlike the doubled or tripled values in the other selectors,
      // and the edge tests and the strict containment inside the widened region are joined by OR.
      var tmp = matchItems
      .Where(v => v.Region.Left.IsSimilar(searchRegion.Left, widthTolerance)
                  || v.Region.Right.IsSimilar(searchRegion.Right, widthTolerance)
                  || (v.Region.Left > (searchRegion.Left - widthTolerance)
                      && v.Region.Right < (searchRegion.Right + widthTolerance)));

      return tmp;
    }

    public override IEnumerable<OcrItem> Order(IEnumerable<OcrItem> matchItems, System.Drawing.Rectangle searchRegion)
    {
      // Sorting by Line first makes reading order win over position; only within one line does the
      // nearest left edge, then the widest item, come first.
      var tmp = matchItems.OrderBy(v => v.Line)
                          .ThenBy(v => Math.Abs(v.Region.Left - searchRegion.Left))
                          .ThenByDescending(v => v.Region.Width);

      return tmp;
    }
  }
}
