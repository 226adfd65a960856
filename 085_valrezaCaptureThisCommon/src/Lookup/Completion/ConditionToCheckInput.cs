/*
 * Input for checking one lookup condition: the ids involved, the value to check, matched texts and
 * OCR items, a recognition result and an arbitrary field object. Clone copies the lists and clones
 * the OCR items and the recognition result, so the copy's lists and those objects can be changed
 * without touching the original.
 */
using System;
using System.Collections.Generic;

using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;

namespace valreza.CaptureThis.Common.Lookup.Completion
{
  [Serializable]
  public class ConditionToCheckInput : ICloneable
  {

    private List<string> _matchedTexts = new List<string>();
    /// <summary>
    /// Marked NonSerialized, so after deserialization Field is null.
    /// </summary>
    [NonSerialized]
    private object _field;
    private List<OcrItem> _matchedOcrItems = new List<OcrItem>();

    public ConditionToCheckInput()
    {      
    }

    public int LookupFieldId { get; set; }
    public int LineItemTableId { get; set; }
    public int ConditionId { get; set; }
    public object ValueFromImageOrCompletionToCheck { get; set; }
    public List<string> MatchedTexts { get { return _matchedTexts; } set { _matchedTexts = value; } }
    public OcrItem OcrItem { get; set; }
    public RecognitionResult RecognitionResult { get; set; }
    public List<OcrItem> MatchedOcrItems { get { return _matchedOcrItems; } set { _matchedOcrItems = value; } }
    public object Field { get { return _field; } set { _field = value; } }

    #region ICloneable Member

    /// <summary>
    /// Clone
    /// </summary>
    /// <returns></returns>
    public object Clone()
    {
      ConditionToCheckInput c = new ConditionToCheckInput();
      c.LookupFieldId = LookupFieldId;
      c.LineItemTableId = LineItemTableId;
      c.ConditionId = ConditionId;
      // Assigned as is; a reference-type value is shared between the original and the clone.
      c.ValueFromImageOrCompletionToCheck = ValueFromImageOrCompletionToCheck;
      c.MatchedTexts = MatchedTexts == null ? null : new List<string>(MatchedTexts);
      // The clone's MatchedOcrItems starts as the empty list from its field initializer, so a null
      // source list yields an empty list rather than null, while a null MatchedTexts stays null.
      if(MatchedOcrItems != null)
      {
        foreach (OcrItem ocrItem in MatchedOcrItems)
        {
          c.MatchedOcrItems.Add(ocrItem.Clone(false));
        }
      }
      if (OcrItem != null)
      {
        c.OcrItem = OcrItem.Clone(false);
      }
      if (RecognitionResult != null)
      {
        c.RecognitionResult = (RecognitionResult)RecognitionResult.Clone();
      }
      return c;
    }

    #endregion


    public override string ToString()
    {
      return string.Format("RecognitionResult: {0}, OcrItem: {1}, Field: {2}", RecognitionResult, OcrItem, _field);
    }
  }
}
