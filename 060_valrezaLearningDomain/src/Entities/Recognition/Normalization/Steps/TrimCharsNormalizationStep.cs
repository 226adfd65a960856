/*
 * Normalization step that removes a set of characters from both ends of the text, leaving inner
 * occurrences alone. The set comes from the charstotrim parameter, which DeserializeParameters
 * splits into single characters. For "--12-3--" with "-", the result is "12-3".
 */
namespace valreza.Learning.Domain.Entities.Recognition.Normalization.Steps
{
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// trims chars at the beginning and end of a string 
  /// </summary>
  public class TrimCharsNormalizationStep : NormalizationStep, INormalizationStep
  {
    public override void Initialize(IDictionary<String, String> config, IDictionary<String, String> parameters)
    {
      Configuration = config;
      Parameters = parameters;
      // A missing charstotrim key makes the indexer throw here, before the step is marked
      // initialized.
      CharsToTrim = DeserializeParameters() as Char[];
      Configuration[NormalizationStepKeys.Type] = Type;
      IsInitialized = true;
    }

    public override object DeserializeParameters()
    {
      char[] charsToTrim = Parameters[NormalizationStepKeys.Charstotrim].ToCharArray();
      return charsToTrim;
    }

    public override string SerializeParameters()
    {
      throw new NotImplementedException();
    }

    #region Parameters

    /// <summary>
    /// Each character in this array is trimmed. Their order does not matter.
    /// </summary>
    public Char[] CharsToTrim;

    private bool _startTrimmed;
    private bool _endTrimmed;

    #endregion

    #region Normalize

    /// <exception cref="OperationCanceledException">NotInitialized</exception>
    public override String Normalize(String input)
    {
      if (!IsInitialized)
        throw new OperationCanceledException("NotInitialized!");

      String normalizedInput = input;

      // If charstotrim is an empty string, the array is empty, and String.Trim then removes
      // whitespace instead.
      normalizedInput = normalizedInput.Trim(CharsToTrim);

      return normalizedInput;
    }

    #endregion

    public override object Clone()
    {
      var cloneStep = new TrimCharsNormalizationStep();
      // The clone is built from copied dictionaries.
      cloneStep.Initialize(new Dictionary<string, string>(Configuration), new Dictionary<string, string>(Parameters));
      return cloneStep;
    }
  }
}
