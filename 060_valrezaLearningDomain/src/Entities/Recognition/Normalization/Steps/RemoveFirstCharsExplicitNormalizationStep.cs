/*
 * Removes an exact prefix string from the input, once, when the input starts with it. Normalize
 * does not check IsInitialized. Before Initialize the prefix is null, so the input comes back
 * unchanged. Clone re-initializes from copied dictionaries.
 */
using System;
using System.Collections.Generic;

namespace valreza.Learning.Domain.Entities.Recognition.Normalization.Steps
{
  [Serializable]
  public class RemoveFirstCharsExplicitNormalizationStep : NormalizationStep, INormalizationStep
  {
    public string FirstCharsToRemove;

    public override void Initialize(IDictionary<string, string> config, IDictionary<string, string> parameters)
    {
      Configuration = config;
      Parameters = parameters;
      // The Charstoremove parameter is required here.
      FirstCharsToRemove = Parameters[NormalizationStepKeys.Charstoremove];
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
      // An empty prefix leaves every input unchanged.
      if (!String.IsNullOrEmpty(FirstCharsToRemove))
      {
        var foundFirstCharsToRemove = input.StartsWith(FirstCharsToRemove);

        if (foundFirstCharsToRemove)
        {
          // "XYZ123" with the prefix "XYZ" becomes "123". Only one occurrence is removed, so
          // "XYXY1" with "XY" becomes "XY1".
          var result = input.Substring(FirstCharsToRemove.Length);
          return result;
        }
      }
      return input;
    }

    public override object Clone()
    {
      var clone = new RemoveFirstCharsExplicitNormalizationStep();
      clone.Initialize(new Dictionary<string, string>(Configuration), new Dictionary<string, string>(Parameters));
      return clone;
    }
  }
}
