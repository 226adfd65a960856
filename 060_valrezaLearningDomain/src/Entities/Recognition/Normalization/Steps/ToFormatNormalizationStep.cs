/*
 * Coerces input character by character to a format template. At each position the format character
 * decides what happens. A digit applies the digit replacement table to the input character, and a
 * letter applies letter replacements filtered by the letter's case and then the full letter table.
 * Any other format character replaces the input character with itself. The output stops at the
 * shorter of the input and the format, so input beyond the format is dropped. NormalizeByFormat is
 * static and needs no initialized step. Normalize uses it with the TargetFormat from the
 * parameters.
 */
using valreza.AF.Common.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace valreza.Learning.Domain.Entities.Recognition.Normalization.Steps
{
  [Serializable]
  public class ToFormatNormalizationStep : NormalizationStep, INormalizationStep
  {
    private static readonly ILog _log = LogManager.GetLogger(typeof(ToFormatNormalizationStep));
    public string TargetFormat;

    public override void Initialize(IDictionary<string, string> config, IDictionary<string, string> parameters)
    {
      Configuration = config;
      Parameters = parameters;
      TargetFormat = Parameters[NormalizationStepKeys.TargetFormat];
      Configuration[NormalizationStepKeys.Type] = Type;
      IsInitialized = true;
    }

    public override object DeserializeParameters()
    {
      throw new NotImplementedException();
    }

    public override string SerializeParameters()
    {
      throw new NotImplementedException();
    }

    public override string Normalize(string input)
    {
      if (!IsInitialized) throw new OperationCanceledException("NotInitialized!");
      var result = NormalizeByFormat(input, TargetFormat);
      return result;
    }

    public static string NormalizeByFormat(string input, string format)
    {
      // The capacity is only a size hint, because the output can be shorter or longer than the
      // input.
      var result = new StringBuilder(input.Length);
      for (int i = 0; i < format.Length; i++)
      {
        // Input shorter than the format logs a warning and returns what has been built so far.
        // Input "AB" with format "A-0" yields two characters.
        if (input.Length <= i)
        {
          _log.Warn(input + " is shorter than Format: '" + format + "'");
          break;
        }

        var formatchar = format[i];
        var inputchar = input[i].ToString() ?? "";

        var temp = inputchar;
        if (char.IsNumber(formatchar))
        { // a digit in the format only needs the digit replacements
          foreach (var replacementPairer in NormalizationStepKeys.OnlyDigitsStandardCharReplacements)
          {
            temp = temp.Replace(replacementPairer.Item1, replacementPairer.Item2);
          }
        }
        else if (char.IsLetter(formatchar))
        {
          //replace lower and upper chars subset separately
          Tuple<string, string>[] repTuples;
          // An uppercase format character selects the replacements whose target starts with an
          // uppercase letter. A lowercase or uncased letter selects the rest.
          if (char.IsUpper(formatchar))
          {
            repTuples = NormalizationStepKeys.OnlyCharsStandardCharReplacements.Where(x => char.IsUpper(x.Item2[0])).ToArray();
          }
          else
          {
            repTuples = NormalizationStepKeys.OnlyCharsStandardCharReplacements.Where(x => !char.IsUpper(x.Item2[0])).ToArray();
          }
          foreach (var replacementPairer in repTuples)
          {
            temp = temp.Replace(replacementPairer.Item1, replacementPairer.Item2);
          }
          foreach (var replacementPairer in NormalizationStepKeys.OnlyCharsStandardCharReplacements)
          { // second loop 
            temp = temp.Replace(replacementPairer.Item1, replacementPairer.Item2);
          }
        }
        else
        {
          // Separators are taken from the format: with format "A-0", the middle character of the
          // output is always '-', whatever the input had there.
          temp = formatchar.ToString() ?? "";
        }
        result.Append(temp);
      }
      return result.ToString();
    }

    public override object Clone()
    {
      var clone = new ToFormatNormalizationStep();
      clone.Initialize(new Dictionary<string, string>(Configuration), new Dictionary<string, string>(Parameters));
      return clone;
    }
  }
}
