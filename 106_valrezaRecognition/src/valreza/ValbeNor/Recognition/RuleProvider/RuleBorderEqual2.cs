/*
 * Rule that checks edge alignment between all recognition results and each configured field in
 * turn. For every name in Fields the matching result is looked up. When it is found, one
 * coordinate per result plus that field's coordinate in an extra last slot are compared with the
 * same tolerance logic as the group border rule, walking Left, Bottom, Center, Right and Top. The
 * first field and edge whose spread fits under the tolerance makes the rule succeed, and with no
 * fields configured it passes at once. AutoTolerance writes the derived tolerance back into the
 * tolerance field.
 */
namespace valreza.ValbeNor.Recognition.RuleProvider
{
  using System;
  using System.ComponentModel;
  using System.Linq;
  using valreza.AF.Common;
  using valreza.AF.Common.Attributes;
  using valreza.Recognition.Attributes;
  using valreza.Recognition.ConfigurationForms;
  using valreza.Recognition.RuleProvider;
  using valreza.CaptureThis.Common.Recognition;
  using valreza.CaptureThis.Common.Extensions;


  [Serializable()]
  internal class RuleBorderEqual2 : RuleBase, ICloneable
  {
    #region private fields
    private bool autoTolerance = true;
    private int tolerance;
    private BorderStyle border;
    /// <summary>
    /// Field names to look up among the results; null or empty makes Validate return true at once,
    /// skipping ReturnSucceed and any detail output.
    /// </summary>
    private string[] fields;
    #endregion

    #region properties

    [SerializeToScript()]
    [Browsable(true)]
    [Configurable(ConfigurationType.Fieldname)]
    public string[] Fields
    {
      get { return this.fields; }
      set { this.fields = value; }
    }

    #endregion

    #region methods
    #region Public
    /// <summary>
    /// Results must not be null even when no fields are set, because the array is sized before that
    /// check.
    /// </summary>
    public override bool Validate(RecognitionResult[] results)
      {
      // One slot per result plus one for the looked-up field's coordinate, which is filled after
      // the loop.
      int[] values = new int[results.Length + 1];
      RecognitionResult result = null;

      if (fields == null || fields.Length == 0)
        return true;
      foreach (String s in fields)
      {
        // Names that match no result are skipped; if none matches, the rule ends in failure.
        result = GetRecognitionResult(results, s);
        if (result != null)
        {
          if ((border & BorderStyle.Left) == BorderStyle.Left)
          {
            int i = 0;
            // Every result is included whichever field is being checked, so from field to field
            // only the last slot differs.
            foreach (RecognitionResult r in results)
            {
              values[i] = r.Region.Left;
              if (autoTolerance)
                tolerance = results.Max(c => c.Region.Height);
              if (Testmode)
                AddDetail("Setting left border " + values[i].ToString(), r, null);
              i++;
            }
            // Example: result lefts 50 and 58, field left 55, tallest height 10; tolerance is 10
            // and 50 + 10 = 60 > 58, so the rule succeeds.
            values[i] = result.Region.Left;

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
            foreach (RecognitionResult r in results)
            {
              values[i] = r.Region.Bottom;
              if (autoTolerance)
                tolerance = results.Max(c => c.Region.Height) / 2;
              if (Testmode)
                AddDetail("Setting bottom border " + values[i].ToString(), r, null);
              i++;
            }
            values[i] = result.Region.Bottom;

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
            foreach (RecognitionResult r in results)
            {
              values[i] = r.Region.Right - (r.Region.Width / 2);
              if (autoTolerance)
                tolerance = results.Max(c => c.Region.Height);
              if (Testmode)
                AddDetail("Setting center border " + values[i].ToString(), r, null);
              i++;
            }
            // Midpoint with integer halving of the width, in the same form as the results' values
            // above.
            values[i] = result.Region.Right - (result.Region.Width / 2);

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
            foreach (RecognitionResult r in results)
            {
              values[i] = r.Region.Right;
              if (autoTolerance)
                tolerance = results.Max(c => c.Region.Height);
              if (Testmode)
                AddDetail("Setting right border " + values[i].ToString(), r, null);
              i++;
            }
            values[i] = result.Region.Right;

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
            foreach (RecognitionResult r in results)
            {
              values[i] = r.Region.Top;
              if (autoTolerance)
                tolerance = results.Max(c => c.Region.Height) / 2;
              if (Testmode)
                AddDetail("Setting top border " + values[i].ToString(), r, null);
              i++;
            }
            values[i] = result.Region.Top;
            if (values.Min() + tolerance > values.Max())
            {
              if (Testmode)
                AddDetail("Borders are equal", null);
              return ReturnSucceed();
            }
          }
        }
      }
      // Reached when no field was found or no checked edge passed for any found field.
      if (Testmode)
        AddDetail("The borders are not equal", null);

      return ReturnFailed();
    }
    
    #endregion

    #region Properties

    /// <summary>
    /// When on, any configured Tolerance is overwritten on every checked edge.
    /// </summary>
    [SerializeToScript()]
    [ShowConfiguration(typeof(BooleanConfiguration), "", "Tolerance", "Calculate auto tolerance:", 2)]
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
    [ShowConfiguration(typeof(IntegerConfiguration), "", "Tolerance", "The tolerance in points:", 1)]
    [SerializeToScript(typeof(int))]
    public int Tolerance
    {
      get { return this.tolerance; }
      set { this.tolerance = value; }
    }

    #endregion


    #region overrides method

    public override string ToString()
    {
      return @"RuleBorderEqual";
    }

    #endregion

    #endregion

    #region ICloneable Members

    public object Clone()
    {
      valreza.Recognition.CloneObject o = new valreza.Recognition.CloneObject();
      return o.Clone(this);
    }

    #endregion
  }

}
