/*
 * Normalization step that removes a set of characters. The parameter string is split into single
 * characters, and each one is passed to RemoveChar in turn. Initialize has to succeed before
 * Normalize; otherwise Normalize throws OperationCanceledException.
 */
using valreza.AF.Common.Extensions;

namespace valreza.Learning.Domain.Entities.Recognition.Normalization.Steps
{
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// removes given chars from given string
  /// </summary>
  public class RemoveCharsNormalizationStep : NormalizationStep, INormalizationStep
  {
    /// <summary>
    /// One entry per character of the charstoremove parameter. Duplicates are processed again, with
    /// no extra effect.
    /// </summary>
    public char[] CharsToRemove;

    public override void Initialize(IDictionary<String, String> config, IDictionary<String, String> parameters)
    {
      // Checks the key before storing anything, so a bad parameter set leaves the step's fields
      // untouched.
      if (!parameters.ContainsKey(NormalizationStepKeys.Charstoremove))
        throw new KeyNotFoundException();

      Configuration = config;
      Parameters = parameters;

      CharsToRemove = Parameters[NormalizationStepKeys.Charstoremove].ToCharArray();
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
      // Guards against running with CharsToRemove unset.
      if (!IsInitialized)
        throw new OperationCanceledException("NotInitialized!");

      String normalizedInput = input;

      //removie each char
      foreach (char charToRemove in CharsToRemove)
      {
        normalizedInput = normalizedInput.RemoveChar(charToRemove);
      }

      return normalizedInput;
    }

    #endregion

    public override object Clone()
    {
      var cloneStep = new RemoveCharsNormalizationStep();
      // The copied dictionaries mean the clone's Initialize does not change the original's
      // configuration.
      cloneStep.Initialize(new Dictionary<string, string>(Configuration), new Dictionary<string, string>(Parameters));
      return cloneStep;
    }
  }
}
