/*
 * Pads input to a target length with a single fill character on the left or right, as read from
 * three required parameters. Initialize checks all three keys and the fill character's length
 * before storing anything, so a failed call leaves the step uninitialized. Clone copies the
 * dictionaries through WriteDataTo and then copies the parsed fields directly rather than
 * re-running Initialize.
 */
using valreza.Workflow.Core.Exceptions;
using System;
using System.Collections.Generic;

namespace valreza.Learning.Domain.Entities.Recognition.Normalization.Steps
{
  [Serializable]
  public class FillCharsNormalizationStep : NormalizationStep, INormalizationStep
  {
    public int TargetLength;
    public char FillChar;
    public string PaddingDirection;

    public override void Initialize(IDictionary<string, string> config, IDictionary<string, string> parameters)
    {
      // prepare
      if (!parameters.ContainsKey(NormalizationStepKeys.TargetLength) ||
          !parameters.ContainsKey(NormalizationStepKeys.FillChar) ||
          !parameters.ContainsKey(NormalizationStepKeys.PaddingDirection))
        throw new KeyNotFoundException();
      // A fill value such as "" or "ab" is rejected here, before char.Parse could fail on it.
      if (parameters[NormalizationStepKeys.FillChar].Length != 1) { throw new ArgumentException(); }
      Configuration = config;
      Parameters = parameters;
      TargetLength = int.Parse(Parameters[NormalizationStepKeys.TargetLength]);
      FillChar = char.Parse(Parameters[NormalizationStepKeys.FillChar]);
      PaddingDirection = Parameters[NormalizationStepKeys.PaddingDirection];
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

    public override string Normalize(string input)
    {
      if (!IsInitialized) throw new OperationCanceledException("NotInitialized!");
      string result = input;
      // The direction must equal the Left or Right key exactly. Any other value returns the input
      // unchanged.
      if (PaddingDirection.Equals(NormalizationStepKeys.Left))
      {
        // With a target of 5 and '0', "42" becomes "00042". Input already longer than TargetLength
        // is returned without truncation.
        result = result.PadLeft(TargetLength, FillChar);
      }
      else if (PaddingDirection.Equals(NormalizationStepKeys.Right))
      {
        result = result.PadRight(TargetLength, FillChar);
      }
      return result;
    }

    public override object Clone()
    {
      var clone = new FillCharsNormalizationStep();
      // Copies the dictionaries without calling Initialize, then copies the padding settings and
      // the initialized state.
      WriteDataTo(clone);
      clone.TargetLength = TargetLength;
      clone.FillChar = FillChar;
      clone.PaddingDirection = PaddingDirection;
      // The initialized flag is copied as well, so cloning an uninitialized step gives an
      // uninitialized clone.
      clone.IsInitialized = IsInitialized;
      return clone;
    }
  }
}
