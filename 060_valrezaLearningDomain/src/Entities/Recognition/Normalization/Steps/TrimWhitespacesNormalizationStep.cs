/*
 * Normalization step with no parameters that removes leading and trailing whitespace.
 * String.Trim() treats every Unicode whitespace character that way, including tabs and line
 * breaks. Inner whitespace is kept.
 */
namespace valreza.Learning.Domain.Entities.Recognition.Normalization.Steps
{
  using System;
  using System.Collections.Generic;

  public class TrimWhitespacesNormalizationStep : NormalizationStep, INormalizationStep
  {
    public override void Initialize(IDictionary<String, String> config, IDictionary<String, String> parameters)
    {
      Configuration = config;
      Parameters = parameters;

      // Stores the step's Type in the caller's configuration dictionary.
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
      // Throws until Initialize has been called.
      if (!IsInitialized)
        throw new OperationCanceledException("NotInitialized!");

      String normalizedInput = null;

      // For "  12 34\t" the result is "12 34".
      normalizedInput = input.Trim();

      return normalizedInput;
    }

    #endregion

    public override object Clone()
    {
      var cloneStep = new TrimWhitespacesNormalizationStep();
      // Cloned from copied dictionaries.
      cloneStep.Initialize(new Dictionary<string, string>(Configuration), new Dictionary<string, string>(Parameters));
      return cloneStep;
    }
  }
}
