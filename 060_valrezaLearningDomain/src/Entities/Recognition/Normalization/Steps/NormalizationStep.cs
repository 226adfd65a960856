/*
 * Base class for all normalization steps. It holds string dictionaries for configuration and
 * parameters, a map of conditions, and the runtime type name. Subclasses read their settings in
 * Initialize and write Type into Configuration. The dictionaries are created empty on first read,
 * so the getters never return null. CheckCondition applies every entry in Conditions to an input.
 * WriteDataTo copies the dictionaries and priority for subclasses that clone without
 * re-initializing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common.Extensions;

namespace valreza.Learning.Domain.Entities.Recognition.Normalization.Steps
{
  [Serializable]
  public abstract class NormalizationStep : INormalizationStep, ICloneable
  {
    public bool IsInitialized { get; set; }
    /// <summary>
    /// Priority is stored as text in Configuration. The getter parses it on each read, so it throws
    /// if the entry is missing or not a number.
    /// </summary>
    public int Priority
    {
      get
      {
        return int.Parse(Configuration[NormalizationStepKeys.Priority]);
      }
      set
      {
        Configuration[NormalizationStepKeys.Priority] = value.ToString();
      }
    }

    private IDictionary<string, string> _parameters;
    public IDictionary<string, string> Parameters
    {
      get { return _parameters ?? (_parameters = new Dictionary<string, string>()); }
      set { _parameters = value; }
    }

    private IDictionary<string, string> _configuration;
    public IDictionary<string, string> Configuration
    {
      get { return _configuration ?? (_configuration = new Dictionary<string, string>()); }
      set { _configuration = value; }
    }

    public string Type
    {
      get
      {
        // The assembly-qualified name of the concrete subclass. Each subclass's Initialize stores
        // it in Configuration.
        var result = GetType().AssemblyQualifiedName;
        return result;
      }
    }

    private IDictionary<string, string> _conditions;
    public IDictionary<string, string> Conditions
    {
      get
      {
        return _conditions ?? (_conditions = new Dictionary<string, string>());
      }
      set
      {
        _conditions = value;
      }
    }

    public bool CanHaveConditions { get; set; }

    public virtual void Initialize(IDictionary<string, string> config, IDictionary<string, string> parameters)
    {
    }

    public abstract object DeserializeParameters();
    public abstract string SerializeParameters();
    public abstract string Normalize(String input);
    public abstract object Clone();

    public bool CheckCondition(string input)
    {
      // No conditions means the step always applies.
      if (Conditions == null || !Conditions.Any())
        return true;

      bool conditionResult = false;
      // All conditions must hold. With {"InputStartsWith":"AB","InputLengthGreaterThan":"3"},
      // "ABCDE" passes, but "ABC" fails on the length check.
      foreach (var condition2pair in Conditions)
      {
        var condition = condition2pair.Key;
        var parameter = condition2pair.Value;
        // An unrecognized key keeps the result of the previous condition, or false if it comes
        // first, and so can end the check with false.
        switch (condition)
        {
          case NormalizationConditionTypeKey.InputStartsWith:
            conditionResult = input.StartsWith(parameter);
            break;
          case NormalizationConditionTypeKey.InputStartsNotWith:
            conditionResult = !input.StartsWith(parameter);
            break;
          case NormalizationConditionTypeKey.InputLengthGreaterThan:
            // int.Parse throws if the stored length is not a number.
            int minLength = int.Parse(parameter);
            conditionResult = input.Length > minLength;
            break;
        }

        if (!conditionResult) return false;
      }

      return true;
    }

    protected void WriteDataTo(NormalizationStep clone)
    {
      // This reads Priority, so the source step needs a Priority entry in Configuration. The value
      // is first written into the clone's empty default dictionary, which the next line then
      // replaces with a copy that already holds it.
      clone.Priority = this.Priority;
      clone.Configuration = new Dictionary<string, string>(this.Configuration);
      clone.Parameters = new Dictionary<string, string>(this.Parameters);
    }
  }
}
