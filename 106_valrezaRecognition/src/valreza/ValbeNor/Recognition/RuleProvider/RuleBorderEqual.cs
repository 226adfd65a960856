/*
 * Rule that passes when a group of OCR items or recognition results line up along at least one
 * chosen edge. Each Validate overload walks the Left, Bottom, Center, Right and Top flags of
 * Border in that order. For each flag that is set it gathers one coordinate per element and
 * succeeds at the first edge whose spread is smaller than the tolerance. With AutoTolerance on,
 * the tolerance is derived from the tallest element and written back into the tolerance field, so
 * it persists after the call. In Testmode every coordinate and the outcome are recorded through
 * AddDetail.
 */
namespace valreza.ValbeNor.Recognition.RuleProvider
{
  using System;
  using System.Linq;
  using valreza.AF.Common;
  using valreza.AF.Common.Attributes;
  using valreza.Recognition.RuleProvider;
  using valreza.CaptureThis.Common.Recognition;
  using valreza.Recognition.ConfigurationForms;
  using valreza.Recognition.Attributes;

  [Serializable()]
  public class RuleBorderEqual : RuleBase, ICloneable
  {
    /// <summary>
    /// When true, each checked edge recomputes tolerance from element heights, replacing any
    /// configured Tolerance.
    /// </summary>
    private bool autoTolerance = true;
    /// <summary>
    /// Largest allowed spread in points; an edge counts as equal only when max minus min is
    /// strictly below it.
    /// </summary>
    private int tolerance;
    /// <summary>
    /// Flags tested bitwise, so several edges can be checked and any one passing edge is enough.
    /// </summary>
    private BorderStyle border;
    public override bool Validate(AF.Common.PageOcr.OcrItem[] items)
    {
      // A null array or any null element fails before any coordinate is read.
      if (items == null)
        return ReturnFailed();
      int[] values = new int[items.Length];
      if (items.Where(c => c == null).Any())
        return ReturnFailed();

      // Every edge block refills the same values array slot by slot, so an earlier edge leaves
      // nothing behind for a later one.
      if ((border & BorderStyle.Left) == BorderStyle.Left)
      {
        int i = 0;
        foreach (AF.Common.PageOcr.OcrItem item in items)
        {
          values[i] = item.Region.Left;
          if (autoTolerance)
            tolerance = items.Max(c => c.Region.Height);
          if (Testmode)
            AddDetail("Setting left border " + values[i].ToString(), item, null);
          i++;
        }
        // Example: lefts 100, 104 and 110 with heights 12 and 20 give tolerance 20; 100 + 20 = 120
        // > 110, so the edges are equal.
        if (values.Min() + tolerance > values.Max())
        {
          if (Testmode)
            AddDetail("Borders are equal", null);
          // Returns at the first passing edge, so later flags are not examined.
          return ReturnSucceed();
        }
      }
      if ((border & BorderStyle.Bottom) == BorderStyle.Bottom)
      {
        int i = 0;
        foreach (AF.Common.PageOcr.OcrItem item in items)
        {
          values[i] = item.Region.Bottom;
          if (autoTolerance)
            tolerance = items.Max(c => c.Region.Height) / 2;
          if (Testmode)
            AddDetail("Setting bottom border " + values[i].ToString(), item, null);
          i++;
        }
        if (values.Min() + tolerance > values.Max())
        {
          if (Testmode)
            AddDetail("Borders are equal", null);
          return ReturnSucceed();
        }
      }
      if ((border & BorderStyle.Center) == BorderStyle.Center)
      {
        int i = 0;
        foreach (AF.Common.PageOcr.OcrItem item in items)
        {
          // Horizontal midpoint with integer halving: Right 200 and Width 51 give 200 - 25 = 175.
          values[i] = item.Region.Right - (item.Region.Width / 2);
          if (autoTolerance)
            tolerance = items.Max(c => c.Region.Height);
          if (Testmode)
            AddDetail("Setting center border " + values[i].ToString(), item, null);
          i++;
        }
        if (values.Min() + tolerance > values.Max())
        {
          if (Testmode)
            AddDetail("Borders are equal", null);
          return ReturnSucceed();
        }
      }
      if ((border & BorderStyle.Right) == BorderStyle.Right)
      {
        int i = 0;
        foreach (AF.Common.PageOcr.OcrItem item in items)
        {
          values[i] = item.Region.Right;
          if (autoTolerance)
            tolerance = items.Max(c => c.Region.Height);
          if (Testmode)
            AddDetail("Setting right border " + values[i].ToString(), item, null);
          i++;
        }
        if (values.Min() + tolerance > values.Max())
        {
          if (Testmode)
            AddDetail("Borders are equal", null);
          return ReturnSucceed();
        }
      }
      if ((border & BorderStyle.Top) == BorderStyle.Top)
      {
        int i = 0;
        foreach (AF.Common.PageOcr.OcrItem item in items)
        {
          values[i] = item.Region.Top;
          if (autoTolerance)
            tolerance = items.Max(c => c.Region.Height) / 2;
          if (Testmode)
            AddDetail("Setting top border " + values[i].ToString(), item, null);
          i++;
        }
        if (values.Min() + tolerance > values.Max())
        {
          if (Testmode)
            AddDetail("Borders are equal", null);
          return ReturnSucceed();
        }
      }
      // Reached when no set flag produced an equal edge.
      if (Testmode)
        AddDetail("The borders are not equal", null);

      return ReturnFailed();
    }

