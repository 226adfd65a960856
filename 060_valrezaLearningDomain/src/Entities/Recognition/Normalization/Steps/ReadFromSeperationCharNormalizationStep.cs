/*
 * Normalization step that keeps only the text after the first occurrence of a separator. For
 * "AB-12" with "-", the result is "12". Because it skips exactly one character past the match,
 * "AB--12" with "--" gives "-12". Initialize has to run first to load the separator, but Normalize
 * itself does not check IsInitialized.
 */
namespace valreza.Learning.Domain.Entities.Recognition.Normalization.Steps
{
  using System;
  using System.Collections.Generic;

  public class ReadFromSeperationCharNormalizationStep : NormalizationStep
  {
    public String SeperationChar;

    public override void Initialize(IDictionary<String, String> config, IDictionary<String, String> parameters)
    {
      // Unlike the other shown steps, this one turns conditions off.
      CanHaveConditions = false;
      Configuration = config;
      Parameters = parameters;

      // A missing key makes the indexer throw, and the step stays uninitialized.
      SeperationChar = Parameters[NormalizationStepKeys.SeperationChar];

      // Writes into the caller's configuration dictionary, not into a copy.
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

    #region Normalize

    public override String Normalize(String input)
    {
      // A null or empty separator, or one that is not found, returns the input unchanged.
      if (!String.IsNullOrEmpty(SeperationChar))
      {
        int seperationCharIndex = input.IndexOf(SeperationChar);

        if (seperationCharIndex >= 0)
        {
          String cutInput = input.Substring(seperationCharIndex + 1);
          return cutInput;
        }
      }

      return input;
    }

    #endregion

    public override object Clone()
    {
      var cloneStep = new ReadFromSeperationCharNormalizationStep();
      // The clone gets new copies of both dictionaries, so its Initialize does not write into the
      // original's configuration.
      cloneStep.Initialize(new Dictionary<string, string>(Configuration), new Dictionary<string, string>(Parameters));
      return cloneStep;
    }
  }
}
