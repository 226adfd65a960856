/*
 * Collects the OCR items found inside a region; the list is created once and only emptied in place
 * by Clear, so references that callers hold to it stay valid.
 */
using System.Collections.Generic;
using valreza.AF.Common.PageOcr;

namespace valreza.CaptureThis.Common.LineItems
{
  /// <summary>
  /// Ergebnis einer Regionsprüfung.
  /// </summary>
  [System.Serializable]
  public class RegionCheckResult
  {
    private readonly List<OcrItem> _ocrItemsInRegion = new List<OcrItem>();

    /// <summary>
    /// Ocr-Items innerhalb der Region
    /// </summary>
    public List<OcrItem> OcrItemsInRegion
    {
      get
      {
        return _ocrItemsInRegion;
      }
    }

    public void Clear()
    {
      if (_ocrItemsInRegion != null)
        _ocrItemsInRegion.Clear();
    }
  }
}
