/*
 * Strips leading characters that belong to a configured set, stopping at the first character
 * outside it. Initialize reads the set through DeserializeParameters from the required Charstotrim
 * parameter. Normalize throws until Initialize has run. Clone re-initializes from copied
 * dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Domain.Entities.Recognition.Normalization.Steps
{
  [Serializable]
  public class TrimFirstCharsNormalizationStep : NormalizationStep, INormalizationStep
  {
    public char[] CharsToTrim; // chars which should be trimmed

    bool _startTrimmed;
    bool _endTrimmed;

    public override void Initialize(IDictionary<string, string> config, IDictionary<string, string> parameters)
    {
      Configuration = config;
      Parameters = parameters;
      // DeserializeParameters reads the Parameters property, so it must come after the assignment
      // above.
      CharsToTrim = DeserializeParameters() as char[];
      Configuration[NormalizationStepKeys.Type] = Type;
      IsInitialized = true;
    }

    public override object DeserializeParameters()
    {
      var chars = Parameters[NormalizationStepKeys.Charstotrim].ToCharArray();
      return chars;
    }

    public override string SerializeParameters()
    {
      throw new NotImplementedException();
    }

    public override string Normalize(string input)
    {
      if (!IsInitialized) throw new OperationCanceledException("NotInitialized!");

      var result = input;
      // Duplicates are removed from the stored array itself, so later calls reuse the reduced
      // array.
      CharsToTrim = CharsToTrim.Distinct().ToArray();
      // With the set "0 ", "00 120" becomes "120". An input made only of characters from the set
      // becomes "", and the Any check stops the loop there.
      while (result.Any() && CharsToTrim.Contains(result[0]))
      {
        result = result.Remove(0, 1);
      }

      return result;
    }

    public override object Clone()
    {
      var clone = new TrimFirstCharsNormalizationStep();
      clone.Initialize(new Dictionary<string, string>(Configuration), new Dictionary<string, string>(Parameters));
      return clone;
    }
  }
}
