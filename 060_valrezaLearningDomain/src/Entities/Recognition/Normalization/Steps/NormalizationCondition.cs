/*
 * Defines the three condition keys that NormalizationStep.CheckCondition understands and a list
 * pairing each key with a translated display name. NormalizationCondition holds a key, display
 * text and parameter. Its ParameterString produces the "key=value;" form that
 * ConditionalUseFirstCharsNormalizationStep splits into its conditions map.
 */
using System.Collections.Generic;

namespace valreza.Learning.Domain.Entities.Recognition.Normalization.Steps
{
  public class NormalizationConditionTypeKey
  {
    public const string InputStartsWith = "InputStartsWith";
    public const string InputStartsNotWith = "InputStartsNotWith";
    public const string InputLengthGreaterThan = "InputLengthGreaterThan";
  }

  public class NormalizationConditions
  {
    /// <summary>
    /// Each NormalizationConditions instance builds its own list, and every entry starts with an
    /// empty tooltip and parameter.
    /// </summary>
    public List<NormalizationCondition> All = new List<NormalizationCondition>()
      {
        new NormalizationCondition(NormalizationConditionTypeKey.InputStartsWith, valreza.Translation.TranslationKeys.NormalizationConditionTypeKey_InputStartsWith),
        new NormalizationCondition(NormalizationConditionTypeKey.InputStartsNotWith, valreza.Translation.TranslationKeys.NormalizationConditionTypeKey_InputStartsNotWith),
        new NormalizationCondition(NormalizationConditionTypeKey.InputLengthGreaterThan, valreza.Translation.TranslationKeys.NormalizationConditionTypeKey_InputLengthGreaterThan)
      };
  }

  public class NormalizationCondition
  {
    public NormalizationCondition(string key, string displayName, string tooltip = "", string parameter = "")
    {
      Key = key;
      DisplayName = displayName;
      Tooltip = tooltip;
      Parameter = parameter;
    }

    public string Key;
    public string DisplayName;
    public string Parameter;
    public string Tooltip;

    public string ParameterString
    {
      get
      {
        // Key "InputStartsWith" with parameter "AB" gives "InputStartsWith=AB;". Concatenating
        // several of these gives the semicolon-separated list that the conditional step parses.
        return Key + "=" + Parameter + ";";
      }
    }

    /// <summary>
    /// Turning the object into text shows its display name, not its key.
    /// </summary>
    public override string ToString()
    {
      return DisplayName;
    }
  }
}
