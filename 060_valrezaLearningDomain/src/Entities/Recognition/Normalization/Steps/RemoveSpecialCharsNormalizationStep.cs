/*
 * Normalization step with no parameters. It delegates to the RemoveSpecialChars extension with
 * true as its argument. Initialize only records the configuration and the type. Normalize refuses
 * to run before that.
 */
using valreza.AF.Common.Extensions;

namespace valreza.Learning.Domain.Entities.Recognition.Normalization.Steps
{
  using System;
  using System.Collections.Generic;

  public class RemoveSpecialCharsNormalizationStep : NormalizationStep, INormalizationStep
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

      // The whole behavior comes from the RemoveSpecialChars extension.
      normalizedInput = input.RemoveSpecialChars(true);

      return normalizedInput;
    }

    #endregion

    public override object Clone()
    {
      var cloneStep = new RemoveSpecialCharsNormalizationStep();
      // Cloned from copied dictionaries, so the original and the clone do not share configuration.
      cloneStep.Initialize(new Dictionary<string, string>(Configuration), new Dictionary<string, string>(Parameters));
      return cloneStep;
    }
  }
}
