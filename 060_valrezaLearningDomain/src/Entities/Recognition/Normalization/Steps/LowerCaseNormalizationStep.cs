/*
 * Lower-cases the input once Initialize has run. Initialize keeps the passed dictionaries and
 * stamps the step type into the configuration. Clone re-initializes a new step from copies of both
 * dictionaries.
 */
using System;
using System.Collections.Generic;
using valreza.Workflow.Core.Exceptions;

namespace valreza.Learning.Domain.Entities.Recognition.Normalization.Steps
{
  [Serializable]
  public class LowerCaseNormalizationStep : NormalizationStep, INormalizationStep
  {
    public override void Initialize(IDictionary<string, string> config, IDictionary<string, string> parameters)
    {
      Configuration = config;
      Parameters = parameters;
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
      // ToLower uses the current culture's casing rules.
      var result = input.ToLower();
      return result;
    }

    public override object Clone()
    {
      var clone = new LowerCaseNormalizationStep();
      clone.Initialize(new Dictionary<string, string>(Configuration), new Dictionary<string, string>(Parameters));
      return clone;
    }
  }
}
