/*
 * Normalization step with no parameters that removes spaces from the text. Only the space
 * character ' ' is passed to RemoveChar. Tabs and line breaks are not, which is the difference
 * from TrimWhitespacesNormalizationStep.
 */
using valreza.AF.Common.Extensions;

namespace valreza.Learning.Domain.Entities.Recognition.Normalization.Steps
{
  using System;
  using System.Collections.Generic;

  public class RemoveWhitespacesNormalizationStep : NormalizationStep, INormalizationStep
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

      // For "12 34 5" the result is "12345". A tab between the digits stays.
      normalizedInput = input.RemoveChar(' ');

      return normalizedInput;
    }

    #endregion

    public override object Clone()
    {
      var cloneStep = new RemoveWhitespacesNormalizationStep();
      // The clone is built from copied dictionaries.
      cloneStep.Initialize(new Dictionary<string, string>(Configuration), new Dictionary<string, string>(Parameters));
      return cloneStep;
    }
  }
}
