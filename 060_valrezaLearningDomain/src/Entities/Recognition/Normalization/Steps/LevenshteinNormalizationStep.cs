/*
 * Replaces input with a reference string when its Levenshtein distance percentage to that
 * reference is within a threshold, and otherwise returns the input unchanged. The threshold starts
 * at the default value. Initialize overwrites it and sets the reference from the parameters. Clone
 * copies the dictionaries through WriteDataTo and copies the parsed values directly.
 */
using valreza.AF.Common.Logging;
using valreza.AF.Common.Levensthein;

using System;
using System.Collections.Generic;

namespace valreza.Learning.Domain.Entities.Recognition.Normalization.Steps
{
  [Serializable]
  public class LevenshteinNormalizationStep : NormalizationStep, INormalizationStep
  {
    /// <summary>
    /// Threshold in percent that applies until Initialize parses one from the parameters.
    /// </summary>
    public const int DefaultPercentage = 12;
    public LevenshteinNormalizationStep()
    {
      LevenshteinPercentage = DefaultPercentage;
    }

    public decimal LevenshteinPercentage { get; set; }
    public string LevenshteinReference { get; set; }

    public override void Initialize(IDictionary<string, string> config, IDictionary<string, string> parameters)
    {
      Configuration = config;
      Parameters = parameters;
      // decimal.Parse uses the current culture, so the decimal separator in the stored value must
      // match it.
      LevenshteinPercentage = decimal.Parse(Parameters[NormalizationStepKeys.LevenshteinPercentage]);
      LevenshteinReference = Parameters[NormalizationStepKeys.LevenshteinReference];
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

      VectorLevenshtein levensthein = new VectorLevenshtein();
      // The distance percentage is converted to a whole number before the comparison.
      int levenstheinPercentage = System.Convert.ToInt32(levensthein.GetDistancePercentage(input, LevenshteinReference));

      // The comparison is inclusive: with a threshold of 12, a distance of 12 returns the
      // reference and 13 returns the input.
      if (levenstheinPercentage <= this.LevenshteinPercentage)
      {
        return LevenshteinReference;
      }
      return input;
    }

    public override object Clone()
    {
      var clone = new LevenshteinNormalizationStep();
      // The clone receives percentage, reference and initialization state from this step.
      WriteDataTo(clone);
      clone.LevenshteinPercentage = LevenshteinPercentage;
      clone.LevenshteinReference = LevenshteinReference;
      clone.IsInitialized = IsInitialized;
      return clone;
    }


  }
}
