/*
 * Reduces input to letters. It can first apply the standard character replacement table, and a
 * flag chooses whether umlauts and ß are kept or removed. Both options are read from Parameters on
 * every call rather than in Initialize. Clone re-initializes from copied dictionaries, and
 * Normalize throws until Initialize has run.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using valreza.AF.Common.Extensions;

namespace valreza.Learning.Domain.Entities.Recognition.Normalization.Steps
{
  [Serializable]
  public class OnlyCharsNormalizationStep : NormalizationStep, INormalizationStep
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
      // A missing or null flag counts as false, but any value other than "true" or "false" makes
      // bool.Parse throw.
      if (Parameters.ContainsKey(useStandardCharReplacement) && Parameters[useStandardCharReplacement] != null && bool.Parse(Parameters[useStandardCharReplacement]))
      {
        // Replacements run in table order, and each one sees the output of the earlier ones.
        foreach (var replacementPairer in NormalizationStepKeys.OnlyCharsStandardCharReplacements)
        {
          input = input.Replace(replacementPairer.Item1, replacementPairer.Item2);
        }
      }

      var removeGermanicSpecialCharacters = NormalizationStepKeys.RemoveGermanicSpecialCharacters;
      if (Parameters.ContainsKey(removeGermanicSpecialCharacters) && Parameters[removeGermanicSpecialCharacters] != null && bool.Parse(Parameters[removeGermanicSpecialCharacters]))
      {
        // This branch keeps only characters in the A–z range, so umlauts and ß are dropped.
        input = Regex.Replace(input, "[^A-z]", "", RegexOptions.None);
      }
      else
      {
        // This branch also keeps ö, Ö, ü, Ü, ä, Ä and ß.
        input = Regex.Replace(input, "[^A-zöÖüÜäÄß]", "", RegexOptions.None);
        input = Regex.Replace(input, "-", "", RegexOptions.None);
      }

      input = input.RemoveSpecialChars(true);

      var result = input;
      return result;
    }

    public override object Clone()
    {
      var clone = new OnlyCharsNormalizationStep();
      clone.Initialize(new Dictionary<string, string>(Configuration), new Dictionary<string, string>(Parameters));
      return clone;
    }
  }
}
