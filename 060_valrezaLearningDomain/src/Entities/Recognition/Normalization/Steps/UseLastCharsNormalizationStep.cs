/*
 * Normalization step that keeps the last N characters of the text, with N read from the
 * lastcharcount parameter. For "ABCDE" with N = 2, Remove(0, 3) leaves "DE". Text of length N or
 * shorter is returned unchanged.
 */
namespace valreza.Learning.Domain.Entities.Recognition.Normalization.Steps
{
  using System;
  using System.Collections.Generic;

  public class UseLastCharsNormalizationStep : NormalizationStep, INormalizationStep
  {
    public int LastCharCount { get; set; }

    public override void Initialize(IDictionary<String, String> config, IDictionary<String, String> parameters)
    {
      Configuration = config;
      Parameters = parameters;

      // Int32.Parse throws FormatException for non-numeric text, and the indexer throws if the key
      // is missing. Either way the step is not marked initialized.
      LastCharCount = Int32.Parse(Parameters[NormalizationStepKeys.Lastcharcount]);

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
      // Throws until Initialize has set LastCharCount.
      if (!IsInitialized)
        throw new OperationCanceledException("NotInitialized!");

      String normalizedInput = null;

      if (input.Length > LastCharCount)
      {
        // Removes Length minus N characters from the front. With a negative N, that count is
        // larger than the length, so Remove throws ArgumentOutOfRangeException.
        normalizedInput = input.Remove(0, input.Length - LastCharCount);
      }
      else
      {
        normalizedInput = input;
      }

      return normalizedInput;
    }

    #endregion

    public override object Clone()
    {
      var cloneStep = new UseLastCharsNormalizationStep();
      // The clone re-parses the count from its copied parameters.
      cloneStep.Initialize(new Dictionary<string, string>(Configuration), new Dictionary<string, string>(Parameters));
      return cloneStep;
    }
  }
}
