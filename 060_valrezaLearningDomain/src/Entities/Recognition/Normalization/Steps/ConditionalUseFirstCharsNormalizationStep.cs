/*
 * Truncates input to a configured number of leading characters and parses an optional list of
 * conditions into the base class's Conditions map. Initialize must run before Normalize, which
 * throws otherwise, and Normalize itself never reads the conditions. Initialize keeps the passed
 * dictionaries and writes the step type into the configuration one. Clone re-runs Initialize on
 * copies of both dictionaries, so the clone parses the same values but shares no dictionary with
 * the original.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace valreza.Learning.Domain.Entities.Recognition.Normalization.Steps
{
  public class ConditionalUseFirstCharsNormalizationStep : NormalizationStep
  {
    public int FirstCharCount { get; set; }

    public override void Initialize(IDictionary<string, string> config, IDictionary<string, string> parameters)
    {
      Configuration = config;
      Parameters = parameters;
      // int.Parse throws on a missing or non-numeric count.
      FirstCharCount = int.Parse(Parameters[NormalizationStepKeys.Firstcharcount]);
      Configuration[NormalizationStepKeys.Type] = Type;

      if (Parameters.ContainsKey(NormalizationStepKeys.Conditions))
      {
        Conditions = new Dictionary<string, string>();
        // A value such as "InputStartsWith=AB;InputLengthGreaterThan=3;" yields two pairs, and the
        // empty segment after the trailing ';' is dropped.
        foreach (var conditionsPair in Parameters[NormalizationStepKeys.Conditions].Split(';').Where(condition => !string.IsNullOrWhiteSpace(condition)))
        {
          var condition = conditionsPair.Split('=');
          // Segments without exactly one '=', such as "A=B=C" or "A", are skipped silently.
          if (condition.Length != 2) continue;
          // A key that appears twice makes Add throw.
          Conditions.Add(condition[0], condition[1]);
        }
      }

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
      string result = "";
      if (input.Length > FirstCharCount)
      {
        // Remove keeps the first FirstCharCount characters: "ABCDEF" with a count of 3 becomes
        // "ABC". Input of that length or shorter is returned as it is.
        result = input.Remove(FirstCharCount);
      }
      else
      {
        result = input;
      }
      return result;
    }

    public override object Clone()
    {
      var clone = new ConditionalUseFirstCharsNormalizationStep();
      clone.Initialize(new Dictionary<string, string>(Configuration), new Dictionary<string, string>(Parameters));
      return clone;
    }
  }
}
