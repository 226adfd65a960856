/*
 * Default selector that keeps OCR items aligned on the region's left edge or lying inside it, and
 * ranks them by how much they overlap the region. Both methods return lazy LINQ queries; when a
 * debugger is attached, Order also logs each ranked item's text, its alignment-based distance and
 * its width difference.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using valreza.AF.Common.Extensions;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Recognition;
using valreza.CaptureThis.Common.Extensions;

namespace valreza.Learning.Core.Services.LineItems.Recognition.Selectors
{
  public class DefautOcrItemSelector : OcrItemSelector
  {
    private static readonly ILog _log =
      LogManager.GetLogger(typeof(DefautOcrItemSelector));
    public DefautOcrItemSelector(Alignment alignment) : base(alignment)
    {
    }

    public override IEnumerable<OcrItem> Filter(IEnumerable<OcrItem> matchItems, Rectangle searchRegion, int widthTolerance)
    {
      // An item passes if its left edge is similar to the region's within three times the
      // tolerance, or if it lies strictly inside the region widened by the tolerance on both
      // sides. With Left 100, Right 200 and tolerance 5, an item from 96 to 204 passes the second
      // test, but one from 95 to 204 does not.
      IEnumerable<OcrItem> tmp = matchItems.Where(v =>
                                                      v.Region.Left.IsSimilar(
                                                                              searchRegion.Left,
                                                                              widthTolerance * 3) ||
                                                      (v.Region.Left > (searchRegion.Left - widthTolerance) &&
                                                       v.Region.Right < (searchRegion.Right + widthTolerance)));

      return tmp;
    }

    public override IEnumerable<OcrItem> Order(IEnumerable<OcrItem> matchItems, Rectangle searchRegion)
    {
      // Ranks the largest overlap first, then the closest top edge, then the smallest
      // LeftRightDifference, then the widest item.
      IEnumerable<OcrItem> tmp = matchItems
                                .OrderByDescending(v => v.Region.GetIntersectionPercentageReal(
                                                                                               searchRegion))
                                .ThenBy(v => Math.Abs(v.Region.Top - searchRegion.Top))
                                .ThenBy(
                                        v =>
                                        LeftRightDifference(v.Region,
                                                            searchRegion))
                                .ThenByDescending(v => v.Region.Width);

      #region Debug output

      // Iterating tmp here runs the whole ordering query once just for the log, before the caller
      // enumerates it again.
      if (Debugger.IsAttached)
      {
        var builder = new StringBuilder();
        foreach (OcrItem item in tmp)
        {
          builder.AppendFormat("Text: {0}", item.Text);
          builder.AppendLine();
          // The distance logged here uses the selector's Alignment, which differs from the keys
          // used for sorting above.
          builder.AppendFormat("Diffvector: {0}",
                               VectorTools.GetDifferenceVectorLenghtForAlignment(
                                                                                 Alignment,
                                                                                 item.Region,
                                                                                 searchRegion));
          builder.AppendLine();
          builder.AppendFormat("WidthDiff:  {0}", Math.Abs(item.Region.Width - searchRegion.Width));
          builder.AppendLine();
        }

        string tmp2 = builder.ToString();
        _log.DebugFormat("{0}", tmp2);
      }

      #endregion

      return tmp;
    }

    /// <summary>
    /// Adds the left edge distance to the width difference. For a at Left 10 with Width 50 and b at
    /// Left 12 with Width 45, this gives 2 + 5 = 7.
    /// </summary>
    private int LeftRightDifference(Rectangle a, Rectangle b)
    {
      var tmp = 0;
     
      tmp = Math.Abs(a.Left - b.Left);
      tmp += Math.Abs(a.Width - b.Width);      

      return tmp;
    }
  }
}
