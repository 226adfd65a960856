/*
 * Normalization step that keeps the first N characters of the text, with N read from the
 * firstcharcount parameter. For "ABCDE" with N = 3, Remove(3) leaves "ABC". Text of length N or
 * shorter is returned unchanged.
 */
namespace valreza.Learning.Domain.Entities.Recognition.Normalization.Steps
{
  using System;
  using System.Collections.Generic;
  using System.Xml.Linq;

  public class UseFirstCharsNormalizationStep : NormalizationStep, INormalizationStep
  {
    public int FirstCharCount { get; set; }

    public override void Initialize(IDictionary<String, String> config, IDictionary<String, String> parameters)
    {
      Configuration = config;
      Parameters = parameters;

      // Int32.Parse throws FormatException for non-numeric text, and the indexer throws if the key
      // is missing. Either way the step is never marked initialized.
      FirstCharCount = Int32.Parse(Parameters[NormalizationStepKeys.Firstcharcount]);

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
      // Throws until Initialize has set FirstCharCount.
      if (!IsInitialized)
        throw new OperationCanceledException("NotInitialized!");

      String normalizedInput = "";

      // A negative count always passes this test, and Remove then throws
      // ArgumentOutOfRangeException.
      if (input.Length > FirstCharCount)
      {
        normalizedInput = input.Remove(FirstCharCount);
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
      var cloneStep = new UseFirstCharsNormalizationStep();
      // The clone re-parses the count from its copied parameters.
      cloneStep.Initialize(new Dictionary<string, string>(Configuration), new Dictionary<string, string>(Parameters));
      return cloneStep;
    }
  }
}
