namespace valreza.Learning.Domain.Entities.Recognition.Normalization.Steps
{
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// turns string to uppercase
  /// </summary>
  public class UpperCaseNormalizationStep : NormalizationStep, INormalizationStep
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

    /// <exception cref="OperationCanceledException">NotInitialized</exception>
    public override String Normalize(String input)
    {
      // Throws until Initialize has been called.
      if (!IsInitialized)
        throw new OperationCanceledException("NotInitialized!");

      String normalizedInput = input.ToUpper();

      return normalizedInput;
    }

    #endregion

    public override object Clone()
    {
      var cloneStep = new UpperCaseNormalizationStep();
      // Cloned from copied dictionaries.
      cloneStep.Initialize(new Dictionary<string, string>(Configuration), new Dictionary<string, string>(Parameters));
      return cloneStep;
    }
  }
}
