using System.Collections.Generic;
using valreza.AF.Common.PageOcr;
using valreza.AF.Common.Recognition;

namespace valreza.Learning.Core.Services.LineItems.Recognition.Selectors
{
  /// <summary>
  /// Base class for the column-specific selectors: each one supplies a Filter that keeps candidate
  /// OCR items for a search region and an Order that ranks them.
  /// </summary>
  public abstract class OcrItemSelector
  {
                protected OcrItemSelector(Alignment alignment)
      {
        _alignment = alignment;
      }

      private Alignment _alignment = Alignment.None;
      /// <summary>
      /// The getter turns Alignment.None into Left, so a value of None that is stored through the
      /// constructor or setter is never returned.
      /// </summary>
      public Alignment Alignment
      {
        get
        {
          if (_alignment == Alignment.None || _alignment == Alignment.None)
          {
            return Alignment.Left;
          }
          return _alignment;
        }
        set
        {
          _alignment = value;
        }
      }

                public abstract IEnumerable<OcrItem> Filter(IEnumerable<OcrItem> matchItems, System.Drawing.Rectangle searchRegion, int widthTolerance);

                public abstract IEnumerable<OcrItem> Order(IEnumerable<OcrItem> matchItems, System.Drawing.Rectangle searchRegion);

  }
}
