/*
 * Normalization step that keeps only the text before the first occurrence of a separator. For
 * "AB-12" with "-", the result is "AB". A separator at index 0 gives an empty string. The
 * separator is loaded in Initialize. Normalize has no IsInitialized check.
 */
namespace valreza.Learning.Domain.Entities.Recognition.Normalization.Steps
{
  using System;
  using System.Collections.Generic;

  public class ReadUntilSeperationCharNormalizationStep : NormalizationStep, INormalizationStep
  {
    public String SeperationChar;

    public override void Initialize(IDictionary<String, String> config, IDictionary<String, String> parameters)
    {
      Configuration = config;
      Parameters = parameters;

      // A missing separator key makes the indexer throw during Initialize.
      SeperationChar = Parameters[NormalizationStepKeys.SeperationChar];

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
          // The separator itself is excluded, whatever its length.
          String cutInput = input.Substring(0, seperationCharIndex);
          return cutInput;
        }
      }

      return input;
    }

    #endregion

    public override object Clone()
    {
      var cloneStep = new ReadUntilSeperationCharNormalizationStep();
      // The clone is re-initialized from copied dictionaries, so it has its own configuration.
      cloneStep.Initialize(new Dictionary<string, string>(Configuration), new Dictionary<string, string>(Parameters));
      return cloneStep;
    }
  }
}