    /// <summary>
    /// Same edge tests over recognition results; the array and its entries must be non-null,
    /// because each Region is read without a check.
    /// </summary>
    public override bool Validate(RecognitionResult[] results)
    {
      int[] values = new int[results.Length];

      if ((border & BorderStyle.Left) == BorderStyle.Left)
      {
        int i = 0;
        foreach (RecognitionResult result in results)
        {
          values[i] = result.Region.Left;
          if (autoTolerance)
            tolerance = results.Max(c => c.Region.Height);
          if (Testmode)
            AddDetail("Setting left border " + values[i].ToString(), result, null);
          i++;
        }
        // Same strict comparison as the OCR overload, so a spread exactly equal to the tolerance
        // fails.
        if (values.Min() + tolerance > values.Max())
        {
          if (Testmode)
            AddDetail("Borders are equal", null);
          return ReturnSucceed();
        }
      }
      if ((border & BorderStyle.Bottom) == BorderStyle.Bottom)
      {
        int i = 0;
        foreach (RecognitionResult result in results)
        {
          values[i] = result.Region.Bottom;
          if (autoTolerance)
            tolerance = results.Max(c => c.Region.Height) / 2;
          if (Testmode)
            AddDetail("Setting bottom border " + values[i].ToString(), result, null);
          i++;
        }
        if (values.Min() + tolerance > values.Max())
        {
          if (Testmode)
            AddDetail("Borders are equal", null);
          return ReturnSucceed();
        }
      }
      if ((border & BorderStyle.Center) == BorderStyle.Center)
      {
        int i = 0;
        foreach (RecognitionResult result in results)
        {
          values[i] = result.Region.Right - (result.Region.Width / 2);
          if (autoTolerance)
            tolerance = results.Max(c => c.Region.Height);
          if (Testmode)
            AddDetail("Setting center border " + values[i].ToString(), result, null);
          i++;
        }
        if (values.Min() + tolerance > values.Max())
        {
          if (Testmode)
            AddDetail("Borders are equal", null);
          return ReturnSucceed();
        }
      }
      if ((border & BorderStyle.Right) == BorderStyle.Right)
      {
        int i = 0;
        foreach (RecognitionResult result in results)
        {
          values[i] = result.Region.Right;
          if (autoTolerance)
            tolerance = results.Max(c => c.Region.Height);
          if (Testmode)
            AddDetail("Setting right border " + values[i].ToString(), result, null);
          i++;
        }
        if (values.Min() + tolerance > values.Max())
        {
          if (Testmode)
            AddDetail("Borders are equal", null);
          return ReturnSucceed();
        }
      }
      if ((border & BorderStyle.Top) == BorderStyle.Top)
      {
        int i = 0;
        foreach (RecognitionResult result in results)
        {
          values[i] = result.Region.Top;
          if (autoTolerance)
            tolerance = results.Max(c => c.Region.Height) / 2;
          if (Testmode)
            AddDetail("Setting top border " + values[i].ToString(), result, null);
          i++;
        }
        if (values.Min() + tolerance > values.Max())
        {
          if (Testmode)
            AddDetail("Borders are equal", null);
          return ReturnSucceed();
        }
      }
      if (Testmode)
        AddDetail("The borders are not equal", null);

      return ReturnFailed();
    }
    #region Properties

    /// <summary>
    /// When on, the value set through Tolerance is overwritten during Validate.
    /// </summary>
    [ShowConfiguration(typeof(BooleanConfiguration), "", "Tolerance", "Calculate auto tolerance:", 2)]
    [SerializeToScript()]
    public bool AutoTolerance
    {
      get { return autoTolerance; }
      set { autoTolerance = value; }
    }
    [ShowConfiguration(typeof(EnumConfiguration), "", "", "The border style:", 0)]
    [SerializeToScript(typeof(BorderStyle))]
    public BorderStyle Border
    {
      get { return border; }
      set { border = value; }
    }
    /// <summary>
    /// Only takes effect when AutoTolerance is off; otherwise it reads back the last derived value.
    /// </summary>
    [ShowConfiguration(typeof(IntegerConfiguration), "", "Tolerance", "The tolerance in points:", 1)]
    [SerializeToScript(typeof(int))]
    public int Tolerance
    {
      get { return this.tolerance; }
      set { this.tolerance = value; }
    }
    
    #endregion


    #region VirtualMethods

    public override string ToString()
    {
      return @"The borders of all fields in the group are equal";
    }

    #endregion

    public object Clone()
    {
      valreza.Recognition.CloneObject o = new valreza.Recognition.CloneObject();
      return o.Clone(this);
    }


  }
}
