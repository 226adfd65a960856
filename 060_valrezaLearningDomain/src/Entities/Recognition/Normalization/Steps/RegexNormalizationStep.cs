/*
 * Reduces input to the first match of a configured regular expression. Initialize reads the
 * pattern from the parameters. Normalize compiles it on each call and returns the input unchanged
 * when nothing matches. Clone re-initializes from copied dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using valreza.AF.Common.Extensions;

namespace valreza.Learning.Domain.Entities.Recognition.Normalization.Steps
{
  [Serializable]
  public class RegexNormalizationStep : NormalizationStep, INormalizationStep
  {
    public string RegexToMatch;

    public override void Initialize(IDictionary<string, string> config, IDictionary<string, string> parameters)
    {
      Configuration = config;
      Parameters = parameters;
      // The pattern is not compiled here, so an invalid pattern only throws when Normalize is
      // called.
      RegexToMatch = Parameters[NormalizationStepKeys.RegexToMatch];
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
      var resultString = input;      
      var pattern = new Regex(RegexToMatch);
      // Only the first match counts: "\d+" applied to "AB123CD45" gives "123".
      var match = pattern.Match(input);

      if (match.Success)
      {                
        // A match of zero length, which patterns such as "\d*" can produce, turns the result into
        // an empty string.
        resultString = match.Value;
      }

      return resultString;
    }

    public override object Clone()
    {
      var clone = new RegexNormalizationStep();
      clone.Initialize(new Dictionary<string, string>(Configuration), new Dictionary<string, string>(Parameters));
      return clone;
    }
  }
}
