/*
 * Reduces input to the digits 0–9. If the UseStandardCharReplacement parameter is true, the digit
 * replacement table is applied first. That flag is read from Parameters on every call. Normalize
 * throws until Initialize has run, and Clone re-initializes a new step from copied dictionaries.
 */
using valreza.AF.Common.Extensions;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace valreza.Learning.Domain.Entities.Recognition.Normalization.Steps
{
  [Serializable]
  public class OnlyDigitsNormalizationStep : NormalizationStep, INormalizationStep
  {
    public override void Initialize(IDictionary<string, string> config, IDictionary<string, string> parameters)
    {
      Configuration = config;
      Parameters = parameters;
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
      var useStandardCharReplacement = NormalizationStepKeys.UseStandardCharReplacement;
      // A missing or null flag skips the replacements, but a value other than "true" or "false"
      // makes bool.Parse throw.
      if (Parameters.ContainsKey(useStandardCharReplacement) && Parameters[useStandardCharReplacement] != null && bool.Parse(Parameters[useStandardCharReplacement]))
      {
        // Replacements run before the digit filter, so characters the table maps to digits are
        // kept instead of stripped.
        foreach (var replacementPairer in NormalizationStepKeys.OnlyDigitsStandardCharReplacements)
        {
          input = input.Replace(replacementPairer.Item1, replacementPairer.Item2);
        }
      }

      // For example, "A-12 b3" becomes "123".
      input = Regex.Replace(input, "[^0-9]", "", RegexOptions.None);
      input = input.RemoveSpecialChars(true);

      var result = input;
      return result;
    }

    public override object Clone()
    {
      var clone = new OnlyDigitsNormalizationStep();
      clone.Initialize(new Dictionary<string, string>(Configuration), new Dictionary<string, string>(Parameters));
      return clone;
    }
  }
}
