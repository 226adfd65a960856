/*
 * Checks that labels and their related fields appear in the same vertical order by their bottom
 * edges. Label and recognition names pair up by index. Validate collects each pair's Bottom
 * values, ranks both lists with GetSortedNumbers and compares the rankings position by position.
 * Missing configuration, a missing result or a differing rank defers to the base Validate rather
 * than failing outright.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using valreza.AF.Common.Attributes;
using System.Windows.Forms;
using valreza.Recognition.Configuration;
using valreza.CaptureThis.Common.Recognition;
using valreza.Recognition.ConfigurationForms;
using valreza.AF.Common;
using valreza.Recognition.Attributes;

namespace valreza.Recognition.RuleProvider
{
  [Serializable()]
  public class BottomOrderEqual : valreza.Recognition.RuleProvider.RuleBase
  {
    private string[] labelFields;
    private string[] recognitionFields;

    [SerializeToScript(null, false)]
    [Configurable(ConfigurationType.Fieldname)]
    public string[] LabelFields
    {
      get
      {
        return labelFields;
      }
      set
      {
        labelFields = value;
      }
    }

    [SerializeToScript(null, false)]
    [Configurable(ConfigurationType.Fieldname)]
    public string[] RecognitionFields
    {
      get
      {
        return recognitionFields;
      }
      set
      {
        recognitionFields = value;
      }
    }
    public override bool Validate(RecognitionResult[] results)
    {
      if (labelFields == null || labelFields.Length == 0 || recognitionFields == null || recognitionFields.Length == 0)
        return base.Validate(results);

      List<int> label = new List<int>();
      List<int> recognition = new List<int>();

      for (int i = 0; i < labelFields.Length; i++)
      {
        RecognitionResult labelresult = GetRecognitionResult(results, labelFields[i]);
        // RecognitionFields must hold at least as many names as LabelFields, because both are
        // indexed by the same counter.
        RecognitionResult recognitionresult = GetRecognitionResult(results, recognitionFields[i]);

        if (labelresult == null || recognitionresult == null) return base.Validate(results);

        label.Add(labelresult.Region.Bottom);
        recognition.Add(recognitionresult.Region.Bottom);
      }

      var les = GetSortedNumbers(label);
      var res = GetSortedNumbers(recognition);

      for (int i = 0; i < res.Length; i++)
      {
        if (res[i] != les[i]) return base.Validate(results);
      }

      return this.ReturnSucceed();
    }
    /// <summary>
    /// Returns the original positions ordered by value: Array.Sort reorders the index array
    /// alongside a copy of the bottoms and leaves the list untouched. Bottoms 300, 100, 200 give 1,
    /// 2, 0, and field bottoms 310, 90, 250 give the same ranking, so the rule succeeds. The sort
    /// is not stable, so equal bottoms may rank either way.
    /// </summary>
    private int[] GetSortedNumbers(List<int> inList)
    {
      int[] indices = new int[inList.Count];


      int counter = 0;
      foreach (var sortEnt in inList)
      {
        indices[counter] = counter;
        counter++;
      }

      Array.Sort(inList.ToArray(), indices);

      return indices;
    }
    public override string ToString()
    {
      return "The bottom order of labels and related fields must be the same";
    }
  }
}
